/*
 * Streams phone input to one server as short text messages over a reliable Unity transport
 * channel. Connect opens a host and starts a connection; FixedUpdate polls for events, and once
 * the server connects it sends one input message and one settings message, then sends another
 * input message for each data event received, so the server's messages pace the stream. The press
 * and release handlers only set keyDown or keyUp, which the next SendSocketMessage reports once
 * and clears. Key mappings, server address and theme go to a config file on pause, on quit and
 * before the help scene, and ReadConfigFile reads the mappings and theme back in Start.
 */
using UnityEngine;
using System;
using System.IO;
using System.Globalization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Networking;
using WindowsInput;

/*
*    Holds client interactions and sends data to server
*/
public class ClientMain : MonoBehaviour
{
    /// <summary>
    /// Pending key events, zero meaning none; SendSocketMessage reports a key in one message and
    /// then clears it.
    /// </summary>
    public VirtualKeyCode keyUp;
    public VirtualKeyCode keyDown;
    /// <summary>
    /// Pending typed character, '\0' meaning none; it is only sent when no key press or release is
    /// pending.
    /// </summary>
    public char keyboardKey;
    /// <summary>
    /// While true, data events from the server no longer trigger an input message, so the stream
    /// pauses.
    /// </summary>
    public bool typingKeyboard = false;
    //check if sending
    private bool sending = false;
    
    //connection objects
    private int hostId;
    /// <summary>
    /// Starts at 0, and FixedUpdate polls only while this is above 0, so nothing is received before
    /// Connect.
    /// </summary>
    private int connectionId;
    private ConnectionConfig config;
    private HostTopology hostTopology;
    private byte channelId;  

    //ip, port and buffer size
    public string hostIP = string.Empty;
    private int port = 8080;
    /// <summary>
    /// Every send and receive uses this fixed size, so each serialized message must fit in 64
    /// bytes.
    /// </summary>
    private int bufferSize = 64;

    //client mode =1 for trackpad, default is gyroscope accelerator
    public GameObject volumeUp_Mapper;
    public GameObject volumeDown_Mapper;
    public GameObject button1_Mapper;
    public GameObject button2_Mapper;
    public GameObject senSlider;
    public GameObject smoSlider;
    public GameObject button1;
    public GameObject button2;
    public AudioClip clickDown;
    public AudioClip clickUp;
    /// <summary>
    /// 0 sends accelerometer values; any other value sends the GUI drag delta instead.
    /// </summary>
    public int usingTrackpad = 0;

    /// <summary>
    /// Overwritten from the sliders by SendDataUpdate.
    /// </summary>
    private float sensitivity = 0.5f;
    private float smoothing = 0.5f;
    private bool layoutHorizontal = true;
    private bool useAudio = true;

	private ClientGUI gui;

	public RawImage audioImg;
	public Texture2D[] audiosOnOff;
    public GameObject resolutionHider;
    
    private void Awake(){
        QualitySettings.vSyncCount = 0;
        // Vertical sync is turned off so the 30 fps target takes effect.
        Application.targetFrameRate = 30;
    }

    // Use this for initialization
    void Start() {
		
		gui = GetComponent<ClientGUI>();
        ReadConfigFile();
        Debug.Log("Loading Theme");
        GetComponent<ColorManager>().PopulateList();
        // A 5 second fixed step keeps FixedUpdate nearly idle until Connect sets it to 0.02.
        Time.fixedDeltaTime = 5f;
	}

    public void StartHelp(){
        SaveConfigFile();
		UnityEngine.SceneManagement.SceneManager.LoadScene("HelpScene");
    }

