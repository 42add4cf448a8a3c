/// <summary>
/// Maps one exam entry and stores its "test_id" in the inherited LevelId, so ListService.GetInfo
/// finds exams by their test id.
/// </summary>
[System.Serializable]
public class ExamListInfo : ListItemInfo
{
	public string Name;

	public string Thumb;

	public string SceneId;

	public string Test;

	public override void JsonMap(LitJson.JsonData data)
	{
		base.JsonMap(data);
		LevelId = JsonDataConverter.GetInt(data, "test_id");
		Name = JsonDataConverter.GetString(data, "name");
		Thumb = JsonDataConverter.GetString(data, "image");
		SceneId = JsonDataConverter.GetString(data, "scene_id");
		Test = JsonDataConverter.GetString(data, "test");
	}
}
