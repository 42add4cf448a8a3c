/*
 * Maps a scan-to-pay order and takes the code image URL from the nested "wechatPay" object.
 */
using LitJson;

public class WechatScanOrderInfo : OrderInfo
{
	public string ImageUrl;

	public override void JsonMap(JsonData data)
	{
		base.JsonMap(data);
		JsonData data2 = data["wechatPay"];
		ImageUrl = JsonDataConverter.GetString(data2, "image_url");
	}
}
