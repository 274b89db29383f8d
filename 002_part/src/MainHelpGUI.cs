/*
 * Pages through help panels. The current panel is parked at y 2000 and the chosen one is moved to
 * the origin. newPage holds the target, and UpdatePages commits it to currentPage.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainHelpGUI : MonoBehaviour {

    public RectTransform[] pages;

    int currentPage = 0;
    int newPage = 0;

    void Start () {
	}

    public void YoutubeBtnClicked()
    {
        Application.OpenURL("http://www.youtube.com/watch?v=Jtwun8-WGBE");
    }

    void UpdatePages()
    {
        pages[currentPage].anchoredPosition = new Vector2(0, 2000);
        pages[newPage].anchoredPosition = new Vector2(0, 0);
        currentPage = newPage;
    }
    public void SetPage(int pg)
    {
        // A value of -1 loads the client scene instead of selecting a page.
        if(pg == -1)
        {
            SceneManager.LoadScene("ClientScene");
            return;
        }
        newPage = pg;
        UpdatePages();
    }

    public void DecrementPage()
    {
        newPage -= 1;
        if (newPage < 0)
            newPage = 0;
        UpdatePages();
    }
    public void IncrementPage()
    {
        newPage += 1;
        // Stepping past the last page wraps to the first, while DecrementPage stops at 0.
        if (newPage > pages.Length-1)
            newPage = 0;
        UpdatePages();
    }
}
