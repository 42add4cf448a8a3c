using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// HTTP calls as coroutines. The callback gets (isOk, text): text is the reply body, which on a
/// network or HTTP error comes with isOk false and may be empty; the error itself is logged.
/// </summary>
public class NetworkService
{
    public IEnumerator CallAPI(string url, Action<bool, string> callback)
    {
        yield return Send(UnityWebRequest.Get(url), callback);
    }

    public IEnumerator PostAPI(string url, WWWForm form, Action<bool, string> callback)
    {
        yield return Send(UnityWebRequest.Post(url, form), callback);
    }

    /// <summary>
    /// For third-party addresses whose replies are not in the API's err_code format.
    /// </summary>
    public IEnumerator CallThird(string url, Action<bool, string> callback)
    {
        yield return Send(UnityWebRequest.Get(url), callback);
    }

    private IEnumerator Send(UnityWebRequest request, Action<bool, string> callback)
    {
        using (request)
        {
            yield return request.SendWebRequest();
            bool isOk = !request.isNetworkError && !request.isHttpError;
            string text = request.downloadHandler != null ? request.downloadHandler.text : null;
            if (!isOk)
            {
                Debug.LogWarning("Request failed: " + request.url + " " + request.error);
            }
            if (callback != null)
            {
                callback(isOk, text);
            }
        }
    }
}
