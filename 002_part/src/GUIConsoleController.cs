/*
 * Mirrors Unity's log stream into an on-screen console. HandleLog is subscribed in Awake and
 * unsubscribed in OnDestroy, and it appends each message to a single text buffer. While the toggle
 * is on, OnGUI draws that buffer in a scrollable panel across the bottom third of the screen. In
 * server mode the panel uses smaller fonts, and opening or closing it also shows or hides a
 * separate screen object.
 */
using System;
using UnityEngine;

public class GUIConsoleController : MonoBehaviour
{
    string output = string.Empty;
    string stack = string.Empty;
    string myLog = string.Empty;

    bool guiEnabled = false;

    public bool server = false;

    public GameObject disableScreen;

    Vector2 scrollPosition;

    public Texture2D bgTex;

    void Awake()
    {
        Application.logMessageReceived += HandleLog;
    }

    void OnDestroy()
    {
        Application.logMessageReceived -= HandleLog;
    }

    public void ToggleEnabled()
    {
        guiEnabled = !guiEnabled;
        // Because HandleLog is subscribed to the log, this message is added to the buffer too.
        Debug.Log("Toggled Console");

        // Outside server mode disableScreen is never touched.
        if (guiEnabled && server)
        {
            disableScreen.SetActive(true);
        }
        else if (!guiEnabled && server)
        {
            disableScreen.SetActive(false);
        }
    }
    
    void EnableGUILogger()
    {
        guiEnabled = true;
    }
    
    public void DisableGUILogger()
    {
        guiEnabled = false;
    }



    void HandleLog(string logString, string stackTrace, LogType type)
    {

        output = logString;
        if (type == LogType.Error)
        {
            // An error gets a framed block with its stack trace, and the line after this one then
            // appends the plain message again below that block.
            myLog += "\nERROR--------------------\n" + output + "\nStackTrace: "+ stackTrace+ "\n-------------------";
        }
        myLog = myLog + "\n" + output;
        // Once the buffer passes 500 characters it is replaced wholesale by a notice, so all
        // earlier entries are dropped rather than trimmed.
        if (myLog.Length > 500)
        {
            myLog = "Log to Big, clamping...";
        }
    }

    void OnGUI()
    {
        if (guiEnabled)
        {
            // For example, on a screen 1080 pixels high guiTop is 360, so the area starts at y 720
            // and fills the bottom third.
            int guiTop = Screen.height / 3;

            if (!server)
            {
                GUI.skin.label.fontSize = 20;
                GUI.skin.button.fontSize = 30;
            }
            else
            {
                GUI.skin.label.fontSize = 12;
                GUI.skin.button.fontSize = 16;
            }
            GUI.color = Color.black;
            GUILayout.Space(Screen.height - guiTop);
            GUIStyle style = new GUIStyle();
            
            style.normal.background = bgTex;
             
            GUILayout.BeginArea(new Rect(0, Screen.height - guiTop, Screen.width, guiTop),style);

            GUI.color = Color.white;
            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Clear Console"))
            {
                myLog = string.Empty;
            }
            if (GUILayout.Button("Close", GUILayout.Width(Screen.width / 5)))
            {
                // Closing goes through ToggleEnabled, so in server mode the disable screen is
                // hidden again.
                ToggleEnabled();
            }
            if (GUILayout.Button("⇓", GUILayout.Width(Screen.width / 10)))
            {
                // Each arrow press shifts the scroll offset by 30 pixels, and BeginScrollView
                // below receives the changed offset.
                scrollPosition.y += 30;
            }
            if (GUILayout.Button("⇑", GUILayout.Width(Screen.width / 10)))
            {
                scrollPosition.y -= 30;
            }
            GUILayout.EndHorizontal();
            scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUILayout.Width(Screen.width), GUILayout.Height(guiTop));
            GUILayout.Label(myLog);
                       
            GUILayout.EndScrollView();
            
            GUILayout.EndArea();
        }
    }
}
