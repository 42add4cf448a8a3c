/*
 * Maps upload credentials: one dictionary per element of the "policy" array, holding that
 * element's policy and authorization strings, plus a buffer path.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;

public class UploadAudioTokenInfo : IApiModel
{
    /// <summary>
    /// 凭证
    /// </summary>
    public List<Dictionary<string, string>> tokens = new List<Dictionary<string, string>>();

    /// <summary>
    /// 上传路径
    /// </summary>
    public string buffer;

    public void JsonMap(JsonData data)
    {
        JsonData tokenDataInfo = data["policy"];
        if (tokenDataInfo != null)
        {
            for (var i = 0; i < tokenDataInfo.Count; i++)
            {
                // Each entry calls ToString on both fields, so every element has to carry both
                // keys; entries are appended to tokens, not replaced.
                Dictionary<string, string> item = new Dictionary<string, string> { { "policy", tokenDataInfo[i]["policy"].ToString() }, { "authorization", tokenDataInfo[i]["authorization"].ToString() } };
                tokens.Add(item);
            }
        }
        this.buffer = JsonDataConverter.GetString(data,"buffer");
    }
}
