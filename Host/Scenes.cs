// The scene table: what each of the app's scenes holds at its roots (scenes are not written; the engine makes these objects).
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace Host
{
    public static partial class Scenes
    {
        static void Add(string name, Action<GameObject> build)
        {
            SceneManager.Scenes[name] = () =>
            {
                GameObject camera = EngineHost.SceneObject("Main Camera", typeof(Camera), typeof(AudioListener));
                camera.tag = "MainCamera";
                EngineHost.SceneObject("EventSystem", typeof(EventSystem), typeof(StandaloneInputModule));
                build(camera);
            };
            if (!SceneManager.BuildOrder.Contains(name)) SceneManager.BuildOrder.Add(name);
        }

        static GameObject Root(string name, params Type[] components) { return EngineHost.SceneObject(name, components); }

        /// <summary>Children that the prefab or scene holds inactive until the code shows them.</summary>
        static void Inactive(GameObject root, params string[] paths)
        {
            foreach (string path in paths) root.transform.Find(path).gameObject.SetActive(false);
        }

        public static void Register()
        {
            SceneManager.Scenes.Clear();
            SceneManager.BuildOrder.Clear();
            EngineHost.Prefabs.Clear();
            EngineHost.Prefabs["Prefabs/GameManager"] = go => Inactive(go, "PanelMessage", "PanelLoading", "btnGameBack", "ParentalgateUI", "PanelProgress");
            EngineHost.Prefabs["Prefabs/Loading/TransitionMath"] = go => go.AddComponent<TransitionMath>();
            RegisterLogin(); RegisterMap(); RegisterLevel(); RegisterSetting(); RegisterVip(); RegisterExam(); RegisterAppList();

        }
    }
}
