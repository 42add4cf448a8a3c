/// <summary>
/// Maps one level entry and uses its "scene_id" as the inherited LevelId, so lookups by level id
/// match scene ids; scene_status is kept as a string.
/// </summary>
[System.Serializable]
public class LevelListInfo : ListItemInfo
{
	public int categoryId;

	public string name;

	public string image;

	public string scene_status;

	public override void JsonMap(LitJson.JsonData data)
	{
		categoryId = JsonDataConverter.GetInt(data, "category_id");
		LevelId = JsonDataConverter.GetInt(data, "scene_id");
		name = JsonDataConverter.GetString(data, "name");
		image = JsonDataConverter.GetString(data, "image");
		scene_status = JsonDataConverter.GetString(data, "scene_status");
	}
}
