/*
 * Order payload for Alipay: base order fields plus the "aliPay" string.
 */
using LitJson;

public class AliPayOrderInfo : OrderInfo
{
    public string Alipay;
    public override void JsonMap(JsonData data)
    {
        base.JsonMap(data);
        this.Alipay = JsonDataConverter.GetString(data, "aliPay");
    }
}
