using System.Net.NetworkInformation;
using UnityEngine;
using UnityEngine.UI;
using WindowsInput;
using Xunit;

public class ClientTests
{
    /// <summary>
    /// Saved config in the player's comma-separated form, leading comma included.
    /// LaterStartReadsTheConfigAndQuitOrPauseWritesIt shows that it labels Button1 "A" and that its
    /// last field selects theme 2.
    /// </summary>
    const string Config = ",65,113,38,40,2";

    /// <summary>
    /// Assumes an object of that name exists and carries a Text.
    /// </summary>
    static string Text(string name) { return GameObject.Find(name).GetComponent<Text>().text; }

    [Fact]
    public void FirstStartSetsDefaultsAndChainsTheFirstTimeDialogs()
    {
        using (Play phone = new Play("ClientScene"))
        {
            // With no config file the first start falls back to these labels and theme 5.
            Assert.Equal("LMB", Text("Button1Label"));
            Assert.Equal("RMB", Text("Button2Label"));
            Assert.Equal(5, Camera.main.GetComponent<ColorManager>().selectedThemeID);
            // The dialogs chain on timers: Run gives each step time to appear before it is
            // checked.
            phone.Run(1);
            Assert.Equal("Hello", Text("DialogText"));
            phone.Run(3.5f);
            Assert.StartsWith("Welcome", Text("DialogText"));
            phone.Run(3.5f);
            Assert.StartsWith("To get started", Text("DialogText"));
            Assert.Equal("I have the Server", Text("DialogButton1Label"));
            // This button's label and action change with each page of the first-time dialog.
            phone.Type("DialogButton1 OnPointerClick");
            phone.Run(1);
            Assert.Equal("Got it!", Text("DialogButton1Label"));
            phone.Type("DialogButton1 OnPointerClick");
            phone.Run(1);
            Assert.StartsWith("If you need more help", Text("DialogText"));
            phone.Run(8);
            // The last step depends on the machine's network: with one the dialog box closes,
            // without one it ends on an error message.
            if (NetworkInterface.GetIsNetworkAvailable())
                Assert.Null(GameObject.Find("DialogBox"));
            else
                Assert.StartsWith("Uh oh", Text("DialogText"));
        }
    }

    [Fact]
    public void LaterStartReadsTheConfigAndQuitOrPauseWritesIt()
    {
        using (Play phone = new Play("ClientScene", Config))
        {
            Assert.Equal("A", Text("Button1Label"));
            Assert.Equal("RMB", Text("Button2Label"));
            Assert.Equal(2, Camera.main.GetComponent<ColorManager>().selectedThemeID);
            Assert.Null(GameObject.Find("DialogBox"));
            phone.Type("Button1Mapper value 2");
            // Pausing saves the config. Mapper value 2 turns the first field from 65 into 37.
            phone.Type("MainCamera OnApplicationPause true");
            Assert.Equal(",37,113,38,40,2", Play.Config);
            phone.Type("ThemeDropdown value 1");
            // Quitting saves too, now with the theme from the dropdown as the last field.
            StandInPlayer.Quit();
            Assert.Equal(",37,113,38,40,1", Play.Config);
        }
    }

    [Fact]
    public void MappingShowsTheKeyOnItsButtonOrInAToast()
    {
        using (Play phone = new Play("ClientScene", Config))
        {
            phone.Type("Button1Mapper value 3");
            Assert.Equal("RIGHT", Text("Button1Label"));
            // Type returns what was printed, so a toast is checked through its console line.
            Assert.Contains("Toast: Volume UP Mapped to: ESCAPE", phone.Type("VolumeUpMapper value 4"));
            // Mapper value 11 waits for a key from the on-screen keyboard. The short runs let it
            // open and then take the typed "q".
            phone.Type("Button2Mapper value 11");
            phone.Run(0.1f);
            phone.Type("TouchScreenKeyboard text q");
            phone.Run(0.1f);
            Assert.Equal("Q", Text("Button2Label"));
            Assert.Equal(VirtualKeyCode.VK_Q, phone.Get<MapperFormatter>("Button2Mapper").GetMappedKey());
        }
    }

    [Fact]
    public void LayoutsMoveTheButtonsToTheirTemplates()
    {
        using (Play phone = new Play("ClientScene", Config))
        {
            RectTransform button1 = phone.Get<RectTransform>("Button1");
            phone.Type("MainCamera ToggleLayout");
            Assert.Equal(phone.Get<RectTransform>("VerticalBtn1").anchoredPosition, button1.anchoredPosition);
            // The text after "text " keeps its leading space. Switching to the mousepad resets the
            // field to " Enter Text".
            phone.Type("TextInput text  x");
            phone.Type("MainCamera ToggleMousepad");
            Assert.Equal(phone.Get<RectTransform>("MousepadVerticalBtn1").sizeDelta, button1.sizeDelta);
            Assert.NotNull(GameObject.Find("Mousepad"));
            Assert.Equal(" Enter Text", phone.Get<InputField>("TextInput").text);
            Assert.Equal(1, Camera.main.GetComponent<ClientMain>().usingTrackpad);
        }
    }

