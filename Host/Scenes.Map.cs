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
                // The fish module's entry on the main screen comes from code outside this repository; the button stands for it.
                Btn(Root("FishModule"), "btnFish", EnterFish);
            });
            Add("TransitionScene", camera => { });
            Add("VideoScene", camera =>
            {
                VideoBehaviour video = Root("VideoBehaviour", typeof(Canvas), typeof(VideoBehaviour)).GetComponent<VideoBehaviour>();
                video.btnPlay.AddComponent<Image>();
                video.btnPlay.AddComponent<Button>().onClick.AddListener(video.ClickPlay);
                video.btnSkin.AddComponent<Button>().onClick.AddListener(video.ClickSkin);
            });
            EngineHost.Prefabs["Prefabs/Loading/CanvasBack"] = go => go.AddComponent<Button>().onClick.AddListener(go.AddComponent<TransitionBack>().ClickBack);
            EngineHost.Prefabs["Prefabs/Level/LevelItem"] = go =>
            {
                LevelItem item = go.AddComponent<LevelItem>();
                go.AddComponent<Image>();
                go.AddComponent<Button>().onClick.AddListener(item.ClickItem);
                // The progress bar holds its fill and text, the bottom frame its badge; stars, the studying mark, progress and spinner wait for the code.
                item.imgProgress.transform.SetParent(item.levelProgress.transform, false);
                item.textProgress.transform.SetParent(item.levelProgress.transform, false);
                item.imgStatus.transform.SetParent(item.bottomFrame.transform, false);
                Inactive(go, "Star1", "Star2", "Star3", "curStudying", "levelProgress", "levelLoading", "textLoading");
            };
        }
    }
}
