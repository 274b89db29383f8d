using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Xunit;

/// <summary>A scene of examples/Player in its own process, as the README starts it.</summary>
public class Running : IDisposable
{
    Process process;
    StringBuilder output = new StringBuilder();
    int seen;

    public Running(string scene, string ip, string language = null)
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet", "Player.dll " + scene)
        {
            WorkingDirectory = AppContext.BaseDirectory,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        start.Environment["PLAYER_IP"] = ip;
        if (language != null)
            start.Environment["LANG"] = language;
        start.Environment["PLAYER_DATA"] = Directory.CreateTempSubdirectory().FullName;
        File.WriteAllText(Path.Combine(start.Environment["PLAYER_DATA"], "config.txt"), ",112,113,38,40,0");
        process = Process.Start(start);
        process.OutputDataReceived += (sender, e) => { lock (output) output.AppendLine(e.Data); };
        process.BeginOutputReadLine();
    }

    /// <summary>The server, and the phone (in its language, if given) connected to it with the server ID 1.</summary>
    public static (Running server, Running phone) Connected(string phoneLanguage = null)
    {
        Running server = new Running("ServerScene", "127.0.0.1");
        server.WaitFor("Server listening");
        Running phone = new Running("ClientScene", "127.0.0.2", phoneLanguage);
        phone.Type("IPInput text 1");
        phone.Type("SubmitButton OnPointerClick");
        phone.WaitFor("Toast: Connected To Server!");
        server.WaitFor("Settings: sensitivity 0.5, smoothing 0.5, trackpad False");
        return (server, phone);
    }

    public void Type(string line) { process.StandardInput.WriteLine(line); }

    /// <summary>Waits for the text to be printed after what an earlier wait found; returns what came before it.</summary>
    public string WaitFor(string text)
    {
        for (int waited = 0; waited < 15000; waited += 20)
        {
            lock (output)
            {
                int at = output.ToString().IndexOf(text, seen);
                if (at >= 0)
                {
                    string before = output.ToString(seen, at - seen);
                    seen = at + text.Length;
                    return before;
                }
            }
            Thread.Sleep(20);
        }
        lock (output)
            Assert.Fail("Not printed: " + text + "\n" + output);
        return null;
    }

    public void Dispose()
    {
        process.StandardInput.Close();
        if (!process.WaitForExit(5000))
            process.Kill();
    }
}
