/// <summary>
/// Base for list entries; LevelId is the key that ListService.GetInfo matches on.
/// </summary>
public class ListItemInfo : IApiModel
{
	public int LevelId;

	public virtual void JsonMap(LitJson.JsonData data)
	{
	}
}
