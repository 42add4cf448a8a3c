// The scene and prefab table entries of the level map, the transitions and the lesson video.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        static void RegisterMap()
        {
            Add("MainScene", camera =>
            {
                LevelListUI map = Root("LevelListUI", typeof(Canvas), typeof(LevelListUI)).GetComponent<LevelListUI>();
                map.rectScrollContent = (RectTransform)map.scrollContent.transform;
            });
            Add("TransitionScene", camera => { });
            Add("VideoScene", camera => Root("VideoBehaviour", typeof(Canvas), typeof(VideoBehaviour)));
            EngineHost.Prefabs["Prefabs/Loading/CanvasBack"] = go => go.AddComponent<TransitionBack>();
            EngineHost.Prefabs["Prefabs/Level/LevelItem"] = go =>
            {
                LevelItem item = go.AddComponent<LevelItem>();
                go.AddComponent<Image>();
                go.AddComponent<Button>().onClick.AddListener(item.ClickItem);
            };
        }
    }
}
