/*
 * Maps a user profile response into identity, token, VIP, guest, device, contact, postal and
 * name-audio fields, and builds a form that sends the editable profile fields back. JsonMap
 * derives IsSystemAvatar from "avatar_type" and logs several values; GetPostForm writes gender,
 * age and avatar type, plus the string fields that are not null.
 */
using LitJson;
using UnityEngine;

public class UserInfo : IApiModel
{
    public int UserId;
    public string NickName;
    public string Avatar;
    public bool IsSystemAvatar;
    public string UserToken;
    /// <summary>
    /// JsonMap does not set IsVip or IsShareVip; it sets Vip.
    /// </summary>
    public bool IsVip;
    public bool IsShareVip;
    public bool Guest;
    public bool IsTooManyDevice;
    /// <summary>
    /// 1-男，其它-女
    /// </summary>
    public int Gender;
    public string Mobile;
    public string Birthday;
    public bool Vip;
    public int VipExpire;
    public int Credit;
    public string PostName;
    public string PostMobile;
    public string PostAddress;
    public int Age;
    public int FirstLogin;
    public string EnNickname;
    public string NicknameAudio;

    /// <summary>
    /// Read from "real_verify" with 0 as the default.
    /// </summary>
    public int NeedRealName;//真实人数  0-未实名,1-不需要验证，2-已实名
    public void JsonMap(JsonData data){
        this.UserId = JsonDataConverter.GetInt(data, "user_id",0);

        Debug.Log("UserId >>>"+ UserId);
        this.NickName = JsonDataConverter.GetString(data, "nickname");
        this.Avatar = JsonDataConverter.GetString(data,"avatar");
        this.UserToken = JsonDataConverter.GetString(data, "user_token");
        this.IsTooManyDevice = JsonDataConverter.GetBool(data, "too_many_device", false);
        this.Gender = JsonDataConverter.GetInt(data, "gender", 0);
        this.Mobile = JsonDataConverter.GetString(data, "mobile");
        this.Birthday =  JsonDataConverter.GetString(data, "birthday");

        this.Vip = JsonDataConverter.GetBool(data, "vip", false);
        this.VipExpire = JsonDataConverter.GetInt(data, "vip_expire_at",0);
        this.Guest = JsonDataConverter.GetBool(data, "guest", false);
        this.Age = JsonDataConverter.GetInt(data, "age", 0);
        this.FirstLogin = JsonDataConverter.GetInt(data, "first_login", 0);
        Debug.Log("FirstLogin >>>" + this.FirstLogin);
        this.EnNickname = JsonDataConverter.GetString(data, "en_nickname");
        Debug.Log("EnNickname >>>" + EnNickname);
        this.NicknameAudio = JsonDataConverter.GetString(data, "nickname_audio");
        Debug.Log("NicknameAudio >>>" + this.NicknameAudio);
        int avatarType = JsonDataConverter.GetInt(data, "avatar_type", 0);
        // 0, which is also the default passed, marks a system avatar; any other value, such as 2,
        // clears the flag.
        if(avatarType == 0){
            this.IsSystemAvatar = true;
        }else{
            this.IsSystemAvatar = false;
        }
        this.Credit = JsonDataConverter.GetInt(data, "credit", 0);

        this.PostName = JsonDataConverter.GetString(data, "post_name");
        this.PostMobile = JsonDataConverter.GetString(data, "post_mobile");
        this.PostAddress = JsonDataConverter.GetString(data, "post_address");

        this.NeedRealName = JsonDataConverter.GetInt(data, "real_verify", 0);
    }


    /// <summary>
    /// Builds a new form on each call from the current field values; UserId, the token, mobile and
    /// the VIP fields are not included.
    /// </summary>
    public WWWForm GetPostForm(){
        WWWForm form = new WWWForm();
        // nickname is always added as empty first, and a non-null NickName adds a second nickname
        // entry later, so the form can carry that key twice.
        form.AddField("nickname", string.Empty);
        if (this.Avatar != null)
        {
            form.AddField("avatar", this.Avatar);
        }
        // Sends "system" for a system avatar and an empty string otherwise, unlike the int read in
        // JsonMap.
        if (this.IsSystemAvatar)
        {
            form.AddField("avatar_type", "system");
        }
        else
        {
            form.AddField("avatar_type", "");
        }
        // Gender and age are ints and are always sent, even when 0.
        form.AddField("gender", this.Gender);
        form.AddField("age", this.Age);
        // Null strings are skipped, but empty strings are still sent.
        if (this.Birthday != null)
        {
            form.AddField("birthday", this.Birthday);
        }
        if (this.NickName != null)
        {
            form.AddField("nickname", this.NickName);
        }
        if (this.PostName != null)
        {
            form.AddField("post_name", this.PostName);
        }
        if (this.PostMobile != null)
        {
            form.AddField("post_mobile", this.PostMobile);
        }
        if (this.PostAddress != null)
        {
            form.AddField("post_address", this.PostAddress);
        }
        return form;
    }
}
