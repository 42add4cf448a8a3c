/*
 * Keeps the current user's profile in one lazily created Membership object backed by PlayerPrefs.
 * Most getters return a cached field and reread PlayerPrefs only while that field is zero or
 * empty. UserAge, Gender and UserFirstLogin reread on every call, and Vip, Guest, Gold and Mobile
 * never cache. SetUserInfo and SetGameVipInfo write server data into the fields and PlayerPrefs
 * together, RefreshUserInfo reloads the fields from PlayerPrefs, and Loginout clears the login
 * keys and returns to LoginScene. CheckVip refreshes the VIP flag and expiry from the server
 * through a coroutine run on GameManager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Membership
{
    /// <summary>
    /// Built on first Instance access; DestoryInstance clears it but leaves PlayerPrefs intact, so
    /// the next instance rebuilds its caches from the stored values.
    /// </summary>
    static Membership _instance;

    int userId;
    string mobile;
    string userToken;
    string nickname;
    string avatar;
    /// <summary>
    /// gameVip and guest are assigned by SetUserInfo and SetGameVipInfo, but the Vip and Guest
    /// properties read PlayerPrefs directly rather than these two fields.
    /// </summary>
    bool gameVip;
    int gameVipExpire;
    bool guest;
    int gender;
    int age;
    int firstLogin;

    /// <summary>
    /// Set only by SetUserInfo and never written to PlayerPrefs, so it is empty after
    /// DestoryInstance or a restart until the next SetUserInfo.
    /// </summary>
    string en_nickname;

    string nickname_audio;

    public static Membership GetInstance()
    {
        return Instance;
    }

    public static Membership Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new Membership();
                _instance.Init();
            }

            return _instance;
        }
    }

    public static void DestoryInstance()
    {
        Debug.Log("Membership DestoryInstance");
        _instance = null;
    }

    ~Membership()
    {
        Debug.Log(" ~Membership");
    }

    public bool Init()
    {
        return true;
    }

    public int UserFirstLogin
    {
        get
        {
            // Reread on every call, so a value written to PlayerPrefs elsewhere shows at once.
            firstLogin = PlayerPrefs.GetInt(UserDefaultKey.FirstLogin);
            return firstLogin;
        }
    }

    public string UserNicknameAudio
    {
        get
        {
            if (string.IsNullOrEmpty(nickname_audio))
            {
                nickname_audio = PlayerPrefs.GetString(UserDefaultKey.NicknameAudio);
            }

            return nickname_audio;
        }
    }

    public int UserAge
    {
        get
        {
            age = PlayerPrefs.GetInt(UserDefaultKey.Age);
            return age;
        }
    }

    public int UserId
    {
        get
        {
            // Zero or negative means not cached; after Loginout stores 0, the reread also yields
            // 0, which keeps IsLogin false.
            if (userId <= 0)
            {
                userId = PlayerPrefs.GetInt(UserDefaultKey.UserId);
            }

            return userId;
        }
    }

    public string Mobile
    {
        get
        {
            return PlayerPrefs.GetString(UserDefaultKey.Mobile);
        }
    }

    public bool IsLogin
    {
        get
        {
            // Both parts are required: user 42 with an empty token, or user 0 with any token,
            // reports not logged in.
            if (UserId > 0 && !string.IsNullOrEmpty(UserToken))
            {
                return true;
            }

            return false;
        }
    }

    public string UserToken
    {
        get
        {   
            if (string.IsNullOrEmpty(userToken))
            {
                // Falls back to an empty string when the key is absent, which keeps IsLogin false.
                userToken = PlayerPrefs.GetString(UserDefaultKey.UserToken, "");
            }

            return userToken;
        }
    }

    public string Nickname
    {
        get
        {
            if (string.IsNullOrEmpty(nickname))
            {
                nickname = PlayerPrefs.GetString(UserDefaultKey.Nickname, "");
            }
            
            return nickname;
        }

        set
        {
            nickname = value;
            PlayerPrefs.SetString(UserDefaultKey.Nickname, value);
        }
    }

    public string Avatar
    {
        get
        {
            if (string.IsNullOrEmpty(avatar))
            {
                avatar = PlayerPrefs.GetString(UserDefaultKey.Avatar, "");
            }

            return avatar;
        }
    }

    public int Gender
    {
        get
        {
            gender = PlayerPrefs.GetInt(UserDefaultKey.Gender);
            return gender;
        }
    }

    /// <summary>
    /// 是否为会员
    /// </summary>
    public bool Vip
    {
        get
        {
            // Only a stored 1 counts as VIP; a missing key reads as 0, and any other number is
            // false.
            if (PlayerPrefs.GetInt(UserDefaultKey.GameVip, 0) == 1)
            {
                return true;
            }

            return false;
        }
        set
        {
            if (value)
            {
                PlayerPrefs.SetInt(UserDefaultKey.GameVip, 1);
            }
            else
            {
                PlayerPrefs.SetInt(UserDefaultKey.GameVip, 0);
            }
        }
    }

    public int GameVipExpire
    {
        get
        {
            // An expiry of 0 is treated as uncached, so a stored 0 is reread from PlayerPrefs on
            // every access.
            if (gameVipExpire <= 0)
            {
                gameVipExpire = PlayerPrefs.GetInt(UserDefaultKey.GameVipExpire, 0);
            }

            return gameVipExpire;
        }
        set
        {
            gameVipExpire = value;
            PlayerPrefs.SetInt(UserDefaultKey.GameVipExpire, gameVipExpire);
        }
    }

    public int Gold
    {
        get
        {
            return PlayerPrefs.GetInt(UserDefaultKey.Gold, 0);
        }
        set
        {
            PlayerPrefs.SetInt(UserDefaultKey.Gold, value);
        }
    }

    /// <summary>
    /// 是否为体验用户
    /// </summary>
    public bool Guest
    {
        get
        {
            if (PlayerPrefs.GetInt(UserDefaultKey.Guest, 0) == 1)
            {
                return true;
            }

            return false;
        }
    }

    public void RefreshUserInfo()
    {
        // Overwrites the cached fields from PlayerPrefs, for use when the stored values changed
        // outside this object; gameVip and en_nickname are left as they are.
        userId = PlayerPrefs.GetInt(UserDefaultKey.UserId);
        userToken = PlayerPrefs.GetString(UserDefaultKey.UserToken, "");
        nickname = PlayerPrefs.GetString(UserDefaultKey.Nickname, "");
        avatar = PlayerPrefs.GetString(UserDefaultKey.Avatar, "");
        gameVipExpire = PlayerPrefs.GetInt(UserDefaultKey.GameVipExpire, 0);

        if (PlayerPrefs.GetInt(UserDefaultKey.Guest) == 1)
        {
            guest = true;
        }
        else
        {
            guest = false;
        }

        gender = PlayerPrefs.GetInt(UserDefaultKey.Gender);
        age = PlayerPrefs.GetInt(UserDefaultKey.Age);
        firstLogin = PlayerPrefs.GetInt(UserDefaultKey.FirstLogin);
        nickname_audio = PlayerPrefs.GetString(UserDefaultKey.NicknameAudio);
    }

    public void SetUserInfo(UserInfo userInfo)
    {
        // Each value is cached and persisted in the same step; PostName, PostAddress and Mobile go
        // only to PlayerPrefs, and en_nickname only to memory.
        userId = userInfo.UserId;
        PlayerPrefs.SetInt(UserDefaultKey.UserId, userId);
        userToken = userInfo.UserToken;
        PlayerPrefs.SetString(UserDefaultKey.UserToken, userToken);
        nickname = userInfo.NickName;
        PlayerPrefs.SetString(UserDefaultKey.Nickname, nickname);
        avatar = userInfo.Avatar;
        PlayerPrefs.SetString(UserDefaultKey.Avatar, avatar);
        
        age = userInfo.Age;
        PlayerPrefs.SetInt(UserDefaultKey.Age, age);

        firstLogin = userInfo.FirstLogin;
        PlayerPrefs.SetInt(UserDefaultKey.FirstLogin, firstLogin);

        en_nickname = userInfo.EnNickname;

        nickname_audio = userInfo.NicknameAudio;
        PlayerPrefs.SetString(UserDefaultKey.NicknameAudio, nickname_audio);

        PlayerPrefs.SetString(UserDefaultKey.PostName, userInfo.PostName);
        PlayerPrefs.SetString(UserDefaultKey.PostAddress, userInfo.PostAddress);

        gameVip = userInfo.Vip;
        if (gameVip)
        {
            PlayerPrefs.SetInt(UserDefaultKey.GameVip, 1);
        }
        else
        {
            PlayerPrefs.SetInt(UserDefaultKey.GameVip, 0);
        }

        gameVipExpire = userInfo.VipExpire;
        PlayerPrefs.SetInt(UserDefaultKey.GameVipExpire, gameVipExpire);

        guest = userInfo.Guest;
        if (guest)
        {
            PlayerPrefs.SetInt(UserDefaultKey.Guest, 1);
        }
        else
        {
            PlayerPrefs.SetInt(UserDefaultKey.Guest, 0);
        }

        gender = userInfo.Gender;
        PlayerPrefs.SetInt(UserDefaultKey.Gender, gender);


        // Assigned through the Gold property, so Credit is stored straight into PlayerPrefs with
        // no cached copy.
        Gold = userInfo.Credit;

        PlayerPrefs.SetString(UserDefaultKey.Mobile, userInfo.Mobile);       
    }

    public void SetGameVipInfo(GameVipInfo vipInfo)
    {
        // Updates only the VIP flag and expiry, leaving the rest of the profile untouched.
        gameVip = vipInfo.GameVip;
        if (gameVip)
        {
            PlayerPrefs.SetInt(UserDefaultKey.GameVip, 1);
        }
        else
        {
            PlayerPrefs.SetInt(UserDefaultKey.GameVip, 0);
        }
        gameVipExpire = vipInfo.VipExpire;
        PlayerPrefs.SetInt(UserDefaultKey.GameVipExpire, gameVipExpire);
    }

    public void Loginout()
    {
        // Clears the user id, token, mobile, nickname, VIP flag and PassStartLearning; avatar,
        // age, gender, guest, gold and VIP expiry stay stored.
        userId = 0;
        PlayerPrefs.SetInt(UserDefaultKey.UserId, userId);
        userToken = "";
        PlayerPrefs.SetString(UserDefaultKey.Mobile, string.Empty);
        PlayerPrefs.SetString(UserDefaultKey.UserToken, userToken);
        nickname = "";
        PlayerPrefs.SetString(UserDefaultKey.Nickname, nickname);

        gameVip = false;
        PlayerPrefs.SetInt(UserDefaultKey.GameVip, 0);
        PlayerPrefs.SetInt(UserDefaultKey.PassStartLearning, 0);

        //退出
        UnityEngine.SceneManagement.SceneManager.LoadScene("LoginScene");
        // LoadScene completes on a later frame, so these progress services are reset before the
        // login scene starts.
        StudyProgressService.DestoryInstance();
        SceneProgressService.DestoryInstance();
    }

    /// <summary>
    /// 在需要显示Vip标识的页面在LateUpdate中进行该调用。
    /// </summary>
    public void CheckVip()
    {
        // Membership is not a MonoBehaviour, so the request coroutine is run on GameManager; a
        // failed check changes nothing.
        UserDal userDal = new UserDal();

        GameManager.Instance.StartCoroutine(userDal.CheckVip((bool isOk, string msg, VipInfo vipInfo) =>
        {
            if (isOk)
            {
                // UpdateVip listeners run before GameVipExpire is set, so during the broadcast
                // they read the new flag with the previous expiry.
                Vip = vipInfo.Vip;
                Messenger.Broadcast(MsgConst.UpdateVip);
                GameVipExpire = vipInfo.VipExpire;
            }
        }));
    }
}
