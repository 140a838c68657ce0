/*
 * Starts the game the way the host starts it, one Run per case: it sets the environment the game
 * reads on start, hooks the Unity log, then starts Program and opens a Shell that writes to a
 * private buffer. Do feeds host commands to the shell and returns what they printed, and Dispose
 * unhooks the log, resets the player and deletes the data folder. Test parallelization is turned
 * off for the assembly because every Run shares the process environment and the static game state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Host;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>A fresh run of the game as the host starts it, in a data folder of its own; errors the game logs are kept.</summary>
    public class Run : IDisposable
    {
        public readonly string DataFolder;
        public readonly List<string> Errors = new List<string>();
        public readonly List<string> Logs = new List<string>();
        readonly StringWriter output = new StringWriter();
        readonly Shell shell;

        public Run(bool offline = false, int seed = 1, string dataFolder = null, string versionUrl = null)
        {
            // A new GUID folder per run keeps saves from leaking between runs unless a folder is
            // passed in.
            DataFolder = dataFolder ?? Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            // These variables must be set before Program.Start, which reads them.
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataFolder);
            Environment.SetEnvironmentVariable("GAME_OFFLINE", offline ? "1" : null);
            Environment.SetEnvironmentVariable("GAME_SEED", seed.ToString());
            Environment.SetEnvironmentVariable("GAME_VERSION_URL", versionUrl);
            // The log handler is hooked before starting, so errors raised during startup are
            // caught too.
            Application.logMessageReceived += OnLog;
            Program.Start();
            shell = new Shell(output);
        }

        void OnLog(string message, string stack, LogType type)
        {
            Logs.Add(message);
            if (type == LogType.Error || type == LogType.Exception) Errors.Add(message);
        }

        /// <summary>Runs host commands, one per line; returns what they printed.</summary>
        public string Do(string commands)
        {
            // The buffer is cleared first, so the returned text belongs only to this call.
            output.GetStringBuilder().Clear();
            foreach (string line in commands.Split('\n'))
                if (line.Trim().Length > 0) shell.Execute(line);
            return output.ToString();
        }

        public string Show(string path = "") { return Shell.Show(path); }

        /// <summary>
        /// When set, the data folder survives Dispose, so a later Run can reopen it.
        /// </summary>
        public bool Keep;

        public void Dispose()
        {
            Application.logMessageReceived -= OnLog;
            Player.Reset();
            Environment.SetEnvironmentVariable("GAME_OFFLINE", null);
            if (!Keep && Directory.Exists(DataFolder)) Directory.Delete(DataFolder, true);
        }
    }
}
