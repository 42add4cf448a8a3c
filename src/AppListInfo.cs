/*
 * Maps one app entry from a JSON reply into plain fields, including download links for each
 * platform and three lists of image strings.
 */
using System.Collections.Generic;
using LitJson;

public class AppListInfo : IApiModel
{
	public int appId;

	public string name;

	public string image;

	public string intro;

	public string file_url;

	public string video_url;

	public string ios_download_url;

	public string android_download_url;

	public string package_name;

	public int app_state;

	public IList<string> images1;

	public IList<string> images2;

	public IList<string> images3;

	public int status;

	public void JsonMap(JsonData data)
	{
		// The three lists are rebuilt on every call, so mapping the same object twice does not
		// append to the earlier images.
		images1 = new List<string>();
		images2 = new List<string>();
		images3 = new List<string>();
		appId = JsonDataConverter.GetInt(data, "app_id");
		name = JsonDataConverter.GetString(data, "name");
		image = JsonDataConverter.GetString(data, "image");
		intro = JsonDataConverter.GetString(data, "intro");
		status = JsonDataConverter.GetInt(data, "status");
		file_url = JsonDataConverter.GetString(data, "file_url");
		video_url = JsonDataConverter.GetString(data, "video_url");
		ios_download_url = JsonDataConverter.GetString(data, "ios_download_url");
		android_download_url = JsonDataConverter.GetString(data, "android_download_url");
		// app_state is read from the "self" key, not from a key of the same name.
		app_state = JsonDataConverter.GetInt(data, "self");
		package_name = JsonDataConverter.GetString(data, "package_name");
		// The image arrays are indexed directly rather than through JsonDataConverter, so
		// "images1", "images2" and "images3" must each be present as an array; an empty array
		// leaves its list empty.
		for (int i = 0; i < data["images1"].Count; i++)
		{
			images1.Add(data["images1"][i].ToString());
		}
		for (int j = 0; j < data["images2"].Count; j++)
		{
			images2.Add(data["images2"][j].ToString());
		}
		for (int k = 0; k < data["images3"].Count; k++)
		{
			images3.Add(data["images3"][k].ToString());
		}
	}
}
