/*
 * Holds one progress record parsed from the statistics response; JsonMap reads each field by its
 * JSON key, taking levelId from scene_id.
 */
using LitJson;

public class ProgressItemInfo : IApiModel
{
    public int userId;
    public int levelId;
    public int finishCount;
    public int totalCount;
    public float finishPercent;

    public void JsonMap(JsonData jsonData)
    {
        userId = JsonDataConverter.GetInt(jsonData, "user_id");
        levelId = JsonDataConverter.GetInt(jsonData, "scene_id");
        finishCount = JsonDataConverter.GetInt(jsonData, "finish_num");
        totalCount = JsonDataConverter.GetInt(jsonData, "total_num");
        finishPercent = JsonDataConverter.GetFloat(jsonData, "finish_percent");
    }
}
