/*
 * Maps a coupon payment response into amount paid, VIP flag and VIP expiry; JsonMap is virtual so
 * subclasses can extend it.
 */
using LitJson;

public class CouponPayInfo : IApiModel
{
    public float PayAmount;
    public bool Vip;
    public int VipExpire;
    public virtual void JsonMap(JsonData data)
    {
        this.PayAmount = JsonDataConverter.GetFloat(data, "pay_amount", 0f);
        this.VipExpire = JsonDataConverter.GetInt(data, "vip_expire_at",0);
        this.Vip = JsonDataConverter.GetBool(data, "vip", false);
    }
}
