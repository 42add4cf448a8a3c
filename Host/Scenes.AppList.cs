// The scene and prefab table entries of the applist screens (AppListScene, its cards and screenshot pages) and the fish module.
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace Host
{
    public static partial class Scenes
    {
        static void RegisterAppList()
        {
            Add("AppListScene", camera =>
            {
                Root("Video", typeof(VideoPlayer));
                GameObject root = Root("AppListUi", typeof(Canvas), typeof(AppListUi));
                AppListUi ui = root.GetComponent<AppListUi>();
                ui.MainCanvs = root.GetComponent<Canvas>();
                // The list page holds the title and the row of cards; the screenshot page holds the paged view and its dots.
                foreach (Component c in new Component[] { ui.Title_img.transform, ui.rectViewport, ui.AppContent.transform }) c.transform.SetParent(ui.MainPage.transform, false);
                ui.rectScrollContent = (RectTransform)ui.AppContent.transform;
                ui.pageView.transform.SetParent(ui.ImgPage.transform, false);
                ui.pageControl.transform.SetParent(ui.ImgPage.transform, false);
                ui.pageView.gameObject.AddComponent<ScrollRect>().content = (RectTransform)ui.pageView.transform.GetChild(0);
                ui.ImgPage.SetActive(false);
                Btn(root, "btnBack", ui.OnClick);
            });
            EngineHost.Prefabs["Prefabs/AppList/List_0"] = go => Inactive(go, "ImageBt", "VideoBt", "DownBt");
            EngineHost.Prefabs["Prefabs/AppList/Image"] = go => go.transform.GetChild(0);
            Add("FishBowlScene", camera => Root("FishBowl"));
        }

        static void EnterFish()
        {
            FishModule module = new FishModule();
            module.ActionPlay = module.Play;
            module.EnterLevel();
        }
    }
}
