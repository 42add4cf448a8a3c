/*
 * Maps an order reply for WeChat app payment. The shared order fields come from the base, then the
 * signed request parameters are read from the nested "wechatPay" object.
 */
using LitJson;

public class WechatPayOrderInfo : OrderInfo
{
	public string AppId;

	public string PartnerId;

	public string PrepayId;

	public string Package;

	public string Noncestr;

	public string Timestamp;

	public string Sign;

	public override void JsonMap(JsonData data)
	{
		base.JsonMap(data);
		// This key is indexed directly, so the reply must contain "wechatPay".
		JsonData data2 = data["wechatPay"];
		AppId = JsonDataConverter.GetString(data2, "appid");
		PartnerId = JsonDataConverter.GetString(data2, "partnerid");
		PrepayId = JsonDataConverter.GetString(data2, "prepayid");
		Package = JsonDataConverter.GetString(data2, "package");
		Noncestr = JsonDataConverter.GetString(data2, "noncestr");
		Timestamp = JsonDataConverter.GetString(data2, "timestamp");
		Sign = JsonDataConverter.GetString(data2, "sign");
	}
}
