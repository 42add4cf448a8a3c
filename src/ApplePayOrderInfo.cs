/*
 * Apple order payload: base order fields, then "product_id" read from the nested "apple" object,
 * which the payload is expected to carry.
 */
using LitJson;

public class ApplePayOrderInfo : OrderInfo
{
    public string productId;
    public override void JsonMap(JsonData data)
    {
        base.JsonMap(data);
        JsonData appleData = data["apple"];
        this.productId = JsonDataConverter.GetString(appleData, "product_id");
    }
}
