/*
 * Maps a tip reply to a module name and the scene id it belongs to.
 */
using LitJson;

public class TipInfo : IApiModel
{
	public string module;

	public int scene_id;

	public void JsonMap(JsonData data)
	{
		module = JsonDataConverter.GetString(data, "module");
		scene_id = JsonDataConverter.GetInt(data, "scene_id");
	}
}
