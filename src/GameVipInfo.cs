/*
 * Maps a game VIP status response into user id, VIP flag, expiry and status; the flag comes from
 * the key "vip" and defaults to false.
 */
using LitJson;

public class GameVipInfo : IApiModel
{
    public int UserId;
    public bool GameVip;
    public int VipExpire;
    public int Status;
    public virtual void JsonMap(JsonData data)
    {
        this.UserId = JsonDataConverter.GetInt(data, "user_id",0);
        this.GameVip = JsonDataConverter.GetBool(data, "vip", false);
        this.VipExpire = JsonDataConverter.GetInt(data, "vip_expire", 0);
        this.Status = JsonDataConverter.GetInt(data, "status", 0);
    }
}
