/*
 * Lazily created singleton that fills portrait images and remembers how the user signed in.
 * DisplayPortrait either loads a bundled avatar sprite by number or hands a remote avatar to
 * AsyncImageBehaviour. The login type lives in a field mirrored to PlayerPrefs, and
 * GetLoginTypeImage restores it from PlayerPrefs while the field is still None before mapping it
 * to a sprite path.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class UserService {
    static UserService _instance;

    public enum LoginType
    {
        None,
        Guest,
        QQ,
        WeiXin,
        huawei,
        oppo,
        xiaomi,
        Mobile,
    }

    private LoginType loginType = LoginType.None;

    public static UserService GetInstance()
    {
        return Instance;
    }

    public static UserService Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new UserService();
                _instance.Init();
            }

            return _instance;
        }
    }

    public static void DestoryInstance()
    {
        _instance = null;
    }

    /// <summary>
    /// Initialization
    /// </summary>
    public bool Init()
    {
        return true;
    }

    public void DisplayPortrait(bool isSystemAvatar, string avatar, Image imgPortrait)
    {
        if (isSystemAvatar)
        {
            // The avatar string is converted to an index with DataConverter.ToInt, passing 0 as
            // the fallback, and no remote load is tried.
            SetRecommendPortrait(DataConverter.ToInt(avatar, 0), imgPortrait);
            return;
        }

        if (!string.IsNullOrEmpty(avatar))
        {
            AsyncImageBehaviour.GetInstance().SetImage(avatar, imgPortrait, null);
        }
    }

    public void SetRecommendPortrait(int index, Image imgPortrait)
    {
        Texture2D tex = Resources.Load<Texture2D>("Sprites/Avatar/avatar_" + index);
        // A missing texture leaves the current sprite unchanged; otherwise a new sprite covers the
        // whole texture with a centred pivot.
        if (tex == null)
        {
            return;
        }
        Sprite sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        imgPortrait.sprite = sprite;
    }

    public void SetLoginType(LoginType type)
    {
        this.loginType = type;
        PlayerPrefs.SetInt(UserDefaultKey.LoginType, (int)this.loginType);
    }

    public string GetLoginTypeImage()
    {
        if (loginType == LoginType.None)
        {
            // A stored 0 maps back to None, so the next call reads PlayerPrefs again.
            int type = PlayerPrefs.GetInt(UserDefaultKey.LoginType, 0);
            SetLoginType((LoginType)type);
        }

        string image = string.Empty;
        // None and oppo have no case, so they yield an empty path.
        switch (this.loginType)
        {
            case LoginType.Guest:
                image = "Sprites/Main/logintype_guest";
                break;
            case LoginType.QQ:
                image = "Sprites/Main/logintype_qq";
                break;
            case LoginType.WeiXin:
                image = "Sprites/Main/logintype_weixin";
                break;
            case LoginType.huawei:
                image = "Sprites/Main/logintype_huawei";
                break;
            case LoginType.Mobile:
                image = "Sprites/Main/logintype_mobile";
                break;
            case LoginType.xiaomi:
                image = "Sprites/Main/logintype_xiaomi";
                break;
        }

        return image;
    }
}
