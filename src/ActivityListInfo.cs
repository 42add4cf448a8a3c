/*
 * Holds one activity entry from a server list reply. It fills the shared list-item data first,
 * then its own display, rule and link fields, and reads the link target from a nested object.
 */
using LitJson;

[System.Serializable]
public class ActivityListInfo : ListItemInfo
{
	public string image;

	public string showRule;

	public string linkType;

	public string activityId;

	public int enableMina;

	public string linkUrl;

	public string appId;

	public string page;

	public override void JsonMap(LitJson.JsonData data)
	{
		// The base mapping in ListItemInfo is empty, so LevelId keeps its default of 0 for
		// activities.
		base.JsonMap(data);
		image = JsonDataConverter.GetString(data, "image");
		showRule = JsonDataConverter.GetString(data, "show_rule");
		linkType = JsonDataConverter.GetString(data, "link_type");
		activityId = JsonDataConverter.GetString(data, "activity_id");
		enableMina = JsonDataConverter.GetInt(data, "enable_mina");
		// Link target fields are nested under "link_data"; a reply without that object leaves
		// linkUrl, appId and page empty.
		JsonData linkData = data.ContainsKey("link_data") ? data["link_data"] : null;
		linkUrl = JsonDataConverter.GetString(linkData, "link_url");
		appId = JsonDataConverter.GetString(linkData, "app_id");
		page = JsonDataConverter.GetString(linkData, "page");
	}
}
