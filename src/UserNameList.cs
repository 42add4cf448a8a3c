/*
 * Serializable list item that adds a name and an audio string to the base ListItemInfo mapping.
 */
using LitJson;
using System;

[Serializable]
public class UserNameList : ListItemInfo {

    public string Name;
    public string Audio;
    public override void JsonMap(JsonData data){
        base.JsonMap(data);
        this.Name = JsonDataConverter.GetString(data, "name");
        this.Audio = JsonDataConverter.GetString(data, "audio");
    }
}
