/*
 * Fetches the module resource package list with a GET. The parsed ModuleResInfo list goes to the
 * callback, flagged successful only when Code is 0.
 */
using System.Collections;
using System.Collections.Generic;
using System;

public class SingleModuleDal {
    public IEnumerator GetResList(Action<bool, string, IList<ModuleResInfo>> callback){
        string url = AppConst.ApiHost + "v1/module/package";
        NetworkService service = new NetworkService();
        yield return service.CallAPI(url, (bool isOk, string text) => {
            JsonDataHelper dataHelper = new JsonDataHelper();
            ApiModelListInfo<ModuleResInfo> followModelInfo = dataHelper.GetModelList<ModuleResInfo>(isOk, text);
            callback(followModelInfo.Code == 0, followModelInfo.ErrMsg, followModelInfo.Data);
        });
    }
}
