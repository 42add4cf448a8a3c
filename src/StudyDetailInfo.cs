/*
 * Maps one study detail reply; level_id is read from the "scene_id" key, and result is kept as the
 * raw integer.
 */
using LitJson;

public class StudyDetailInfo : IApiModel
{
	public string content;

	public int result;

	public int level_id;

	public int content_id;

	public void JsonMap(JsonData data)
	{
		content = JsonDataConverter.GetString(data, "content");
		result = JsonDataConverter.GetInt(data, "result");
		level_id = JsonDataConverter.GetInt(data, "scene_id");
		content_id = JsonDataConverter.GetInt(data, "content_id");
	}
}
