/*
 * Serializable per-scene progress for one user, with the scene total and the number passed mapped
 * from keys of the same names, each read with 0 as the default.
 */
using LitJson;
using System;
using UnityEngine;

[Serializable]
public class SceneProgressInfo : IApiModel
{
    public int user_id; //用户ID
    public int scene_id; //场景（关卡ID）
    public string name; //场景名称
    public int total_num; //场景总数
    public int finish_num; //通过数量
    public void JsonMap(JsonData jsonData)
    {
        this.user_id = JsonDataConverter.GetInt(jsonData, "user_id", 0);
        this.scene_id = JsonDataConverter.GetInt(jsonData, "scene_id", 0);
        this.name = JsonDataConverter.GetString(jsonData, "name");
        this.total_num = JsonDataConverter.GetInt(jsonData, "total_num", 0);
        this.finish_num = JsonDataConverter.GetInt(jsonData, "finish_num", 0);
    }
}
