using UnityEngine;
using UnityEngine.Networking;
using System;
using System.IO;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;
using WindowsInput;

/// <summary>
/// The desktop server: receives the phone's packets and moves the pointer, presses keys and types
/// on the PC. Each packet is answered with one reply, since the phone sends its next packet only in
/// answer to data from the server.
/// </summary>
public class ServerMain : MonoBehaviour
{
    //connection objects
    private int hostId = -1;
    private int connectionId = -1;
    private byte channelId;
    private TcpListener pingListener;

    //ports and buffer size, as on the phone
    private int port = 8080;
    private int pingPort = 40780;
    private int bufferSize = 64;

    private InputSimulator sim = new InputSimulator();
    private float sensitivity = 0.5f;
    private float smoothing = 0.5f;
    private bool usingTrackpad = false;
    private Vector2 motion;

    void Start()
    {
        StartServer();
    }

    void OnApplicationQuit()
    {
        StopServer();
    }

    public void RestartServer()
    {
        StopServer();
        StartServer();
    }

    void StartServer()
    {
        NetworkTransport.Init();
        ConnectionConfig config = new ConnectionConfig();
        channelId = config.AddChannel(QosType.Reliable);
        // The topology allows one connection, the phone.
        HostTopology hostTopology = new HostTopology(config, 1);
        hostId = NetworkTransport.AddHost(hostTopology, port);
        // The phone's ID entry looks for this port before it connects.
        pingListener = new TcpListener(IPAddress.Any, pingPort);
        pingListener.Start();
        Debug.Log(String.Format("Server listening on port {0} with hostId: {1}", port, hostId));
    }

    void StopServer()
    {
        if (pingListener != null)
        {
            pingListener.Stop();
            pingListener = null;
        }
        NetworkTransport.Shutdown();
        hostId = -1;
        connectionId = -1;
    }

    /// <summary>
    /// Answers pings and drains every transport event that waits.
    /// </summary>
    void Update()
    {
        while (pingListener != null && pingListener.Pending())
        {
            pingListener.AcceptTcpClient().Close();
        }
        if (hostId < 0) return;

        int recHostId;
        int recConnectionId;
        int recChannelId;
        byte[] recBuffer = new byte[bufferSize];
        int dataSize;
        byte error;
        NetworkEventType recNetworkEvent;
        do
        {
            recNetworkEvent = NetworkTransport.Receive(out recHostId, out recConnectionId, out recChannelId, recBuffer, bufferSize, out dataSize, out error);
            NetworkError e = (NetworkError)error;
            if (e != NetworkError.Ok)
            {
                Debug.LogError(String.Format("Error recieving event: {0} with recHostId: {1}, recConnectionId: {2}", e, recHostId, recConnectionId));
                return;
            }
            switch (recNetworkEvent)
            {
                case NetworkEventType.ConnectEvent:
                    connectionId = recConnectionId;
                    GetComponent<ServerGUI>().UpdateConnectedMessage(true);
                    break;
                case NetworkEventType.DisconnectEvent:
                    connectionId = -1;
                    GetComponent<ServerGUI>().UpdateConnectedMessage(false);
                    break;
                case NetworkEventType.DataEvent:
                    BinaryFormatter formatter = new BinaryFormatter();
                    HandlePacket((string)formatter.Deserialize(new MemoryStream(recBuffer, 0, dataSize)));
                    SendReply(recConnectionId);
                    break;
            }
        } while (recNetworkEvent != NetworkEventType.Nothing);
    }

    private void SendReply(int toConnectionId)
    {
        byte error;
        byte[] buffer = new byte[bufferSize];
        new BinaryFormatter().Serialize(new MemoryStream(buffer), "ok");
        NetworkTransport.Send(hostId, toConnectionId, channelId, buffer, bufferSize, out error);
    }

    /// <summary>
    /// Acts on one packet of the phone: "a,b" motion, "a,b,key" motion and key down, "a,b,-key"
    /// motion and key up, "k,code" a typed character, "u,sensitivity,smoothing,mode" the settings.
    /// </summary>
    private void HandlePacket(string packet)
    {
        string[] split = packet.Split(',');
        if (split[0] == "u")
        {
            sensitivity = float.Parse(split[1], CultureInfo.InvariantCulture);
            smoothing = float.Parse(split[2], CultureInfo.InvariantCulture);
            usingTrackpad = split[3] == "t";
            Debug.Log(String.Format("Settings: sensitivity {0}, smoothing {1}, trackpad {2}", sensitivity, smoothing, usingTrackpad));
        }
        else if (split[0] == "k")
        {
            char chr = (char)int.Parse(split[1]);
            if (chr == '\b')
                sim.Keyboard.KeyPress(VirtualKeyCode.BACK);
            else
                sim.Keyboard.TextEntry(chr);
        }
        else
        {
            Move(float.Parse(split[0], CultureInfo.InvariantCulture), float.Parse(split[1], CultureInfo.InvariantCulture));
            if (split.Length > 2)
            {
                int key = int.Parse(split[2]);
                if (key > 0)
                    KeyDown((VirtualKeyCode)key);
                else
                    KeyUp((VirtualKeyCode)(-key));
            }
        }
    }

    /// <summary>
    /// "a" is horizontal and "b" vertical, up positive. A tilt of 1 moves 10 pixels and a drag its
    /// own pixels per packet, times 1 to 3 with the sensitivity, blended with the previous motion
    /// by the smoothing.
    /// </summary>
    private void Move(float a, float b)
    {
        float speed = (usingTrackpad ? 1f : 10f) * (1f + 2f * sensitivity);
        motion = Vector2.Lerp(new Vector2(a, -b) * speed, motion, smoothing);
        int dx = (int)Math.Round(motion.x);
        int dy = (int)Math.Round(motion.y);
        if (dx != 0 || dy != 0)
            sim.Mouse.MoveMouseBy(dx, dy);
    }

    // F1 and F2 are the left and right mouse buttons (LMB and RMB on the phone).
    private void KeyDown(VirtualKeyCode key)
    {
        if (key == VirtualKeyCode.F1)
            sim.Mouse.LeftButtonDown();
        else if (key == VirtualKeyCode.F2)
            sim.Mouse.RightButtonDown();
        else
            sim.Keyboard.KeyDown(key);
    }

    private void KeyUp(VirtualKeyCode key)
    {
        if (key == VirtualKeyCode.F1)
            sim.Mouse.LeftButtonUp();
        else if (key == VirtualKeyCode.F2)
            sim.Mouse.RightButtonUp();
        else
            sim.Keyboard.KeyUp(key);
    }
}
