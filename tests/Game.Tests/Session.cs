using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Host;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>A fresh start of the program through the Host's runner, on its own data folder.</summary>
    public sealed class Session : IDisposable
    {
        public readonly Runner Runner;
        public string Screen;

        static List<(FieldInfo field, object value)> initial;

        /// <summary>The game's static fields (singletons, message tables and the like) as a new process has them.</summary>
        static void RestoreStatics()
        {
            if (initial == null)
                initial = typeof(AppConst).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
                    .Concat(new[] { typeof(Messenger<int>), typeof(Messenger<CheckoutInfo>) })
                    .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    .Where(f => !f.IsLiteral).Select(f => (f, f.GetValue(null))).ToList();
            foreach (var (field, value) in initial)
            {
                if (!field.IsInitOnly) field.SetValue(null, value);
                else if (value is System.Collections.IDictionary d) d.Clear();
                else if (value is System.Collections.IList l && !l.IsFixedSize) l.Clear();
            }
        }

        /// <summary>data: the data folder of an earlier start to start again on; null: a new one.</summary>
        public Session(string data = null)
        {
            RestoreStatics();
            data = data ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Runner = new Runner(new Settings { DataFolder = data, ApiHost = null });
            Screen = Runner.Start();
        }

        public string Do(string command) { return Screen = Runner.Execute(command); }

        /// <summary>Consent and guest sign-in, to the map; a VIP (the server's word, which this test sets) then signs in again with the saved token.</summary>
        public Session SignIn(bool vip = false)
        {
            Do("wait 2");
            Do("click ProtocolOne.OnClickConfirm");
            Do("click LoginBehaviour.onClickGuest");
            Do("wait 3");
            if (vip)
            {
                Runner.Server.SetVip(Membership.GetInstance().UserId, true);
                Do("scene LoginScene");
                Do("wait 2");
                Do("click LoginBehaviour.onClickMobile");
                Do("wait 3");
            }
            return this;
        }

        /// <summary>How many requests the program sent to URLs holding path.</summary>
        public static int Requests(string path) { return UnityEngine.Networking.UnityWebRequest.Requested.Count(u => u.Contains(path)); }
        public string Scene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; } }
        public string[] Errors { get { return EngineHost.Log.Where(l => l.StartsWith("Exception")).ToArray(); } }
        public void Dispose() { Runner.Dispose(); }
    }
}
