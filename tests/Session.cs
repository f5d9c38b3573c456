using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the program: the host's scene with its saves in a folder of the test's own, the
/// console (logs and exceptions) kept for the test to read.
/// </summary>
public class Session
{
    public readonly Host Host;
    public readonly string SaveDir;
    readonly StringWriter console = new StringWriter();

    public Session(string saveDir = null)
    {
        SaveDir = saveDir ?? Directory.CreateTempSubdirectory("game-test").FullName;
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", SaveDir);
        Console.SetOut(console);
        Host = new Host();
    }

    /// <summary>Runs the commands one by one; returns what they print.</summary>
    public string Run(params string[] commands)
    {
        string output = "";
        foreach (string command in commands) output += Host.Run(command) + "\n";
        return output;
    }

    /// <summary>Quits this run and starts the program again on the same saves.</summary>
    public Session Restart()
    {
        Run("quit");
        return new Session(SaveDir);
    }

    public string Output => console.ToString();

    public T Get<T>(string path) => Host.Find(path).GetComponent<T>();

    public string Text(string path) => Get<UnityEngine.UI.Text>(path).text;

    public bool Active(string path) => Host.Find(path).activeSelf;
}
