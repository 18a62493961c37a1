/*
 * Runs start.dll as its own dotnet process with a role, a port and a fresh temporary prefs file.
 * It then feeds the process text commands on standard input and collects what it prints. Output
 * arrives on a background thread, so appending and reading both lock the same builder. Dispose
 * kills the process if it is still running and deletes the prefs file.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;

// The other device: the start as a program of its own, driven through its standard input.
public sealed class Peer : IDisposable
{
    readonly Process process;
    readonly StringBuilder output = new StringBuilder();
    /// <summary>
    /// A new GUID file name gives each peer its own saved preferences.
    /// </summary>
    readonly string prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");

    public Peer(string role, int port, params string[] options)
    {
        var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true };
        foreach (string a in new[] { Path.Combine(AppContext.BaseDirectory, "start.dll"), role, "--port", port.ToString(), "--prefs", prefs })
            start.ArgumentList.Add(a);
        foreach (string a in options)
            start.ArgumentList.Add(a);
        process = Process.Start(start);
        process.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
        process.BeginOutputReadLine();
    }

    public string printed
    {
        get { lock (output) return output.ToString(); }
    }

    public void Do(string command)
    {
        process.StandardInput.WriteLine(command);
        process.StandardInput.Flush();
    }

    // Waits until the peer has printed the text, for at most the given seconds.
    public bool Printed(string text, float seconds = 10f)
    {
        // Checks every 20 ms. With the default 10 seconds that is about 500 checks before giving
        // up.
        for (var clock = Stopwatch.StartNew(); !printed.Contains(text); Thread.Sleep(20))
            if (clock.Elapsed.TotalSeconds > seconds) return false;
        return true;
    }

    public void Quit()
    {
        Do("quit");
        // Allows five seconds for the peer to leave by itself. Dispose kills it if it is still
        // running.
        process.WaitForExit(5000);
    }

    public void Dispose()
    {
        if (!process.HasExited) process.Kill();
        process.WaitForExit();
        File.Delete(prefs);
    }
}
