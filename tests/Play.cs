/*
 * Starts one game launch through Host with its own data, server and device settings passed as
 * environment variables, and records every printed line in Log. These variables are process-wide,
 * so parallel tests are turned off. Do runs commands in order and returns this for chaining;
 * Dispose stops the host.
 */
using System;
using System.IO;
using System.Text;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One launch of the game through the host, in folders of its own: the log it printed, its screen.
public sealed class Play : IDisposable
{
    public readonly Host Host;
    public readonly StringBuilder Log = new StringBuilder();
    public readonly string Dir;

    public Play(string dir = null, string device = "device-a", string serverDir = null)
    {
        // A null folder gives a new, uniquely named temp folder.
        Dir = dir ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(Dir, "data"));
        Environment.SetEnvironmentVariable("GAME_SERVER_DIR", serverDir ?? Path.Combine(Dir, "server"));
        Environment.SetEnvironmentVariable("GAME_DEVICE_ID", device);
        Environment.SetEnvironmentVariable("GAME_AD_LOAD_SECONDS", null);
        Host = new Host(line => Log.AppendLine(line));
        Host.Start();
    }

    public Play Do(params string[] commands)
    {
        foreach (string c in commands) Host.Command(c);
        return this;
    }

    public string Screen => Host.Show();

    public void Dispose() => Host.Stop();
}
