/*
 * Maps one level category; LevelId is never set here, so it stays 0 and ListService.GetInfo can
 * match a category only with id 0.
 */
using LitJson;

[System.Serializable]
public class LevelCategoryInfo : ListItemInfo
{
	public int categoryId;

	public string name;

	public string audio;

	public override void JsonMap(JsonData data)
	{
		categoryId = JsonDataConverter.GetInt(data, "category_id");
		name = JsonDataConverter.GetString(data, "name");
		audio = JsonDataConverter.GetString(data, "audio");
	}
}
