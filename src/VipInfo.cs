/*
 * Maps VIP status: a flag plus an integer expiry read from "vip_expire_at".
 */
using LitJson;

public class VipInfo: IApiModel
{
    public bool Vip;
    public int VipExpire;

    public void JsonMap(JsonData data)
    {
        this.VipExpire = JsonDataConverter.GetInt(data, "vip_expire_at",0);
        this.Vip = JsonDataConverter.GetBool(data, "vip", false);
    }

}
