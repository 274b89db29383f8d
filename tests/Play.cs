using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs a scene of examples/Player in this process, stepped without sleeping.</summary>
public class Play : IDisposable
{
    /// <summary>
    /// The folder name carries the process ID, so separate test runs do not share config files.
    /// </summary>
    public static readonly string Data = Path.Combine(Path.GetTempPath(), "player-tests-" + Environment.ProcessId);
    StringWriter output = new StringWriter();
    int seen;

    public Play(string scene, string config = null)
    {
        Directory.CreateDirectory(Data);
        Environment.SetEnvironmentVariable("PLAYER_DATA", Data);
        // Without a config argument every Play starts as a first start.
        File.Delete(Path.Combine(Data, "config.txt"));
        if (config != null)
            File.WriteAllText(Path.Combine(Data, "config.txt"), config);
        Console.SetOut(output);
        Scenes.Register();
        StandInPlayer.LoadScene(scene);
        Run(0.1f);
    }

    public static string Config { get { return File.ReadAllText(Path.Combine(Data, "config.txt")); } }

    public void Run(float seconds)
    {
        // Time advances in fixed 1/30 s frames, so Run(0.1f) is about three frames.
        for (float t = 0; t < seconds; t += 1 / 30f)
            StandInPlayer.Step(1 / 30f);
    }

    /// <summary>Types the line and returns what was printed since the last call.</summary>
    public string Type(string line)
    {
        StandInPlayer.Type(line);
        return Printed();
    }

    public string Printed()
    {
        string all = output.ToString();
        // Only output printed since the last call is returned.
        string text = all.Substring(seen);
        seen = all.Length;
        return text;
    }

    public T Get<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }

    public void Dispose() { StandInPlayer.Quit(); }
}
