/*
 * Holds one avatar image URL, read from the JSON field "image".
 */
using LitJson;

public class AvatarInfo : IApiModel
{
	public string AvatarUrl;

	public void JsonMap(JsonData jsonData)
	{
		AvatarUrl = JsonDataConverter.GetString(jsonData, "image");
	}
}