    private void OnApplicationQuit()
    {
        SaveConfigFile();
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // On pause the connection is closed and settings saved; nothing is restored on resume, so
        // the user must reconnect.
        if(pauseStatus){
            //app has paused, Save config and stop networking
            Disconnect();
            SaveConfigFile();
        }else{
            //app has resumed
        }
    }
    //called through event
    public void Connect(string ip) {
        // 0.02 s fixed steps let FixedUpdate call Receive about 50 times a second while connected.
        Time.fixedDeltaTime = 0.02f;
        // Shutting down and reinitialising clears any host left from an earlier connection before
        // a new one is added.
        NetworkTransport.Shutdown();
        NetworkTransport.Init();

        config = new ConnectionConfig();
        channelId = config.AddChannel(QosType.Reliable);
        // The topology allows one connection, and AddHost binds the same local port that is
        // dialled on the server.
        hostTopology = new HostTopology(config, 1);
        hostId = NetworkTransport.AddHost(hostTopology, port);
        Debug.Log(String.Format("Connecting to host {0}:{1}", ip, port));
        byte error;
        connectionId = NetworkTransport.Connect(hostId, ip, port, 0, out error);      
        NetworkError e = (NetworkError)error; 
        // Ok only means the request was queued; `sending` is set later, when FixedUpdate receives
        // the ConnectEvent.
        if(e == NetworkError.Ok)
            Debug.Log(String.Format("Connected to {0}:{1} with hostId: {2}, connectionId: {3}, channelId: {4},", 
        ip, port, hostId, connectionId, channelId));
        else{
            Toaster.MakeToast("ERROR! Unable to Connect!");
            Debug.LogError(String.Format("Unable to connect to {0}:{1}, Error: {2}", ip, port, e));
        }
    }
    //called through event
    public void Disconnect() {
        Time.fixedDeltaTime = 5f;
        // Only an established connection is torn down; `sending` is true only after a
        // ConnectEvent.
        if(sending){
            byte error;       
            NetworkTransport.Disconnect(hostId, connectionId, out error);
            connectionId = -1;
            NetworkTransport.RemoveHost(hostId);
            hostId = -1;
            // This error is the one written by NetworkTransport.Disconnect, not by RemoveHost.
            NetworkError e = (NetworkError)error;        
            if(e!=NetworkError.Ok)
                Debug.LogError(String.Format("Unable to disconnect {0} Error:{1}", port, e));
            else
                Debug.Log("disconnected");
            Toaster.MakeToast("Disconnecting...");           
            sending = false;
        }else{
            Toaster.MakeToast("Not Connected!");
        }
    }
    
