/*
 * Fetches the common service's cache times and keeps them in their own file, apart from the main
 * ones. The inherited RequestCacheTime drives the flow and calls the GetCacheTime override below.
 */
using System;
using System.Collections;

/// <summary>
/// The cache times of the common service (AppConst.CommonHost), kept in their own config file.
/// </summary>
public class CommonCacheTimeService : CacheTimeService
{
    private static CommonCacheTimeService _instance;

    /// <summary>
    /// Hides the base getInstance, so CacheTimeService.getInstance() still returns the other
    /// instance.
    /// </summary>
    public static new CommonCacheTimeService getInstance()
    {
        if (_instance == null)
        {
            _instance = new CommonCacheTimeService();
            _instance.ConfigName = "CommonCacheTime";
        }
        return _instance;
    }

    protected override IEnumerator GetCacheTime(Action<bool, CacheTimeInfo> callback)
    {
        string url = AppConst.CommonHost + "v1/server/last-updated-at";
        NetworkService service = new NetworkService();
        yield return service.CallAPI(url, (bool isOk, string text) =>
        {
            JsonDataHelper dataHelper = new JsonDataHelper();
            ApiModelInfo<CacheTimeInfo> model = dataHelper.GetModel<CacheTimeInfo>(isOk, text);
            // Only err_code 0 counts as success; Data can still be null, and RequestCacheTime
            // treats that as a failure too.
            callback(model.Code == 0, model.Data);
        });
    }
}
