// The example that does the host's part: Unity would load the scenes, which are not written as
// files here, so this builds ClientScene, HelpScene and ServerScene in code, fills the public
// fields as the scenes would (blank placeholder art) and runs the stand-in player:
//   PLAYER_IP=127.0.0.2 dotnet run --project examples/Player -- ClientScene
//   dotnet run --project examples/Player -- ServerScene
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Dropdown option n is keyOptions[n], so a mapper's value 4 means "ESC"; reordering this list
    /// changes what every value means.
    /// </summary>
    static readonly string[] keyOptions = { "UP", "DOWN", "LEFT", "RIGHT", "ESC", "RETURN", "SHIFT", "SPACE", "BACKSPACE", "LMB", "RMB", "..." };

    public static void Main(string[] args)
    {
        Register();
        // With no scene name on the command line, the client scene runs.
        StandInPlayer.Run(args.Length > 0 ? args[0] : "ClientScene");
    }

    public static void Register()
    {
        StandInPlayer.AddScene("ClientScene", ClientScene);
        StandInPlayer.AddScene("HelpScene", HelpScene);
        StandInPlayer.AddScene("ServerScene", ServerScene);
    }

    static GameObject Make(string name, GameObject parent = null, string tag = "Untagged")
    {
        // The tag is set at creation, because the scene is built before any Awake runs and tag
        // lookups such as "MainCamera" and "Dialog" must already match.
        GameObject go = new GameObject(name) { tag = tag };
        // A null parent leaves the object at the root.
        go.transform.SetParent(parent?.transform);
        return go;
    }

    static Text Label(string name, GameObject parent, string text = "")
    {
        Text label = Make(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static RectTransform Rect(string name, float x, float y, float width, float height)
    {
        RectTransform rect = (RectTransform)Make(name).transform;
        rect.anchoredPosition = new Vector2(x, y);
        rect.sizeDelta = new Vector2(width, height);
        return rect;
    }

    static Texture2D Blank(string name)
    {
        // A 1 by 1 texture stands in for the art; the name is kept so it shows when printed.
        return new Texture2D(1, 1) { name = name };
    }

    static GameObject DialogButton(string name, GameObject parent, UnityEngine.Events.UnityAction clicked)
    {
        // The label is sized 380 by 80 inside the 400 by 100 button, leaving a 10-unit margin on
        // each side.
        GameObject button = Make(name, parent);
        ((RectTransform)button.transform).sizeDelta = new Vector2(400, 100);
        button.AddComponent<Button>().onClick.AddListener(clicked);
        ((RectTransform)Label(name + "Label", button).transform).sizeDelta = new Vector2(380, 80);
        return button;
    }

    static GameObject Mapper(string name, string tag)
    {
        GameObject mapper = Make(name, null, tag);
        Dropdown drop = mapper.AddComponent<Dropdown>();
        foreach (string option in keyOptions)
            drop.options.Add(new Dropdown.OptionData(option));
        MapperFormatter formatter = mapper.AddComponent<MapperFormatter>();
        // The chosen index is not passed on; UpdateCurrentMap runs on every change.
        drop.onValueChanged.AddListener(value => formatter.UpdateCurrentMap());
        return mapper;
    }

    static GameObject Slider(string name, ClientMain main)
    {
        GameObject slider = Make(name);
        // The value is set before the listener is added, so the starting 0.5 sends no update.
        slider.AddComponent<Slider>().value = 0.5f;
        slider.GetComponent<Slider>().onValueChanged.AddListener(value => main.SendDataUpdate());
        return slider;
    }

    static void ClientScene()
    {
        // The "MainCamera" tag is what Camera.main looks up.
        GameObject camera = Make("MainCamera", null, "MainCamera");
        camera.AddComponent<Camera>();
        ClientMain main = camera.AddComponent<ClientMain>();
        ClientGUI gui = camera.AddComponent<ClientGUI>();
        ColorManager colors = camera.AddComponent<ColorManager>();
        camera.AddComponent<GUIConsoleController>().bgTex = Blank("ConsoleBackground");

        GameObject dialog = Make("Dialog", null, "Dialog");
        DialogHandler handler = dialog.AddComponent<DialogHandler>();
        handler.background = Make("DialogBackground", dialog);
        handler.background.AddComponent<CanvasGroup>();
        handler.background.AddComponent<RawImage>();
        handler.dialog = Make("DialogBox", dialog);
        handler.dialog.AddComponent<CanvasGroup>();
        handler.textObj = Label("DialogText", handler.dialog).gameObject;
        ((RectTransform)handler.textObj.transform).sizeDelta = new Vector2(800, 300);
        handler.button1 = DialogButton("DialogButton1", handler.dialog, handler.Button1Clicked);
        handler.button2 = DialogButton("DialogButton2", handler.dialog, handler.Button2Clicked);
        // The second button starts inactive, so the dialog opens with one button.
        handler.button2.SetActive(false);
        handler.loadingIndicator = Make("DialogLoading", handler.dialog);

        // Chained assignment: ClientMain and ClientGUI hold the same two button objects.
        main.button1 = gui.btn1 = Make("Button1", null, "button1");
        main.button2 = gui.btn2 = Make("Button2", null, "button2");
        foreach (GameObject button in new[] { main.button1, main.button2 })
        {
            button.AddComponent<Outline>().effectDistance = new Vector2(10, 10);
            Label(button.name + "Label", button);
        }
        main.button1_Mapper = Mapper("Button1Mapper", "Button1_Mapper");
        main.button2_Mapper = Mapper("Button2Mapper", "Button2_Mapper");
        main.volumeUp_Mapper = Mapper("VolumeUpMapper", "VolumeUp_Mapper");
        main.volumeDown_Mapper = Mapper("VolumeDownMapper", "VolumeDown_Mapper");
        main.senSlider = Slider("SensitivitySlider", main);
        main.smoSlider = Slider("SmoothingSlider", main);
        main.clickDown = new AudioClip { name = "ClickDown" };
        main.clickUp = new AudioClip { name = "ClickUp" };
        main.audioImg = Make("AudioIcon").AddComponent<RawImage>();
        // Index 0 is the on texture and 1 the off one; the icon starts on.
        main.audiosOnOff = new[] { Blank("AudioOn"), Blank("AudioOff") };
        main.audioImg.texture = main.audiosOnOff[0];
        main.resolutionHider = Make("ResolutionHider");

        // The templates whose place and size the two buttons take in each layout.
        gui.horizontalBtn1 = Rect("HorizontalBtn1", -480, -200, 900, 500);
        // Mirrored at x -480 and 480 and 900 wide, the pair spans -930 to 930 with a 60-unit gap
        // from -30 to 30.
        gui.horizontalBtn2 = Rect("HorizontalBtn2", 480, -200, 900, 500);
        // At y 300 and -300 and 400 high, the inner edges sit at 100 and -100, leaving a 200-unit
        // gap.
        gui.verticalBtn1 = Rect("VerticalBtn1", 0, 300, 1000, 400);
        gui.verticalBtn2 = Rect("VerticalBtn2", 0, -300, 1000, 400);
        // Same x layout as the plain horizontal pair, but 200 high and lowered to y -450.
        gui.mousepadhorizontalBtn1 = Rect("MousepadHorizontalBtn1", -480, -450, 900, 200);
        gui.mousepadhorizontalBtn2 = Rect("MousepadHorizontalBtn2", 480, -450, 900, 200);
        // At x -250 and 250 and 450 wide, the inner edges sit at -25 and 25, leaving a 50-unit
        // gap.
        gui.mousepadverticalBtn1 = Rect("MousepadVerticalBtn1", -250, -450, 450, 200);
        gui.mousepadverticalBtn2 = Rect("MousepadVerticalBtn2", 250, -450, 450, 200);
        gui.mousepadGO = Make("Mousepad");
        // The mousepad starts hidden.
        gui.mousepadGO.SetActive(false);
        gui.pulldownMousepad = Make("PulldownMousepad");
        gui.mouseImg = (RectTransform)Make("MouseImg").transform;

        gui.textInput = Make("TextInput").AddComponent<InputField>();
        // The placeholder text is set before onValueChanged is wired, so it never reaches
        // EnteredText.
        gui.textInput.text = " Enter Text";
        gui.textInput.onValueChanged.AddListener(gui.EnteredText);
        // The ended text is not passed on.
        gui.textInput.onEndEdit.AddListener(text => gui.KeyboardEndEdit());

        IP_SubmitBtn submit = Make("SubmitButton").AddComponent<IP_SubmitBtn>();
        submit.inp = Make("IPInput").AddComponent<InputField>();
        // The Button sits on the same object as IP_SubmitBtn, and the input field is assigned
        // before any click can call SubmitIP.
        submit.gameObject.AddComponent<Button>().onClick.AddListener(submit.SubmitIP);

        colors.dropdown = Make("ThemeDropdown").AddComponent<Dropdown>();
        colors.dropdown.onValueChanged.AddListener(colors.ChangeTheme);
        colors.colorList = new[] {
            Color.black, new Color(0.2f, 0.2f, 0.2f), new Color(1, 0.8f, 0),
            Color.white, new Color(0.9f, 0.9f, 0.9f), new Color(0, 0.5f, 1),
            new Color(0.1f, 0.3f, 0.6f), new Color(0.2f, 0.5f, 0.9f), new Color(1, 1, 1),
            new Color(0.8f, 0.1f, 0.1f), new Color(1, 0.4f, 0.4f), new Color(1, 1, 0),
            new Color(0.1f, 0.5f, 0.2f), new Color(0.4f, 0.8f, 0.4f), new Color(1, 1, 1),
            new Color(0.5f, 0.2f, 0.6f), new Color(0.8f, 0.5f, 0.9f), new Color(1, 0.8f, 0) };
        colors.currentTheme = new[] { new Material { name = "Theme0" }, new Material { name = "Theme1" }, new Material { name = "Theme2" } };
        colors.textMat = new Material { name = "Text" };
        // The sprite covers the whole 1 by 1 blank, with its pivot at the bottom-left corner.
        colors.rainbowSpr = Sprite.Create(Blank("Rainbow"), new UnityEngine.Rect(0, 0, 1, 1), new Vector2(0, 0));

        GameObject toast = Make("Toast");
        toast.AddComponent<Toaster>().textObj = Label("ToastText", toast).gameObject;
        // The toast text starts hidden.
        toast.GetComponent<Toaster>().textObj.SetActive(false);
    }

    static void HelpScene()
    {
        MainHelpGUI help = Make("Help").AddComponent<MainHelpGUI>();
        // Only Page0 sits at the origin; the other three start 2000 units up, clear of the
        // 1080-high first page.
        help.pages = new[] { Rect("Page0", 0, 0, 1920, 1080), Rect("Page1", 0, 2000, 1920, 1080), Rect("Page2", 0, 2000, 1920, 1080), Rect("Page3", 0, 2000, 1920, 1080) };
    }

    static void ServerScene()
    {
        GameObject server = Make("Server");
        ServerGUI gui = server.AddComponent<ServerGUI>();
        gui.ipText = Label("IPText", null, "Ip not set");
        gui.connectedMessage = Label("ConnectedText", null, "Client NOT Connected!");
        server.AddComponent<ServerMain>();
        GUIConsoleController console = server.AddComponent<GUIConsoleController>();
        // Set here, before any Awake runs, since the scene is built first.
        console.server = true;
        console.bgTex = Blank("ConsoleBackground");
        console.disableScreen = Make("DisableScreen");
        // The disable screen starts hidden.
        console.disableScreen.SetActive(false);
    }
}
