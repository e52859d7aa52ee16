/*
 * Starts the DeviceStandIn executable under mono with a serial path, options and one --dev
 * argument per device, waits until its output reports ready, and keeps every output line so tests
 * can check what the devices received. Dispose kills the process and deletes the serial path.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace iConfig.Tests
{
    /// <summary>
    /// Runs the device stand-in of stubs/ for one test: its serial link, TCP and UDP, until disposed.
    /// </summary>
    public sealed class StandIn : IDisposable
    {
        public readonly string Port;
        public readonly List<string> Log = new List<string>();
        private readonly Process proc;

        public StandIn(string port, params string[] devs) : this(port, "", devs)
        {
        }

        public StandIn(string port, string options, params string[] devs)
        {
            Port = port;
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the test binaries to the first directory holding stubs; if no ancestor
            // has one, GetDirectoryName eventually returns null and Path.Combine throws.
            while (!Directory.Exists(Path.Combine(dir, "stubs")))
            {
                dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            }
            string args = Path.Combine(dir, "stubs/DeviceStandIn/bin/Release/net48/DeviceStandIn.exe") + " --serial " + port + " " + options;
            foreach (string d in devs)
            {
                args += " --dev " + d;
            }
            ProcessStartInfo psi = new ProcessStartInfo("mono", args) { UseShellExecute = false, RedirectStandardOutput = true };
            // LD_PRELOAD is removed from the child's environment, so a library preloaded into the
            // test host isn't loaded into the child process.
            psi.EnvironmentVariables.Remove("LD_PRELOAD");
            proc = Process.Start(psi);
            ManualResetEvent ready = new ManualResetEvent(false);
            // Output lines arrive on another thread, so Log is locked here and in Text; a line
            // ending in " ready" releases the constructor.
            proc.OutputDataReceived += (s, e) =>
            {
                if (e.Data == null) return;
                lock (Log) Log.Add(e.Data);
                if (e.Data.EndsWith(" ready")) ready.Set();
            };
            proc.BeginOutputReadLine();
            if (!ready.WaitOne(30000)) throw new TimeoutException("stand-in did not start");
        }

        public string Text
        {
            get { lock (Log) return string.Join("\n", Log); }
        }

        public void Dispose()
        {
            // Kill throws InvalidOperationException when the process has already exited; that case
            // is ignored.
            try { proc.Kill(); proc.WaitForExit(5000); } catch (InvalidOperationException) { }
            try { File.Delete(Port); } catch (IOException) { }
        }
    }
}
