/*
 * Sends fire-and-forget click statistics as GET requests. Responses are only logged and nothing is
 * reported back to the caller.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StatsDal {
    public IEnumerator ModuleClick(string mainModule, string subModule, int levelId){
        int userId = Membership.GetInstance().UserId;
        // With no logged-in user (UserId 0 or below) the coroutine ends immediately and no request
        // is made.
        if (userId <= 0) {
            yield break;
        }
        // The module names are concatenated into the query without escaping; levelId goes in as
        // sn.
        string url = AppConst.ApiHost + "v1/stats/module-click?main_module=" + mainModule + "&sn=" + levelId + "&sub_module=" + subModule + "&user_id=" + userId ;
        NetworkService service = new NetworkService();
        yield return service.CallAPI(url, (bool isOk, string text) => {
            Debug.Log("ModuleClick text=" + text);
        });
    }
    public IEnumerator AppListClick(int app_id){
        // Unlike ModuleClick this does not check for a logged-in user; it sends source and app_id
        // regardless.
        string url = AppConst.ApiHost + "v1/stats/app-click?source=shuxue&app_id="+app_id;
        NetworkService service = new NetworkService();
        yield return service.CallAPI(url, (bool isOk, string text) => {
            Debug.Log("text = "+text);
        });
    }
}
