/*
 * Maps an app version response: a numeric version as a float, release text, a download URL from
 * "file_url" and a forced-update flag.
 */
using LitJson;
using System;

public class VersionInfo :IApiModel
{
    public float Version;
    public string Content;
    public string Url;
    public bool IsForce;

    public void JsonMap(JsonData data){
        this.Version = JsonDataConverter.GetFloat(data,"version",0f);
        this.Content = JsonDataConverter.GetString(data, "content");
        this.Url = JsonDataConverter.GetString(data, "file_url");
        this.IsForce = JsonDataConverter.GetBool(data, "force_update",false);
    }
}
