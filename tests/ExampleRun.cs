// Drives the example (the start) as a separate process, the way README says, and returns what it
// prints.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

static class ExampleRun
{
    static readonly string Dll = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../example/bin",
        new DirectoryInfo(AppContext.BaseDirectory).Parent.Name, "net10.0/Example.dll"));

    public static string NewDataFolder()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    // A player the server already knows, past the tutorial, with a name: the in-process server
    // keeps its store in the data folder.
    public static void SeedPlayer(string dataDir, string deviceId, string name)
    {
        File.WriteAllText(Path.Combine(dataDir, "server-store.json"), "{\"players\":{\"" + deviceId + "\":{\"playerId\":\"" + deviceId
            + "\",\"userName\":\"" + name + "\",\"canShowTutorial\":false,\"isFirstlaunch\":false}}}");
    }

    // The text of the last shown object whose path ends with name, as a number ("1,370", "-10").
    public static int Shown(string output, string name) =>
        int.Parse(Regex.Matches(output, Regex.Escape(name) + ": (-?[\\d,]+)").Last().Groups[1].Value.Replace(",", ""));

    // Runs the commands with the given settings (e.g. "--data", dir, "--device", id); a setting
    // NAME=value goes to the environment (e.g. "LC_ALL=de_DE.UTF-8").
    public static string Run(string commands, params string[] settings)
    {
        var info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
        info.ArgumentList.Add(Dll);
        foreach (string s in settings)
        {
            if (Regex.IsMatch(s, "^[A-Z_]+="))
            {
                info.Environment[s.Substring(0, s.IndexOf('='))] = s.Substring(s.IndexOf('=') + 1);
            }
            else
            {
                info.ArgumentList.Add(s);
            }
        }
        using var process = Process.Start(info);
        process.ErrorDataReceived += (o, e) => { };
        process.BeginErrorReadLine();
        var output = process.StandardOutput.ReadToEndAsync();
        process.StandardInput.Write(commands);
        process.StandardInput.Close();
        if (!process.WaitForExit(180000))
        {
            process.Kill(true);
        }
        return output.Result;
    }
}
