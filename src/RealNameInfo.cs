using LitJson;

/// <summary>
/// Real-name state from a login or real-verify reply: need_real_verify 1 asks for name and id card,
/// real_verify 1 means the check passed.
/// </summary>
public class RealNameInfo : IApiModel
{
    public int need_real_verify;
    public int real_verify;

    public void JsonMap(JsonData data)
    {
        need_real_verify = JsonDataConverter.GetInt(data, "need_real_verify", 0);
        real_verify = JsonDataConverter.GetInt(data, "real_verify", 0);
    }
}
