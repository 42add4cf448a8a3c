/*
 * Order payload type that adds nothing to the base OrderInfo mapping.
 */
using LitJson;

public class HuaweoOrderInfo : OrderInfo
{
    public override void JsonMap(JsonData data)
    {
        base.JsonMap(data);
    }
}
