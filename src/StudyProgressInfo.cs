/*
 * Serializable per-level progress: games and tests passed and stars earned, where Exam comes from
 * the key "test".
 */
using LitJson;
using System;
using UnityEngine;

[Serializable]
public class StudyProgressInfo : IApiModel
{
    public int UserId; //用户ID
    public int LevelId; //关卡ID
    public int Game; //已通过游戏数量
    public int Exam; //已通过测试数量
    public int Star; //已获得星星数

    public void JsonMap(JsonData jsonData)
    {
        this.UserId = JsonDataConverter.GetInt(jsonData, "user_id",0);
        // LevelId is read from the scene key "scene_id", as in LevelInfo.
        this.LevelId = JsonDataConverter.GetInt(jsonData, "scene_id", 0);
        this.Game = JsonDataConverter.GetInt(jsonData, "game",0);
        this.Exam = JsonDataConverter.GetInt(jsonData, "test",0);
        this.Star = JsonDataConverter.GetInt(jsonData, "star",0);
    }
}
