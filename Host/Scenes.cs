// The scene table: what each of the app's scenes holds at its roots (scenes are not written; the engine makes these objects).
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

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

        /// <summary>A button on go wired (as in the inspector) to call.</summary>
        static Button Press(GameObject go, UnityAction call)
        {
            Button b = go.GetComponent<Button>() ?? go.AddComponent<Button>();
            b.onClick.AddListener(call);
            return b;
        }

        /// <summary>A Button on the child at path (made when missing) calling the action, as the inspector wires it.</summary>
        static GameObject Btn(GameObject parent, string path, UnityAction action)
        {
            GameObject go = parent.transform.Find(path).gameObject;
            Press(go, action);
            return go;
        }

        public static void Register()
        {
            SceneManager.Scenes.Clear();
            SceneManager.BuildOrder.Clear();
            EngineHost.Prefabs.Clear();
            EngineHost.Prefabs["Prefabs/GameManager"] = go =>
            {
                Inactive(go, "PanelMessage", "PanelLoading", "btnGameBack", "ParentalgateUI", "PanelProgress");
                MessageBoxBehaviour box = go.transform.Find("PanelMessage").GetComponent<MessageBoxBehaviour>();
                Press(box.btnCancel, box.OnClickCancel);
                Press(box.btnCancel2, box.OnClickCancel);
                Press(box.btnConfirm, box.OnClickConfirm);
                ParentalgateUI gate = go.transform.Find("ParentalgateUI").GetComponent<ParentalgateUI>();
                Press(go.transform.Find("ParentalgateUI/btnClose").gameObject, gate.OnBtnClose);
                // The game-wide back button (shown over the lesson video and the level's scenes).
                GameObject back = go.transform.Find("btnGameBack").gameObject;
                Press(back, back.GetComponent<GameBackBehaviour>().ClickBtnBack);
            };
            EngineHost.Prefabs["Prefabs/Loading/TransitionMath"] = go => go.AddComponent<TransitionMath>();
            RegisterLogin(); RegisterMap(); RegisterLevel(); RegisterSetting(); RegisterVip(); RegisterExam(); RegisterAppList();
        }
    }
}
