using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ColorManager : MonoBehaviour {
	public int selectedThemeID = 5;

	public Color[] colorList;
	private List<Theme> themes;

	public Material[] currentTheme;

	public Material textMat;

	public Dropdown dropdown;
	public Sprite rainbowSpr;
	
	private bool lerping = false;

	private void Awake(){
		Debug.Log("Selected theme is "+selectedThemeID);
	}

	//Last entry of each theme is the special highlighter color
	public struct Theme{
		public List<Color> t_colors;
	}

	//Gets called in clientmain onload
	public void PopulateList(){
		Debug.Log("populating color list");
		// colorList holds 3 colors per theme, and any leftover 1–2 entries are ignored. For
		// example, 16 colors give 5 themes.
		int numberOfThemes = colorList.Length / 3;
		themes = new List<Theme>();

		
		for(int c = 0; c < numberOfThemes; c++){
			Theme theme = new Theme ();
			theme.t_colors = new List<Color>();
			//3 colors per theme		
			for(int i = 0; i < 3; i++ ){
				theme.t_colors.Add(colorList[(c * 3) + i]);
			}
			themes.Add(theme);
		}

		//create a dropdown list
		foreach(Theme th in themes){
			//create a single pixel texture from the first color in each theme
			Texture2D texture = new Texture2D(1, 1);
			texture.SetPixel(0, 0, th.t_colors[0]);
			texture.Apply();
			//create a sprite from this texture object
			Sprite sprite = Sprite.Create(texture, new Rect(0f,0f,texture.width, texture.height), new Vector2(0,0));
			//create a dropdown entry from this sprite
			Dropdown.OptionData option = new Dropdown.OptionData();
			option.image = sprite;
			//add this entry
			dropdown.options.Add(option);
		}
		//add the final rainbow theme
		dropdown.options.Add(new Dropdown.OptionData(rainbowSpr));
		
		Debug.Log("populating color succses!");

		// Must run after the options are filled, since the dropdown value and the rainbow check
		// both depend on the option count.
		ChangeTheme(selectedThemeID);
	}

	public void ChangeTheme(int t){
		StartCoroutine(ChangeThemeRoutine(t));
	}

	private IEnumerator ChangeThemeRoutine(int t){
		selectedThemeID = t;
		//update dropdown
		dropdown.value = t;

		// Waiting for lerping to finish keeps two LerpColors from writing the same materials at
		// once.
		if(t == dropdown.options.Count-1){
			//rainbow theme.
			while(lerping){
				 yield return 0;
			}
			StartCoroutine(RainbowTheme());
			yield break;
		}else{			
			while(lerping){
				yield return 0;
			}
			StartCoroutine(LerpColors(selectedThemeID));
		}
	}

	IEnumerator LerpColors(int themeIdx){		
		// The text is white on a black first color and black on anything else.
		if(themes[themeIdx].t_colors[0] == Color.black)
			textMat.color = Color.white;
		else
			textMat.color = Color.black;
		lerping = true;
		// Each step moves every color halfway to the target every 0.03 s. The loop ends only when
		// color 0 matches exactly, and the three materials move together.
		while(currentTheme[0].color != themes[themeIdx].t_colors[0]){
			for(int i = 0; i < 3; i++){
				currentTheme[i].color = Color.Lerp(currentTheme[i].color, themes[themeIdx].t_colors[i], .5f);
			}
			yield return new WaitForSeconds(.03f);
		}
		lerping = false;
	}


	/// <summary>
	/// Cycles through every non-rainbow theme, one every 1.5 s, until a different theme is
	/// selected.
	/// </summary>
	IEnumerator RainbowTheme(){
		int themeIdx = 0;
		while(selectedThemeID == dropdown.options.Count-1){			
			if(lerping){
				yield return 0;
			}
			StartCoroutine(LerpColors(themeIdx));
			themeIdx++;
			// Wraps before the rainbow index itself, so themeIdx stays a valid index into themes.
			if(themeIdx == dropdown.options.Count-1)
				themeIdx = 0;
			yield return new WaitForSeconds(1.5f);
		}		
	}
}