    public void SendSocketMessage() {       
        byte error;
        // The MemoryStream wraps this fixed array and cannot grow, so a serialized string longer
        // than the buffer makes Serialize throw; the full 64 bytes are sent, with unused bytes
        // left zero.
        byte[] buffer = new byte[bufferSize];
        Stream stream = new MemoryStream(buffer);
        BinaryFormatter formatter = new BinaryFormatter();
        float y_axis;
        float x_axis;
        if(usingTrackpad == 0)
        {
            y_axis = Input.acceleration.y;
            x_axis = Input.acceleration.x;
        }
        else
        {
            // In trackpad mode the drag delta's x goes into the first field and its y into the
            // second, the same field order as the accelerometer's y then x.
            y_axis = gui.dragDelta.x;
            x_axis = gui.dragDelta.y;
        }
        
        // Only one key event goes into each message, in the order press, release, typed key; the
        // others wait for later sends. With a mapped key of 38 a press sends "y,x,38" and its
        // release "y,x,-38".
        if(keyDown>0){
            formatter.Serialize(stream, String.Format(CultureInfo.InvariantCulture, "{0},{1},{2}",y_axis, x_axis,(int)keyDown));
            keyDown = 0;
        }else if(keyUp>0){                
            formatter.Serialize(stream, String.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", 
                    y_axis,
                    x_axis,
                    -(int)keyUp));
            keyUp = 0;
        }else if(keyboardKey >0){
            // Typed keys carry no axis values, only the character code after a "k" marker.
            formatter.Serialize(stream, String.Format("k,{0}",(int)keyboardKey));
            keyboardKey = '\0';
        }else{           
            formatter.Serialize(stream, String.Format(CultureInfo.InvariantCulture, "{0},{1}", 
            y_axis,
            x_axis));
        }
        NetworkTransport.Send(hostId, connectionId, channelId, buffer, bufferSize, out error);
        NetworkError e = (NetworkError)error;
        if (e != NetworkError.Ok){
            Debug.LogError(String.Format("Error: {0}, hostId: {1}, connectionId: {2}, channelId: {3}", e, hostId, connectionId, channelId));
        }
    }

    public void SendDataUpdate(){
        if(!sending) return;
        sensitivity = senSlider.GetComponent<Slider>().value;
        smoothing = smoSlider.GetComponent<Slider>().value;
        byte error;
        byte[] buffer = new byte[bufferSize];
        Stream stream = new MemoryStream(buffer);
        BinaryFormatter formatter = new BinaryFormatter();
        // A settings message carries "u", both slider values and "t" in trackpad mode or a space
        // otherwise, for example "u,0.5,0.5,t".
        formatter.Serialize(stream, String.Format(CultureInfo.InvariantCulture, "u,{0},{1},{2}", sensitivity, smoothing, usingTrackpad==1?"t":" "));

        NetworkTransport.Send(hostId, connectionId, channelId, buffer, bufferSize, out error);
        NetworkError e = (NetworkError)error;
        if (e != NetworkError.Ok){
            Debug.LogError(String.Format("Error in data update: {0}, hostId: {1}, connectionId: {2}, channelId: {3}", e, hostId, connectionId, channelId));
        }
    }

    void FixedUpdate() {
        // Disconnect and a DisconnectEvent set connectionId to -1, which stops polling here.
        if(connectionId <= 0) return;

        int recHostId;
        int recConnectionId;
        int recChannelId;
        byte[] recBuffer = new byte[bufferSize];
        int dataSize;
        byte error;
        // Only one event is taken per fixed step.
        NetworkEventType recNetworkEvent = NetworkTransport.Receive(out recHostId, out recConnectionId, out recChannelId, recBuffer, bufferSize, out dataSize, out error);
        NetworkError e = (NetworkError)error;
        // On a receive error the event is dropped and nothing else is handled in this step.
        if (e != NetworkError.Ok)
        {
            Toaster.MakeToast("ERROR! Refer to Console!");
            Debug.LogError(String.Format("Error recieving event: {0} with recHostId: {1}, recConnectionId: {2}, recChannelId: {3}", 
            e, recHostId, recConnectionId, recChannelId));
            return;
        }
        switch (recNetworkEvent)
        {
            case NetworkEventType.Nothing:
                break;
            case NetworkEventType.ConnectEvent:
                Toaster.MakeToast("Connected To Server!");
                Debug.Log(String.Format("incoming connection event received with connectionId: {0}, recHostId: {1}, recChannelId: {2}",
                 recConnectionId, recHostId, recChannelId));   
                sending = true;  
                // The first input message is sent here so the exchange of messages can begin.
                SendSocketMessage();    
                SendDataUpdate();  
                break;
            case NetworkEventType.DisconnectEvent:
                sending = false;
                connectionId = -1;
                Toaster.MakeToast("Disconnected!");
				NetworkTransport.RemoveHost(hostId);                
                // After shutdown, Start runs again, rereading the config file, rebuilding the
                // theme list and restoring the 5 second fixed step.
                NetworkTransport.Shutdown();
                Start();
                break;
            case NetworkEventType.DataEvent:
                // Each message from the server is answered with one input message, so the server
                // sets the send rate.
                if(!typingKeyboard)
                    SendSocketMessage();
                break;
        }
    }

	public void ResetSensitivitySmoothing(){
		sensitivity = 0f;
        // Sensitivity drops to 0 and smoothing to 0.5; the update reaches the server only while
        // connected.
        smoothing = .5f;
        smoSlider.GetComponent<Slider>().value = smoothing;
        senSlider.GetComponent<Slider>().value = sensitivity;
        SendDataUpdate();
	}

    private void ResetReleased(){        
        keyUp = 0;
    }

	public void VolumeUpPressed(string msg){
        Debug.Log("Pressed UP");
        // The click plays only when the mapped key is not already pending, so repeated press
        // events for a held key stay silent.
        if(keyDown != volumeUp_Mapper.GetComponent<MapperFormatter>().GetMappedKey() && useAudio)
		    AudioSource.PlayClipAtPoint(clickDown, transform.position); 

        keyDown = volumeUp_Mapper.GetComponent<MapperFormatter>().GetMappedKey();
	}

    public void VolumeDownPressed(string msg){
        Debug.Log("Pressed Down");
        if(keyDown != volumeDown_Mapper.GetComponent<MapperFormatter>().GetMappedKey() && useAudio)
		    AudioSource.PlayClipAtPoint(clickDown, transform.position); 

        keyDown = volumeDown_Mapper.GetComponent<MapperFormatter>().GetMappedKey();
	}

    public void Button1Pressed(){
        Debug.Log("Button 1 Pressed");
        keyDown = button1_Mapper.GetComponent<MapperFormatter>().GetMappedKey();
        // While pressed the button shrinks to 95% and its outline widens to 30; the release
        // handler restores 1 and 10.
        button1.transform.localScale = new Vector3(.95f, .95f, .95f);
        button1.GetComponent<Outline>().effectDistance = new Vector2(30f, 30f);

        if(useAudio)
		    AudioSource.PlayClipAtPoint(clickDown, transform.position);
    }

    public void Button2Pressed(){
        Debug.Log("Button 2 Pressed");
        keyDown = button2_Mapper.GetComponent<MapperFormatter>().GetMappedKey();
        button2.transform.localScale = new Vector3(.95f, .95f, .95f);
        button2.GetComponent<Outline>().effectDistance = new Vector2(30f, 30f);
        if(useAudio)
		    AudioSource.PlayClipAtPoint(clickDown, transform.position);
    }

    public void VolumeUpReleased(string msg){
        Debug.Log("Released UP");
        keyUp = volumeUp_Mapper.GetComponent<MapperFormatter>().GetMappedKey();
		if(useAudio)
            AudioSource.PlayClipAtPoint(clickUp, transform.position); 
	}

    public void VolumeDownReleased(string msg){
        Debug.Log("Rleased Down");
        keyUp = volumeDown_Mapper.GetComponent<MapperFormatter>().GetMappedKey();
		if(useAudio)
            AudioSource.PlayClipAtPoint(clickUp, transform.position); 
	}

    public void Button1Released(){
        Debug.Log("Button 1 Released");
        keyUp = button1_Mapper.GetComponent<MapperFormatter>().GetMappedKey();
        button1.transform.localScale = new Vector3(1f, 1f, 1f);
        button1.GetComponent<Outline>().effectDistance = new Vector2(10f, 10f);
        if(useAudio)
		    AudioSource.PlayClipAtPoint(clickUp, transform.position); 
    }

    public void Button2Released(){
        Debug.Log("Button 2 Released");
        keyUp = button2_Mapper.GetComponent<MapperFormatter>().GetMappedKey();
        button2.transform.localScale = new Vector3(1f, 1f, 1f);
        button2.GetComponent<Outline>().effectDistance = new Vector2(10f, 10f);
        if(useAudio)
		    AudioSource.PlayClipAtPoint(clickUp, transform.position); 
    }

	public void ToggleAudio(){
		useAudio = !useAudio;
		audioImg.texture = audiosOnOff[useAudio?0:1];
	}

    public IEnumerator SendClick(){
        // A tap sends F1 as a press, then after 0.1 s as a release; keyDown is cleared because a
        // pending press would be sent before the release.
        keyDown = VirtualKeyCode.F1;
        AudioSource.PlayClipAtPoint(clickDown, transform.position); 
        yield return new WaitForSeconds(.1f);
        AudioSource.PlayClipAtPoint(clickUp, transform.position); 
        keyUp = VirtualKeyCode.F1;
        keyDown = 0;
    }

    public IEnumerator SetMouseDown(){
        yield return new WaitForSeconds(.1f);
        keyDown = VirtualKeyCode.F1;
        Debug.Log("moue down:");
        yield return 0;
    }

    public IEnumerator SetMouseUp(){
        // StopCoroutine with a name stops only coroutines that were started with that name.
        StopCoroutine("SetMouseDown");
        Debug.Log("muouse up");
        yield return new WaitForSeconds(.1f);
        // Clearing keyDown first lets the release go out in the next message, since a pending
        // press takes priority.
        keyDown = 0;
        keyUp = VirtualKeyCode.F1;
    }

    private void SaveConfigFile(){
        //app was closed or put in background, we should save the current ip, the key mappings and the theme
		String filePath = Application.persistentDataPath;
       
        // The file holds one comma separated line: host IP, the four mapped key codes (button 1,
        // button 2, volume up, volume down) and the theme id.
        File.WriteAllText(filePath + Path.DirectorySeparatorChar + "config.txt", String.Format("{0},{1},{2},{3},{4},{5}", hostIP, (int)button1_Mapper.GetComponent<MapperFormatter>().GetMappedKey(), (int)button2_Mapper.GetComponent<MapperFormatter>().GetMappedKey(), (int)volumeUp_Mapper.GetComponent<MapperFormatter>().GetMappedKey(), (int)volumeDown_Mapper.GetComponent<MapperFormatter>().GetMappedKey(), GetComponent<ColorManager>().selectedThemeID));
        Debug.Log("Wrote Config file");
    }

    private void ReadConfigFile(){
        // ReadConfigFile reads from the same folder and file name that SaveConfigFile writes to.
        String filePath = Application.persistentDataPath+Path.DirectorySeparatorChar+"config.txt";       
		if(!File.Exists (filePath)){
            // With no saved file, theme 5 and the default key codes 112, 113, 38 and 40 are used,
            // and the first time sequence starts.
            GetComponent<ColorManager>().selectedThemeID = 5;
            GetComponent<ClientGUI>().StartFirstTimeSequence();
            button1_Mapper.GetComponent<MapperFormatter>().SetMappedKey(112);
            button2_Mapper.GetComponent<MapperFormatter>().SetMappedKey(113);
            volumeUp_Mapper.GetComponent<MapperFormatter>().SetMappedKey(38);
            volumeDown_Mapper.GetComponent<MapperFormatter>().SetMappedKey(40);
		}else{
            GameObject.FindGameObjectWithTag("Dialog").GetComponent<DialogHandler>().Disable();
        	String contents = File.ReadAllText(filePath);
			// Fields 1 to 5 are read by position, so the order must match SaveConfigFile; field 0,
			// the host IP, is not read back.
			string[] split = contents.Split(',');
            button1_Mapper.GetComponent<MapperFormatter>().SetMappedKey(int.Parse(split[1]));
            button2_Mapper.GetComponent<MapperFormatter>().SetMappedKey(int.Parse(split[2]));
            volumeUp_Mapper.GetComponent<MapperFormatter>().SetMappedKey(int.Parse(split[3]));
            volumeDown_Mapper.GetComponent<MapperFormatter>().SetMappedKey(int.Parse(split[4]));
            GetComponent<ColorManager>().selectedThemeID = int.Parse(split[5]);
            GetComponent<ClientGUI>().StartupRoutine();
            Debug.Log("Read Config file");
		}
      
    }
}
