/*
 * Turns a short server ID typed by the user into a full IPv4 address on the device's own subnet
 * and probes port 40780 over TCP. On success it hands that address to the ClientMain on the main
 * camera, and any failure shows a toast instead. SubmitIP rejects an empty field and starts the
 * PingServer coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using System;
using UnityEngine;
using UnityEngine.UI;

public class IP_SubmitBtn : MonoBehaviour {
    public InputField inp;

    public void SubmitIP()
    {
        if (inp.text == string.Empty)
        {
            Toaster.MakeToast("Enter the Server ID!");
            return;
        }
        Toaster.MakeToast("Connecting...");
        StartCoroutine(PingServer());
    }

    IEnumerator PingServer()
    {
        yield return new WaitForSeconds(0.5f);
        string myip = Network.player.ipAddress;
        using (TcpClient tcp = new TcpClient())
        {
            tcp.ReceiveTimeout = 1000;
            tcp.SendTimeout = 1000;

            // The device address loses its last octet but keeps the final dot, and the ID without
            // leading zeros is appended. For example, a local address ending in ".23" with the ID
            // "007" gives the same prefix followed by "7". An ID made only of zeros adds nothing.
            string serverIP = myip.Substring(0, myip.Length - myip.Split('.')[3].Length) + inp.text.TrimStart('0');
            try
            {

                IAsyncResult ar = tcp.BeginConnect(serverIP, 40780, null, null);
                // This blocks the main thread for up to 1.5 s. On timeout it throws, and EndConnect
                // throws on a refusal, so that a timeout and a connect error reach the same message.
                if (ar.AsyncWaitHandle.WaitOne(1500))
                {
                    tcp.EndConnect(ar);
                    Debug.Log("Server port 40780 is open");
                    // Pads the field back to three digits, so "7" becomes "007", the same form
                    // ServerGUI displays.
                    if (inp.text.Length == 1)
                    {
                        inp.text = "00" + inp.text;
                    }
                    else if (inp.text.Length == 2)
                    {
                        inp.text = "0" + inp.text;
                    }
                    Camera.main.GetComponent<ClientMain>().Connect(serverIP);

                }
                else
                {
                    throw new Exception();
                }
            }
            catch (Exception)
            {
                Toaster.MakeToast("Timeout: Cannot Find Server! Make sure it is online and accessible!");
                Debug.Log("Cannot find pc " + serverIP + " running mousedroid server. Make sure that server is online");
            }
            // Reached after both success and failure, before the using block disposes the client.
            tcp.Close();
        }
    }
}