    [Fact]
    public void ThemesLerpToTheirColoursAndTheLastCycles()
    {
        using (Play phone = new Play("ClientScene", Config))
        {
            ColorManager colors = Camera.main.GetComponent<ColorManager>();
            phone.Type("ThemeDropdown value 0");
            // Themes lerp over time; two seconds is enough to reach the target colours.
            phone.Run(2);
            for (int i = 0; i < 3; i++)
                Assert.True(colors.currentTheme[i].color == colors.colorList[i]);
            Assert.True(colors.textMat.color == Color.white);
            phone.Type("ThemeDropdown value 1");
            phone.Run(1);
            Assert.True(colors.currentTheme[0].color == colors.colorList[3]);
            Assert.True(colors.textMat.color == Color.black);
            // Theme 6 keeps cycling: after one second it shows the first colour, and 1.5 s later
            // the fourth.
            phone.Type("ThemeDropdown value 6");
            phone.Run(1);
            Assert.True(colors.currentTheme[0].color == colors.colorList[0]);
            phone.Run(1.5f);
            Assert.True(colors.currentTheme[0].color == colors.colorList[3]);
        }
    }

    [Fact]
    public void SoundAboutAndConsole()
    {
        using (Play phone = new Play("ClientScene", Config))
        {
            ClientMain main = Camera.main.GetComponent<ClientMain>();
            Assert.Contains("Playing ClickDown", phone.Type("MainCamera Button1Pressed"));
            phone.Type("MainCamera ToggleAudio");
            Assert.Same(main.audiosOnOff[1], main.audioImg.texture);
            Assert.DoesNotContain("Playing", phone.Type("MainCamera Button1Released"));

            // Two-button popups with no callbacks show, and each halves the buttons from their full size.
            DialogHandler dialog = phone.Get<DialogHandler>("Dialog");
            Vector2 full = dialog.button1.GetComponent<RectTransform>().sizeDelta;
            for (int i = 0; i < 2; i++)
            {
                dialog.StartCoroutine(dialog.Popup(0.1f, "Sure?", new[] { "Yes", "No" }, 0, null, null, 0, false, null));
                phone.Run(0.5f);
            }
            Assert.DoesNotContain("Exception", phone.Printed());
            // Each half is 5 less than half the full width, leaving a gap between the two buttons.
            Assert.Equal(full.x / 2 - 5, dialog.button1.GetComponent<RectTransform>().sizeDelta.x);

            phone.Type("MainCamera AboutBtnClicked");
            phone.Run(0.5f);
            Assert.Contains("Version 1.1", Text("DialogText"));
            Assert.Equal("OK", Text("DialogButton1Label"));
            Assert.Null(GameObject.Find("DialogButton2"));
            // A one-button dialog gives its button the full width back.
            Assert.Equal(full, dialog.button1.GetComponent<RectTransform>().sizeDelta);
            Assert.True(phone.Get<RawImage>("DialogBackground").raycastTarget);
            phone.Type("DialogButton1 OnPointerClick");
            Assert.Null(GameObject.Find("DialogBox"));

            // The toggle leaves guiEnabled True; typing the bare field name prints its value.
            Assert.Contains("guiEnabled = True", phone.Type("MainCamera ToggleEnabled") + phone.Type("MainCamera guiEnabled"));
            Debug.Log("short line");
            Assert.Contains("short line", phone.Type("MainCamera myLog"));
            // A 500-character entry is not kept; myLog reports that it is clamping instead.
            Debug.Log(new string('x', 500));
            Assert.Contains("myLog = Log to Big, clamping...", phone.Type("MainCamera myLog"));
        }
    }

    [Fact]
    public void ServerIdIsRequiredAndAnIdWithNoServerTimesOut()
    {
        using (Play phone = new Play("ClientScene", Config))
        {
            // An empty server ID is refused before any connection is tried.
            Assert.Contains("Toast: Enter the Server ID!", phone.Type("SubmitButton OnPointerClick"));
            phone.Type("IPInput text 9");
            phone.Type("SubmitButton OnPointerClick");
            phone.Run(1);
            // With no server behind ID 9 the timeout toast comes within a second, and the typed ID
            // stays in the field.
            Assert.Contains("Toast: Timeout: Cannot Find Server!", phone.Printed());
            Assert.Equal("9", phone.Get<InputField>("IPInput").text);
        }
    }

    [Fact]
    public void HelpSavesTurnsPagesAndGoesBack()
    {
        using (Play phone = new Play("ClientScene", Config))
        {
            // StartHelp writes the config again, so deleting it first proves that the write
            // happens and keeps the same content.
            System.IO.File.Delete(System.IO.Path.Combine(Play.Data, "config.txt"));
            phone.Type("MainCamera StartHelp");
            phone.Run(0.1f);
            Assert.Equal(Config, Play.Config);
            RectTransform[] pages = phone.Get<MainHelpGUI>("Help").pages;
            for (int i = 0; i < 4; i++)
                phone.Type("Help IncrementPage");
            Assert.Equal(new Vector2(0, 0), pages[0].anchoredPosition);
            Assert.Equal(new Vector2(0, 2000), pages[3].anchoredPosition);
            phone.Type("Help DecrementPage");
            Assert.Equal(new Vector2(0, 0), pages[0].anchoredPosition);
            phone.Type("Help SetPage 2");
            Assert.Equal(new Vector2(0, 0), pages[2].anchoredPosition);
            Assert.Contains("Opening http://www.youtube.com/watch", phone.Type("Help YoutubeBtnClicked"));
            // Page -1 leaves help. After a short run the scene again has a main camera.
            phone.Type("Help SetPage -1");
            phone.Run(0.1f);
            Assert.NotNull(Camera.main);
        }
    }
}
