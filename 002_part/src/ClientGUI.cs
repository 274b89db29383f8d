/*
 * Drives the on-screen controls of a remote mouse client: a chain of timed dialog popups on first
 * launch, a network check, swapping two buttons between four preset layouts, a trackpad that turns
 * drags and taps into clicks, and a text field whose edits become single keystrokes. Every action
 * aimed at the remote side goes through a ClientMain component on the same GameObject, by setting
 * one of its fields and then calling SendDataUpdate, SendSocketMessage or one of its coroutines.
 * Each popup names the method to run next, so the first-launch sequence advances through callbacks
 * rather than a loop. OnDown, OnUp and the ResetDown coroutine share the down, canDoubleClick and
 * doubleClicking flags to tell taps from double-tap holds.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Net.NetworkInformation;

public class ClientGUI : MonoBehaviour {


	// Main GUI Script //

	/**
	 * Dependant Game Objects
	 */
	public GameObject btn1;
	public GameObject btn2;
	public RectTransform horizontalBtn1;
	public RectTransform horizontalBtn2;
	public RectTransform verticalBtn1;
	public RectTransform verticalBtn2;
	public RectTransform mousepadhorizontalBtn1;
	public RectTransform mousepadhorizontalBtn2;
	public RectTransform mousepadverticalBtn1;
	public RectTransform mousepadverticalBtn2;
	public GameObject mousepadGO;
	public GameObject pulldownMousepad;
	public RectTransform mouseImg;
	/**
	 * Etc.
	 */
	private bool layoutHorizontal = true;
	private bool mousepad = false;
	private bool down = false; // Mouse1 down
	private bool up = false; // Mouse1 up
	private bool doubleClicking = false;
	private bool canDoubleClick = false;
	/// <summary>
	/// Pointer movement from the latest drag event; Update eases it toward zero each frame, and
	/// ToggleLayout zeroes it.
	/// </summary>
	public Vector2 dragDelta;
	public Vector2 prevDelta;
	public InputField textInput;
	/// <summary>
	/// Starts as the single space the field is reset to, so the first typed character makes the
	/// text exactly one longer and is sent.
	/// </summary>
	private string previousText = " ";
	/** 
	 * Client Connection Controls
	 */

	public void StartFirstTimeSequence () {
		// If no object is tagged Dialog, GetComponent is called on null and the exception is
		// swallowed here, which also stops the whole sequence; the later steps have no such guard.
		try {
			StartCoroutine (GameObject.FindWithTag("Dialog").GetComponent<DialogHandler>().Popup(2f, "Hello", null, 2f, null, null, 0.5f, false, StartWelcome));
		} catch (Exception) {
		}

	}
	private void StartWelcome(){
		StartCoroutine (GameObject.FindWithTag("Dialog").GetComponent<DialogHandler>().Popup(2f, "Welcome To MouseDroid", null, 2f, null, null, 0.5f, false, StartInstructions));
	}
	private void StartInstructions(){
		// Popups with buttons pass -1f and no final callback, so the sequence only moves on
		// through the button's action.
		StartCoroutine (GameObject.FindWithTag("Dialog").GetComponent<DialogHandler>().Popup(2f, "To get started, please download the MouseDroid Windows Server from\nwww.server-download.example\nReturn once you've got that.", new string[] { "I have the Server" }, 10f, null, new Action[] { QuickGuide }, -1f, false, null));
	}
	private void QuickGuide(){
		StartCoroutine (GameObject.FindWithTag("Dialog").GetComponent<DialogHandler>().Popup(2f, "To connect to your PC, start the MouseDroidServer.exe, type the server ip into the app, and connect. Easy as pie.", new string[] { "Got it!" }, 5f, null, new Action[] { OfferHelp }, -1f, false, null));
	}
	private void OfferHelp(){
		var networkAvailable = NetworkInterface.GetIsNetworkAvailable ();
		StartCoroutine (GameObject.FindWithTag("Dialog").GetComponent<DialogHandler>().Popup(2f, "If you need more help, click the 'help' button in the app and read the documentation. Have fun!", null, 5f, null, null, 4f, networkAvailable, StartupRoutine));
	}
	/// <summary>
	/// While offline, the warning popup passes this same method as its callback, so the check
	/// repeats until a network is reported.
	/// </summary>
	public void StartupRoutine(){
		var networkAvailable = NetworkInterface.GetIsNetworkAvailable ();
		if (!networkAvailable){
			Debug.Log ("System offline! Conenct to online network on which the server is also connected to!");
			StartCoroutine (GameObject.FindWithTag("Dialog").GetComponent<DialogHandler>().Popup(2f, "Uh oh, looks like you're not connected to a wifi network! Please read the documentation for offline connections.", null, 5f, null, null, 4f, true, StartupRoutine));
		}
	}

	// General Controll Controls

	public void AboutBtnClicked(){
		StartCoroutine (GameObject.FindWithTag("Dialog").GetComponent<DialogHandler>().Popup(2f, "MouseDroid is a handy app developed by ixtenix to enhance interaction between man and machine. \nVersion 1.1", new string[] { "OK" }, 5f, null, new Action[] { GameObject.FindWithTag("Dialog").GetComponent<DialogHandler>().Disable }, -1f, false, null));
	}

	/**
	 * GUI Editor Controls
	 */

	// Changes the layout of the button placements 
	public void ToggleLayout(){
		// Flip first, because UpdateLayout reads the new value.
		layoutHorizontal = !layoutHorizontal;
		UpdateLayout ();
		dragDelta = new Vector2 (0, 0);
	}
	/// <summary>
	/// Copies position and size from one of four template RectTransforms, picked by mousepad and
	/// then layoutHorizontal; for example, mousepad true and layoutHorizontal false use the
	/// mousepadvertical pair.
	/// </summary>
	private void UpdateLayout(){
		if (!mousepad) {
			if (!layoutHorizontal) {
				btn1.GetComponent<RectTransform> ().anchoredPosition = verticalBtn1.anchoredPosition;
				btn1.GetComponent<RectTransform> ().sizeDelta = verticalBtn1.sizeDelta;
				btn2.GetComponent<RectTransform> ().anchoredPosition = verticalBtn2.anchoredPosition;
				btn2.GetComponent<RectTransform> ().sizeDelta = verticalBtn2.sizeDelta;
			} else {
				btn1.GetComponent<RectTransform> ().anchoredPosition = horizontalBtn1.anchoredPosition;
				btn1.GetComponent<RectTransform> ().sizeDelta = horizontalBtn1.sizeDelta;
				btn2.GetComponent<RectTransform> ().anchoredPosition = horizontalBtn2.anchoredPosition;
				btn2.GetComponent<RectTransform> ().sizeDelta = horizontalBtn2.sizeDelta;
			}
		} else {
			if (!layoutHorizontal) {
				btn1.GetComponent<RectTransform> ().anchoredPosition = mousepadverticalBtn1.anchoredPosition;
				btn1.GetComponent<RectTransform> ().sizeDelta = mousepadverticalBtn1.sizeDelta;
				btn2.GetComponent<RectTransform> ().anchoredPosition = mousepadverticalBtn2.anchoredPosition;
				btn2.GetComponent<RectTransform> ().sizeDelta = mousepadverticalBtn2.sizeDelta;
			} else {
				btn1.GetComponent<RectTransform> ().anchoredPosition = mousepadhorizontalBtn1.anchoredPosition;
				btn1.GetComponent<RectTransform> ().sizeDelta = mousepadhorizontalBtn1.sizeDelta;
				btn2.GetComponent<RectTransform> ().anchoredPosition = mousepadhorizontalBtn2.anchoredPosition;
				btn2.GetComponent<RectTransform> ().sizeDelta = mousepadhorizontalBtn2.sizeDelta;
			}
		}
	}

	public void ToggleMousepad(){
		mousepad = !mousepad;
		pulldownMousepad.transform.localScale = new Vector3 (0, mousepad ? 1 : -1);
		if (mousepad) {
			mousepadGO.SetActive (true);
			pulldownMousepad.transform.localScale = new Vector3 (1, -1);
			// The flag is stored as 1 or 0 and only reaches the other side through the
			// SendDataUpdate call after it.
			GetComponent<ClientMain> ().usingTrackpad = 1;
			GetComponent<ClientMain>().SendDataUpdate();
		} else {
			mousepadGO.SetActive (false);
			pulldownMousepad.transform.localScale = new Vector3 (1, 1);
			GetComponent<ClientMain> ().usingTrackpad = 0;
			GetComponent<ClientMain>().SendDataUpdate();
		}
		textInput.text = " Enter Text";
		// This runs last because the chosen template depends on the new mousepad value.
		UpdateLayout ();
	}

	public void ClearText(){
		textInput.text = string.Empty;
		Debug.Log ("Start keyboard typing");
		GetComponent<ClientMain> ().typingKeyboard = true;
	}
	public void KeyboardEndEdit(){
		Debug.Log ("Stop keyboard typing");
		GetComponent<ClientMain> ().typingKeyboard = false;
		GetComponent<ClientMain> ().SendSocketMessage ();
	}
	/**
	 * Trackpad GUI Controls
	 */
	public void OnDragged(BaseEventData data){

		PointerEventData pointerData = (PointerEventData)data;
		prevDelta = dragDelta;
		dragDelta = pointerData.delta;
	}
	/// <summary>
	/// Timeline after a press: down stays true for 0.1s, and canDoubleClick stays true for 0.4s in
	/// total.
	/// </summary>
	private IEnumerator ResetDown()
	{
		down = true;
		canDoubleClick = true;
		yield return new WaitForSeconds(0.1f);
		down = false;
		yield return new WaitForSeconds (0.3f);
		canDoubleClick = false;
	}
	/// <summary>
	/// A second press within 0.4s of the first one starts a held button through SetMouseDown
	/// instead of another tap.
	/// </summary>
	public void OnDown(BaseEventData data){
		if (canDoubleClick) {
			doubleClicking = true;
			GetComponent<ClientMain> ().StartCoroutine ("SetMouseDown");
		} else {
			StartCoroutine(ResetDown ());
		}
	}

	/// <summary>
	/// A release within 0.1s of a single press sends one click. After a double-tap press, the
	/// release instead ends the hold through SetMouseUp.
	/// </summary>
	public void OnUp(BaseEventData data){
		if (down && !doubleClicking) {
			StartCoroutine (GetComponent<ClientMain> ().SendClick ());
			Debug.Log ("clicked");
		}
		if (doubleClicking) {
			doubleClicking = false;
			GetComponent<ClientMain> ().StartCoroutine ("SetMouseUp");

		}
	}
	void Update(){
		// Eases toward zero by a fifth per frame: 10, then 8, then 6.4, so the decay speed depends
		// on the frame rate.
		dragDelta = Vector2.Lerp (dragDelta, new Vector2(0, 0), 0.2f);
		// The image offset is twice the midpoint of the current and previous deltas; for example,
		// (4,0) and (2,0) give (6,0).
		mouseImg.anchoredPosition = Vector2.Lerp (dragDelta, prevDelta, 0.5f)*2f;

	}
	public void EnteredText(string txt){
		Debug.Log ("chenged etext");
		// Empty text means the placeholder space was deleted, so a backspace is sent and the space
		// is restored with the caret after it, ready for the next backspace.
		if (txt == string.Empty) {
			textInput.text = " ";
			textInput.caretPosition = 1;
			Debug.Log ("backspace");
			GetComponent<ClientMain> ().keyboardKey = '\b';
			GetComponent<ClientMain> ().SendSocketMessage ();
			return;
		}
		// Only growth by exactly one character sends a key; for example, " a" followed by " ab"
		// sends 'b'. Pastes, or deletions that leave text behind, send nothing.
		if (previousText.Length == txt.Length - 1) {
			var chr = txt [txt.Length - 1];
			Debug.Log ("sending '" + chr + "'");
			GetComponent<ClientMain> ().keyboardKey = chr;
			GetComponent<ClientMain> ().SendSocketMessage ();
		}
		previousText = txt;
		// Past 30 characters, the field and previousText both go back to a single space, keeping
		// the one-character comparison in step.
		if (txt.Length > 30) {
			textInput.text = " ";
			previousText = " ";
		}
	}


}
