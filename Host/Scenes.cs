// The scene table: what each of the app's scenes holds at its roots (scenes are not written; the engine makes these objects).
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace Host
{
    public static class Scenes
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

        public static void Register()
        {
            SceneManager.Scenes.Clear();
            SceneManager.BuildOrder.Clear();
            Add("LoginScene", camera => Root("LoginBehaviour", typeof(Canvas), typeof(LoginBehaviour), typeof(Share)));
            Add("MainScene", camera => Root("LevelListUI", typeof(Canvas), typeof(LevelListUI)));
            Add("SettingScene", camera => Root("UIsettingManager", typeof(Canvas), typeof(UIsettingManager)));
            Add("ProgressScene", camera => Root("LearningProgressMain", typeof(Canvas), typeof(LearningProgressMain)));
            Add("VipScene", camera => Root("VipOpenControl", typeof(Canvas), typeof(VipOpenControl)));
            Add("GiftScene", camera => Root("GiftCtl", typeof(Canvas), typeof(GiftCtl)));
            Add("ActivityListScene", camera => Root("VipActivityList", typeof(Canvas), typeof(VipActivityList)));
            Add("ExamListScene", camera => Root("ExamListUI", typeof(Canvas), typeof(ExamListUI)));
            Add("AppListScene", camera => Root("AppListUi", typeof(Canvas), typeof(AppListUi)));
            Add("FishBowlScene", camera => Root("FishBowl"));
            Add("scene_1", camera => camera.AddComponent<ObraLio.Scene1>());
            Add("scene_2", camera => camera.AddComponent<Scene2>());
            Add("scene_3", camera => camera.AddComponent<Scene3>());
            Add("scene_4", camera => camera.AddComponent<Scene4>());
        }
    }
}
