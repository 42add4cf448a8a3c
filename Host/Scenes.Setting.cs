// The scene and prefab table entries of the setting screens.
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        static void RegisterSetting()
        {
            Add("SettingScene", camera => Root("UIsettingManager", typeof(Canvas), typeof(UIsettingManager)));
            Add("ProgressScene", camera => Root("LearningProgressMain", typeof(Canvas), typeof(LearningProgressMain)));
        }
    }
}
