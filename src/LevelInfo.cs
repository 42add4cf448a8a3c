/*
 * Level list entry mapped from "scene_id" and "name"; JsonMap does not read CategoryId, so it
 * keeps its default.
 */
using LitJson;
using System;
using UnityEngine;
//关卡列表
[Serializable]
public class LevelInfo : IApiModel
{

    public int LevelId;
    public int CategoryId;
    public string LevelName;
    public void JsonMap(JsonData data)
    {
        this.LevelId = JsonDataConverter.GetInt(data,"scene_id",0);
        this.LevelName = JsonDataConverter.GetString(data, "name");
    }
}
