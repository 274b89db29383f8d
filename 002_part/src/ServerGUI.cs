/*
 * Drives the PC-side screen. Every five seconds it finds the machine's Wi-Fi IPv4 address, shows
 * its last octet as a three-digit server ID, and restarts ServerMain when the address changes. It
 * also runs an external cursor program from StreamingAssets with a chosen image, tracking it by
 * process ID so it can be killed on toggle, on a style change and at quit. Two more methods launch
 * batch files that switch a hotspot on or off.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Diagnostics;
using System.Net;
using Debug = UnityEngine.Debug;

public class ServerGUI : MonoBehaviour
{

    public Text ipText;
    public Text connectedMessage;


    Vector2 mousePos;
    Process cursorProcess;
    bool cursorRunning = false;

    int cursorProcessId = -1;
    string ipAddress = "Ip not set";
    string cursorArg = "hand.png right";

    void Start()
    {
        // Keeps the server and the address polling running while the window is not focused.
        Application.runInBackground = true;
        //find out the ip Address:
        InvokeRepeating("SetIP",0,5);
        cursorProcess = new Process();
        StartCursor();
    }
    public void SetIP()
    {
        
        NetworkInterface[] adapters = NetworkInterface.GetAllNetworkInterfaces();
        bool netErr = true;

        foreach (NetworkInterface adaptor in adapters)
        {
            // Only Wi-Fi adapters that are up count, so a machine with only a wired connection is
            // reported as not connected.
            if (adaptor.OperationalStatus == OperationalStatus.Up && adaptor.NetworkInterfaceType == NetworkInterfaceType.Wireless80211)
            {
                foreach (UnicastIPAddressInformation unicastAddress in adaptor.GetIPProperties().UnicastAddresses)
                {
                    if (unicastAddress.Address.AddressFamily == AddressFamily.InterNetwork && (!IPAddress.IsLoopback(unicastAddress.Address)))
                    {
                        netErr = false;
                        // An unchanged address returns at once, leaving the ID text and the server
                        // as they are. Each new address restarts the server, and if several
                        // addresses match, the last one seen is kept.
                        if (ipAddress == unicastAddress.Address.ToString())
                        {
                            return;
                        }
                        Debug.Log("IP Changed: Old ip: " + ipAddress + "    New ip: " + unicastAddress.Address.ToString());
                        ipAddress = unicastAddress.Address.ToString();
                        GetComponent<ServerMain>().RestartServer();
                    }
                }
            }
        }

        if (netErr)
        {
            // Forgetting the address makes it count as changed when the network comes back, so
            // the ID is shown again.
            ipAddress = "Ip not set";
            ipText.text = "NOT CONNECTED TO NETWORK";
            Debug.Log("Not connected to a wifi network. Please connect to a network to use mousedroid");
            return;
        }

        try
        {
            // The last octet is padded to three digits, so ".7" gives "007", which the client
            // strips again before connecting.
            string serverId = ipAddress.Split('.')[3];
            while(serverId.Length != 3)
                serverId = "0" + serverId;
            ipText.text = "ID: " + serverId;
            Debug.Log("--------------------------------\n*Server ID: " + serverId+ "\n---------------------------------\n*use this id in the app");
        }
        catch (Exception )
        {

            ipText.text = "NOT CONNECTED TO NETWORK";
            Debug.Log("Not connected to a wifi network. Please connect to a network to use mousedroid");
        }
    }

    

    public void UpdateConnectedMessage(bool connected)
    {
        if (connected)
        {
            connectedMessage.text = "Client Connected!";
            connectedMessage.color = Color.green;
            Debug.Log("Client CONNECTED!");
        }
        else
        {
            connectedMessage.text = "Client NOT Connected!";
            connectedMessage.color = Color.red;
            Debug.Log("Client DISCONNECTED!");
        }
    }

    void OnApplicationQuit()
    {
        StopCursor();

    }

    public void OnCursorToggleChanged(bool val)
    {
        if (val)
        {
            // The flag check stops a second copy from starting. StartCursor sets the same flag, so
            // the assignment here repeats it.
            if (!cursorRunning)
            {
                StartCursor();
                cursorRunning = true;
            }
        }
        else
        {
            if (cursorRunning)
            {
                StopCursor();
                cursorRunning = false;
            }
        }
    }
    public void UpdateCursor(int id)
    {
        // Each id chooses an image file and an anchor word passed to the program, and any other id
        // keeps the previous argument.
        switch (id)
        {
            case 0:
                cursorArg = "hand.png right";
                break;
            case 1:
                cursorArg = "reddot.png center";
                break;
            case 2:
                cursorArg = "classic.png right";
                break;
        }
        // A running copy is replaced so the new argument is used. If none is running, one is
        // started anyway, even when the toggle is off.
        if(cursorRunning)
        {
            StopCursor();
            StartCursor();
        }
        else
        {
            StartCursor();
        }
    }

    public void StartCursor()
    {
        if (!cursorRunning)
        {

            cursorProcess.StartInfo.WorkingDirectory = Application.streamingAssetsPath;
            cursorProcess.StartInfo.FileName = Application.streamingAssetsPath + "\\CursorOverride.exe";
            cursorProcess.StartInfo.Arguments = cursorArg;

            cursorProcess.Start();
            // The ID is saved so that StopCursor can find this process among all running ones.
            cursorProcessId = cursorProcess.Id;
            cursorRunning = true;
        }
    }

    public void StopCursor()
    {
        if (cursorRunning)
        {
            // Searches every process for the saved ID and kills only the one that matches.
            foreach (Process process in Process.GetProcesses())
            {
                if (process.Id == cursorProcessId)
                {
                    process.Kill();
                }
            }
            cursorRunning = false;
        }

    }
    
    public void StartHotspot()
    {
        Process proc = new Process();
        // The batch file is started and not waited on, so "Hotspot ON" is logged whether or not
        // the switch succeeded.
        proc.StartInfo = new ProcessStartInfo(Application.streamingAssetsPath + "//SwitchOnHotspot.bat");
        proc.Start();
        Debug.Log("Hotspot ON");
    }
    public void StopHotspot()
    {
        Process proc = new Process();
        proc.StartInfo = new ProcessStartInfo(Application.streamingAssetsPath + "//SwitchOffHotspot.bat");
        proc.Start();
        Debug.Log("Hotspot OFF");
    }
}
