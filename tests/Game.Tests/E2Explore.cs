using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
    public class E2Explore
    {
        readonly ITestOutputHelper o;
        public E2Explore(ITestOutputHelper o) { this.o = o; }
        static object F(object x, string n) { return x.GetType().GetField(n, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(x); }

        [Fact]
        public void Scene1()
        {
            using var s = new Session();
            s.Do("wait 2"); s.Do("click ProtocolOne.OnClickConfirm"); s.Do("click LoginBehaviour.onClickGuest"); s.Do("wait 3");
            s.Do("tap levelItem1");
            for (int i = 0; i < 80 && s.Scene != "scene_1"; i++) s.Do("wait 1");
            o.WriteLine("at " + s.Scene + " t=" + Time.time);
            var sc = UnityEngine.Object.FindObjectOfType<ObraLio.Scene1>();
            for (int round = 0; round < 6; round++)
            {
                for (int i = 0; i < 30 && !(bool)F(sc, "canTouch"); i++) s.Do("wait 1");
                o.WriteLine($"round {sc.Scene_num} canTouch={F(sc, "canTouch")} total={F(sc, "total")} t={Time.time}");
                o.WriteLine(s.Do("drag Player 3 -2.68").Split('\n').FirstOrDefault(l => l.StartsWith("taps")) ?? "-");
                o.WriteLine("player x " + GameObject.Find("PlayerRoot").transform.position);
                int total = (int)F(sc, "total");
                for (int k = 0; k < total; k++)
                {
                    string n = "ya" + k;
                    o.WriteLine(n + ": " + s.Do("contact Player " + n).Split('\n').FirstOrDefault(l => l.StartsWith("no ") || l.StartsWith("  Exc")));
                    s.Do("contact " + n + " inPos");
                }
                s.Do("wait 4");
                o.WriteLine($"after: scene_num={sc.Scene_num} finish={sc.finish_time} scene={s.Scene}");
                if (s.Scene != "scene_1") break;
            }
            for (int i = 0; i < 60 && s.Scene == "scene_1"; i++) { s.Do("wait 1"); o.WriteLine(Time.time + " " + string.Join("|", s.Screen.Split('\n').Where(l => l.StartsWith("taps") || l.StartsWith("  Exc")))); }
            for (int i = 0; i < 60 && s.Scene != "scene_2"; i++) { s.Do("wait 1"); o.WriteLine(Time.time + " " + s.Scene + string.Join("|", s.Screen.Split('\n').Where(l => l.StartsWith("taps") || l.StartsWith("  Exc")))); }
            o.WriteLine("end " + s.Scene);
            foreach (var l in EngineHost.Log.Where(l => l.StartsWith("Exc") || l.StartsWith("Err"))) o.WriteLine(l);
        }
    }
}
