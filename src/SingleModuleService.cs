/*
 * Refreshes the cached module resource list only when it is missing, empty or stale. On success,
 * the fetched list replaces the local data and the local cache time is set equal to the server
 * time, which makes the next call skip the request.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 单元应用相关服务类
/// </summary>
public class SingleModuleService
{
    public void RequestResList()
    {
        IList<ModuleResInfo> resList = SingleResService.getInstance().GetList();
        CacheTimeInfo cacheTimeInfo = CacheTimeService.getInstance().CacheTime;
        // For example, a local time of 0 requests the list, local 5 against server 7 requests it,
        // and equal times skip it while the list is non-empty.
        if (resList == null || resList.Count == 0 || cacheTimeInfo.LocalSingleModuleTime == 0 || cacheTimeInfo.LocalSingleModuleTime < cacheTimeInfo.SingleModuleTime)
        { 
            SingleModuleDal dal = new SingleModuleDal();
            GameManager.Instance.StartCoroutine(dal.GetResList(delegate (bool isOk, string msg, IList<ModuleResInfo> list)
            {
                if (isOk)
                {
                    resList = list;
                    CacheTimeInfo currCacheTime= CacheTimeService.getInstance().CacheTime;
                    currCacheTime.LocalSingleModuleTime = currCacheTime.SingleModuleTime;
                    CacheTimeService.getInstance().SaveConfig();
                    SingleResService.getInstance().UpdateList(resList);//更新本地数据 
                }
           
            }));
        }
        
    }

}
