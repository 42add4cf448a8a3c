using System;

/// <summary>
/// The recommended apps whose install state the Android side reports, by the number it sends.
/// </summary>
public enum AppRecommendType
{
    None = 0,
}

public class AppRecommendHelper
{
    /// <summary>
    /// Until the Android side reports otherwise, no recommended app counts as installed.
    /// </summary>
    public static void InitAppInstallStatus()
    {
        foreach (AppRecommendType appType in Enum.GetValues(typeof(AppRecommendType)))
        {
            AppListService.getInstance().SetAppInstall(appType, false);
        }
    }
}
