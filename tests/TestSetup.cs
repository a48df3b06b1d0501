using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A new launch of the app for each test: empty engine, services and save folder.</summary>
public abstract class GameTest : IDisposable
{
    protected readonly string saveFolder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
    private readonly CultureInfo culture = CultureInfo.CurrentCulture;

    protected GameTest()
    {
        Host.NewProcess(TextWriter.Null);
        Application.persistentDataPath = saveFolder;
        Directory.CreateDirectory(saveFolder);
    }

    /// <summary>Starts the host on this test's save folder; its output is kept in Output.</summary>
    protected Host Launch()
    {
        Output = new StringWriter();
        Host host = new Host(Output);
        host.Start(saveFolder);
        return host;
    }

    protected StringWriter Output { get; private set; }

    protected static bool OnScreen(string line)
    {
        return Host.Screenshot().Contains(line);
    }

    /// <summary>The camera's line of the screen listing: its position and size.</summary>
    protected static string View()
    {
        return Host.Screenshot().Single(line => line.StartsWith("camera "));
    }

    /// <summary>Runs the commands a player's taps would send.</summary>
    protected static void Play(Host host, params string[] commands)
    {
        foreach (string command in commands) host.Execute(command);
    }

    public void Dispose()
    {
        Directory.Delete(saveFolder, true);
        CultureInfo.CurrentCulture = culture;
    }
}
