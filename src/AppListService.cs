using System.Collections.Generic;

/// <summary>
/// The family apps (v1/app-family/list) and which of the recommended apps the device has
/// installed, as the Android side reports it (GameManager.BackIsInstallation).
/// </summary>
public class AppListService
{
    private static AppListService _instance;

    private IList<AppListInfo> list;

    private readonly Dictionary<AppRecommendType, bool> installed = new Dictionary<AppRecommendType, bool>();

    public static AppListService getInstance()
    {
        if (_instance == null)
        {
            _instance = new AppListService();
        }
        return _instance;
    }

    /// <summary>
    /// A failed request keeps the list there was.
    /// </summary>
    public void RequestList()
    {
        AppListDal dal = new AppListDal();
        GameManager.Instance.StartCoroutine(dal.GetList(delegate (bool isOk, string msg, IList<AppListInfo> appList)
        {
            if (isOk && appList != null)
            {
                list = appList;
            }
        }));
    }

    public void SetAppInstall(AppRecommendType appType, bool isInstall)
    {
        installed[appType] = isInstall;
    }
}
