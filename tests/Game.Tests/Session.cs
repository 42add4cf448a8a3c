using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>A fresh start of the program through the Host's runner, on its own data folder.</summary>
    public sealed class Session : IDisposable
    {
        public readonly Runner Runner;
        public string Screen;

        public Session()
        {
            string data = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Runner = new Runner(new Settings { DataFolder = data, ApiHost = null });
            Screen = Runner.Start();
        }

        public string Do(string command) { return Screen = Runner.Execute(command); }
        public string Scene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; } }
        public string[] Errors { get { return EngineHost.Log.Where(l => l.StartsWith("Exception")).ToArray(); } }
        public void Dispose() { Runner.Dispose(); }
    }
}
