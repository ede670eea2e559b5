// The engine stand-in is one static engine per process: tests run one at a time.
// Before any test, the client is pointed at this machine the way the start command does it:
// GAME_SERVER_HOST for the game server, the HTTP proxy for the portal (HttpClient reads it once).
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Runtime.CompilerServices;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

static class TestSetup
{
    [ModuleInitializer]
    internal static void PointAtThisMachine()
    {
        Environment.SetEnvironmentVariable("GAME_SERVER_HOST", "127.0.0.1");
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:8080");
    }

    /// <summary>A new empty folder for PlayerPrefs and version.xml (the GAME_DATA_DIR setting).</summary>
    internal static string FreshDataDir()
    {
        string dataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dataDir);
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
        return dataDir;
    }
}
