/// <summary>
/// Holds the message names as static strings, and every value starts with "Main_". The load
/// messages come in Complete/Fail pairs for assemblies, asset bundles and scene bundles, while
/// DragonBones data has only a Complete message.
/// </summary>
public class MsgConst {
    public static string SetPortrait = "Main_SetPortrait";

    public static string LoadAssemblyComplete = "Main_LoadAssemblyComplete";

    public static string LoadAssemblyFail = "Main_LoadAssemblyFail";

    public static string LoadAssetBundleComplete = "Main_LoadAssetBundleComplete";

    public static string LoadAssetBundleFail = "Main_LoadAssetBundleFail";

    public static string LoadSceneBundleComplete = "Main_LoadSceneBundleComplete";

    public static string LoadSceneBundleFail = "Main_LoadSceneBundleFail";

    public static string LoadDragonBonesDataComplete = "Main_LoadDragonBonesDataComplete";

    /// <summary>
    /// The value is "Main_LoadAllResourceComplete", so a listener that matches on the text must use
    /// that string, not one built from this field's name.
    /// </summary>
    public static string LoadSceneComplete = "Main_LoadAllResourceComplete";

    public static string FinishShowTransition = "Main_FinishShowTransition";

    public static string StopLevelQueue = "Main_StopLevelQueue";

    public static string ReloadDownload = "Main_ReloadDownload";

    public static string LearningTimeChanged = "Main_LearningTimeChanged";

    public static string UseCoupon = "Main_UseCoupon";

    public static string ApplePaySuccess = "Main_ApplePaySuccess";

    public static string PauseVideo = "Main_PauseVideo";

    public static string ResetVideo = "Main_ResetVideo";

    public static string UpdateGold = "Main_UpdateGold";
    public static string UpdateVip = "Main_UpdateVip";
}
