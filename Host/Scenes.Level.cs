// The scene and prefab table entries of the level screens.
using System;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>A child made under parent (by path) with the components named.</summary>
        static GameObject Child(GameObject parent, string path, params Type[] components)
        {
            // Looks the child up instead of creating it, so the path must already exist under
            // parent. The components are added to that existing object.
            GameObject go = parent.transform.Find(path).gameObject;
            foreach (Type t in components) go.AddComponent(t);
            return go;
        }

        /// <summary>The four sounds every game scene looks up by name.</summary>
        static void GameAudio()
        {
            // Each of the four names becomes its own root object holding one AudioSource.
            foreach (string name in new[] { "Tx", "GameAudio", "BGM", "Light_ad" }) Root(name, typeof(AudioSource));
        }

        /// <summary>
        /// "Left" and "Right": child 0 is the tap target (renamed "0"/"1" by the scene), then six
        /// slots; each side's paths "LeftNew Path 1".."6" / "RightNew Path 1".."6".
        /// </summary>
        static void Sides(Type sideCollider, Type choiceCollider, string slot, params Type[] slotComponents)
        {
            foreach (string side in new[] { "Left", "Right" })
            {
                GameObject s = Root(side);
                s.transform.position = new Vector3(side == "Left" ? -9 : 9, -5, 0);
                if (sideCollider != null) s.AddComponent(sideCollider);
                // A null collider type becomes an empty type list, leaving Choice without added
                // components.
                Child(s, "Choice", choiceCollider == null ? new Type[0] : new[] { choiceCollider });
                // Slots are named prefix plus 0 to 5, for example "Lb0" to "Lb5" in scene_2, while
                // the paths count from 1 to 6.
                for (int i = 0; i < 6; i++) Child(s, slot + i, slotComponents);
                // Each path is a root object whose pathName equals its own name, such as "RightNew
                // Path 3".
                for (int i = 1; i <= 6; i++) Root(side + "New Path " + i, typeof(iTweenPath)).GetComponent<iTweenPath>().pathName = side + "New Path " + i;
            }
        }

        /// <summary>
        /// Gives the object a UI Button whose click runs the handler; the level prefabs' controls
        /// are wired this way.
        /// </summary>
        static void Wire(GameObject go, UnityEngine.Events.UnityAction click) { go.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(click); }

        static void RegisterLevel()
        {
            Type armature = typeof(DragonBones.UnityArmatureComponent);
            Add("scene_1", camera =>
            {
                // scene_1 is shared with the exam quiz: when QuizScene builds the quiz, none of
                // the level objects below are made.
                if (QuizScene(camera)) return;
                GameAudio();
                Child(Root("PlayerRoot"), "Player", typeof(ParticleSystem), typeof(BoxCollider2D), typeof(ParticleControl));
                Root("left_wall", typeof(CapsuleCollider2D));
                Root("right_wall", typeof(CapsuleCollider2D));
                foreach (string name in new[] { "Light", "Tip", "Tip2" }) Root(name, armature);
                foreach (string pool in new[] { "Finish", "Finish2" })
                {
                    GameObject p = Root(pool);
                    for (int i = 0; i < 6; i++)
                    {
                        // Each of the two pools gets bird0 to bird5, twelve birds in all, each
                        // with an armature, a body, two 2D colliders and DarkControl.
                        GameObject bird = Child(p, "bird" + i, armature, typeof(Rigidbody2D), typeof(CapsuleCollider2D), typeof(BoxCollider2D), typeof(DarkControl));
                        bird.transform.position = new Vector3(20, 20, 20);
                        bird.GetComponent<BoxCollider2D>().enabled = false; // the spray turns it on (ParticleControl)
                    }
                }
                Child(Root("out_Line"), "marker/warning", armature);
                for (int i = 0; i < 6; i++) Root("Ad" + i, typeof(AudioSource));
                // As a trigger, inPos reports overlaps without blocking movement.
                Root("inPos", typeof(BoxCollider2D)).GetComponent<BoxCollider2D>().isTrigger = true;
                // The scene controller is added to the camera only after every object above
                // exists, including the sounds that GameAudio says game scenes look up by name.
                camera.AddComponent<ObraLio.Scene1>();
            });
            Add("scene_2", camera =>
            {
                GameAudio();
                Sides(typeof(PolygonCollider2D), null, "Lb");
                Root("Tip2", armature);
                for (int i = 0; i < 5; i++) Root("Basket" + i);
                camera.AddComponent<Scene2>();
            });
            Add("scene_3", camera =>
            {
                GameAudio();
                Sides(null, typeof(CircleCollider2D), "LS", armature, typeof(MouseControl));
                Root("Tip", armature);
                Root("Bg");
                Root("eat_tx", armature);
                camera.AddComponent<Scene3>();
            });
            Add("scene_4", camera =>
            {
                GameAudio();
                Sides(null, typeof(CircleCollider2D), "Anchor");
                foreach (string name in new[] { "Tip", "PT", "PT_bottom", "paodan" }) Root(name, armature);
                camera.AddComponent<Scene4>();
            });

            EngineHost.Prefabs["Prefabs/HappyTown/GoldCollecter"] = go =>
            {
                // Child 8 holds the Canvas; type[6] is the counter (child 0) and the coins' path (child 1).
                string[] names = { "type0", "type1", "type2", "type3", "type4", "pool", "type6", "guide", "Canvas" };
                var types = new GameObject[7];
                // All nine names are looked up, so the prefab must hold each one. The first seven
                // go into types, which puts "pool" at index 5 and "type6" at 6, while guide and
                // Canvas get their components below.
                for (int i = 0; i < names.Length; i++)
                {
                    GameObject c = go.transform.Find(names[i]).gameObject;
                    if (i < 7) types[i] = c;
                }
                go.transform.Find("Canvas").gameObject.AddComponent<Canvas>();
                go.transform.Find("guide").gameObject.AddComponent(armature);
                go.transform.Find("pool").gameObject.AddComponent<ObliqueThrowPool>();
                // The counter and the coins' path live under type6, reached through types[6].
                Child(types[6], "gold", armature);
                Child(types[6], "path", typeof(iTweenPath)).GetComponent<iTweenPath>().pathName = "other series";
                GoldCollectAnimation collector = go.AddComponent<GoldCollectAnimation>();
                collector.type = types;
                // Twelve clip slots, all null.
                collector.clips = new AudioClip[12];
                collector.coin.gameObject.AddComponent<BoxCollider>();
                // The coin gets a 3D collider and a TriggerButtonComponent whose click event calls
                // the collector's OnClick.
                collector.coin.gameObject.AddComponent<TriggerButtonComponent>().ClickEvent.AddListener(collector.OnClick);
            };
            EngineHost.Prefabs["Prefabs/HappyTown/coin"] = go => go.AddComponent<PhysicsObliqueThrow>();
            EngineHost.Prefabs["Prefabs/Level/LevelOver"] = go => go.AddComponent<LevelOverBehaviour>();
            EngineHost.Prefabs["Prefabs/Level/LevelTips"] = go => go.AddComponent<LevelTips>();
            EngineHost.Prefabs["Prefabs/Level/LevelTool"] = go =>
            {
                go.AddComponent<Canvas>();
                LevelTool tool = go.AddComponent<LevelTool>();
                // The previous and next buttons come from LevelTool's own fields, while pause and
                // the back panel's buttons are found by name.
                Wire(tool.btnPre, tool.ClickPre); Wire(tool.btnNext, tool.ClickNext);
                Wire(Child(go, "btnPause"), tool.ClickPause);
                Wire(Child(tool.backPanel, "btnContinue"), tool.ClickContinue); Wire(Child(tool.backPanel, "btnReturn"), tool.ClickReturn);
                Inactive(go, "backPanel");
            };
            EngineHost.Prefabs["Prefabs/Level/PanelBack"] = go =>
            {
                GameBackPanel panel = go.AddComponent<GameBackPanel>();
                // The three panel buttons are found by name, and each is wired to its own handler.
                Wire(Child(go, "btnReturn"), panel.ClickReturn); Wire(Child(go, "btnReset"), panel.ClickReset); Wire(Child(go, "btnContinue"), panel.ClickContinue);
            };
        }
    }
}
