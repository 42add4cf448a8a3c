/*
 * Maps a Xiaomi payment order: base order fields first, then the product name and description from
 * the nested "xiaomiPay" object.
 */
using LitJson;

public class XiaomiPayOrderInfo : OrderInfo
{
	public string productName;

	public string orderDesc;

	public override void JsonMap(JsonData data)
	{
		base.JsonMap(data);
		JsonData data2 = data["xiaomiPay"];
		productName = JsonDataConverter.GetString(data2, "productName");
		orderDesc = JsonDataConverter.GetString(data2, "orderDesc");
	}
}
