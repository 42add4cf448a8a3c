/*
 * Static helpers and shared state: screen scaling against a fixed design size of 1559 by 720,
 * channel lookup from a config tag read from the Android activity, and small lookups for Chinese
 * numerals, level categories, resource paths and stored preferences. Three scale factors and the
 * device id are computed on first call and cached in static fields, so later calls keep the values
 * from that first moment. Public static fields such as quitType, webviewUrl and quitForLevelId
 * keep their values across scene loads.
 */
using UnityEngine;
using System;

public class ApplicationUtil
{
    /// <summary>
    /// Values are explicit, 0 to 4; quitType starts at Main.
    /// </summary>
    public enum QuitType
    {
        Main = 0,
        ReadList = 1,
        WriteList = 2,
        SpellList = 3,
        ExamList = 4,
    }

    public static QuitType quitType = QuitType.Main;
    public static int gifLastScene;

    public static string webviewUrl;
    public static string GoBackForWeb;
    public static string linkType;

    /// <summary>
    /// Overwritten on every Android call of GetChannelId or GetChannelTags; it stays empty on other
    /// platforms.
    /// </summary>
    static string UmConfigTag = "";

    //渠道Tag
    const string UmChannelLanbetroEnglish = "LanbetroMath";//官方渠道
    /// <summary>
    /// Each of these constants is compared exactly, case included, with the activity's tag in both
    /// switches; they must be const because C# case labels need compile-time constants. What is
    /// matched is the string value, not the constant's name.
    /// </summary>
    const string UmChannelHuawei = "Huawei";//华为渠道
    const string UmChannelOppo = "Oppo";//oppo渠道
    const string UmChannelXiaomi = "Xiaomi";//小米渠道
    const string UmChannelBubugao = "Bubugao";//步步高渠道
    const string UmChannelYouxuepai = "Youxuepai";//友学派渠道
    const string UmChannelDushulang = "Dushulang";//读书狼渠道
    const string UmChannelSante1 = "Sante1";//三特1渠道
    const string UmChannelSante2 = "Sante2";//三特2渠道
    const string UmChannelSante3 = "Sante3";//三特3渠道
    const string UmChannelJingdongfang = "Jingdongfang";//京东方渠道
    const string UmChannelSante5 = "Sante5";//小米插屏渠道
    const string UmChannelSante6 = "Sante6";//小米插屏渠道

    //开发阶段获取图片尺寸
    public static Vector2 GetDesignSize()
    {
        // Same 1559 width as DesignWidth and the same 720 height that the scale factors divide by.
        return new Vector2(1559, 720);
    }

    /// <summary>
    /// Asks the activity for its tag on every call, with no caching, and maps it to the AppConst id
    /// declared for that channel. Unmatched tags and every non-Android platform give
    /// channel_id_Android_Guanfang, which is 2.
    /// </summary>
    public static int GetChannelId()
    {
        int id = 0;
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            UmConfigTag = jo.Call<string>("GetUmConfigTag");
            Debug.Log("UmConfigTag1 ====="+ UmConfigTag);

            // A null tag from Java reaches default, since a C# string switch sends null to the
            // default label when no case is null.
            switch (UmConfigTag)
            {
                case UmChannelLanbetroEnglish://官方渠道
                    id = AppConst.channel_id_Android_Guanfang;
                    break;

                case UmChannelHuawei://华为渠道
                    id = AppConst.channel_id_Android_Huawei;
                    break;


                case UmChannelOppo://oppo渠道
                    id = AppConst.channel_id_Android_Oppo;
                    break;

                case UmChannelXiaomi://小米渠道
                    id = AppConst.channel_id_Android_Xiaomi;
                    break;

                case UmChannelBubugao://步步高渠道
                    id = AppConst.channel_id_Android_Bubugao;
                    break;

                case UmChannelYouxuepai://友学派渠道
                    id = AppConst.channel_id_Android_Youxuepai;
                    break;

                case UmChannelDushulang://读书狼渠道
                    id = AppConst.channel_id_Android_Dushulang;
                    break;

                case UmChannelSante1://三特1渠道
                    id = AppConst.channel_id_Android_Sante1;
                    break;

                case UmChannelSante2://三特2渠道
                    id = AppConst.channel_id_Android_Sante2;
                    break;

                case UmChannelSante3://三特3渠道
                    id = AppConst.channel_id_Android_Sante3;
                    break;

                case UmChannelJingdongfang://京东方渠道
                    id = AppConst.channel_id_Android_Jingdongfang;
                    break;

                case UmChannelSante5://小米插屏渠道
                    id = AppConst.channel_id_Android_Sante5;
                    break;

                case UmChannelSante6://小米插屏渠道
                    id = AppConst.channel_id_Android_Sante6;
                    break;

                default:
                    id = AppConst.channel_id_Android_Guanfang;
                    break;
            }
           
        }
        else
        {
            id = AppConst.channel_id_Android_Guanfang;
        }
        return id;
    }

    public static string GetDevice()
    {
        // Returns "mobile" on every device.
        return "mobile";
    }

    /// <summary>
    /// Mirrors GetChannelId's switch but returns the tag string; a new channel needs a case in both
    /// switches and a pair in AppConst, or it falls back to the Guanfang tag.
    /// </summary>
    public static string GetChannelTags()
    {
        string tags = string.Empty;
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            UmConfigTag = jo.Call<string>("GetUmConfigTag");
            Debug.Log("UmConfigTag2 ====="+ UmConfigTag);
            switch (UmConfigTag)
            {
                case UmChannelLanbetroEnglish://官方渠道
                    tags = AppConst.ChannelTag_Android_Guanfang;
                    break;

                case UmChannelHuawei://华为渠道
                    tags = AppConst.ChannelTag_Android_Huawei;
                    break;


                case UmChannelOppo://oppo渠道
                    tags = AppConst.ChannelTag_Android_Oppo;
                    break;

                case UmChannelXiaomi://小米渠道
                    tags = AppConst.ChannelTag_Android_Xiaomi;
                    break;

                case UmChannelBubugao://步步高渠道
                    tags = AppConst.ChannelTag_Android_Bubugao;
                    break;

                case UmChannelYouxuepai://友学派渠道
                    tags = AppConst.ChannelTag_Android_Youxuepai;
                    break;

                case UmChannelDushulang://读书狼渠道
                    tags = AppConst.ChannelTag_Android_Dushulang;
                    break;

                case UmChannelSante1://三特1渠道
                    tags = AppConst.ChannelTag_Android_Sante1;
                    break;

                case UmChannelSante2://三特2渠道
                    tags = AppConst.ChannelTag_Android_Sante2;
                    break;

                case UmChannelSante3://三特3渠道
                    tags = AppConst.ChannelTag_Android_Sante3;
                    break;

                case UmChannelJingdongfang://京东方渠道
                    tags = AppConst.ChannelTag_Android_Jingdongfang;
                    break;

                case UmChannelSante5://小米插屏渠道
                    tags = AppConst.ChannelTag_Android_Sante5;
                    break;

                case UmChannelSante6://小米插屏渠道
                    tags = AppConst.ChannelTag_Android_Sante6;
                    break;
                
                default:
                    tags = AppConst.ChannelTag_Android_Guanfang;
                    break;
            }
            Debug.Log("tags ===>>>"+tags);
        }
        else
        {
            tags = AppConst.ChannelTag_Android_Guanfang;
        }
        return tags;
    }

    public static int ServerTimespan
    {
        get
        {
            // PlayerPrefs.GetInt returns 0 when the key was never stored.
            return PlayerPrefs.GetInt(UserDefaultKey.TimeSpan);
        }
    }

    public static string GetPlatform()
    {
        // Returns "android" on every platform, iOS included.
        return "android";
    }

    /// <summary>
    /// 0 marks "not yet computed"; once set, the cached value is returned even if the resolution or
    /// orientation changes later.
    /// </summary>
    static float scaleFactor = 0;
    public static float GetScaleFactor()
    {
        if (scaleFactor > 0)
        {
            return scaleFactor;
        }
        // The float literal keeps the division from truncating, e.g. 1080 / 720f gives 1.5 rather
        // than 1.
        scaleFactor = Screen.height / 720f;
        return scaleFactor;
    }


    static float scaleFactorIPad = 0;
    public static float GetScaleFactorIPad()
    {
        if (scaleFactorIPad > 0)
        {
            return scaleFactorIPad;
        }
        if (IsIpad())
        {
            // iPad-shaped screens get 80% of the plain factor: a 1536-high screen gives 1536 / 720
            // × 0.8 ≈ 1.707 instead of 2.133.
            scaleFactorIPad = Screen.height / 720f * 0.8f;
        }
        else
        {
            scaleFactorIPad = Screen.height / 720f;
        }
        return scaleFactorIPad;
    }


    static float scaleFactorIPadNoAdjust = 0;
    public static float GetScaleFactorIPadNoAdjust()
    {
        if (scaleFactorIPadNoAdjust > 0)
        {
            return scaleFactorIPadNoAdjust;
        }
        // Both branches compute Screen.height / 720f, so the result equals GetScaleFactor's,
        // though cached separately.
        if (IsIpad())
        {
            scaleFactorIPadNoAdjust = Screen.height / 720f;
        }
        else
        {
            scaleFactorIPadNoAdjust = Screen.height / 720f;
        }
        return scaleFactorIPadNoAdjust;
    }

    public static float DesignWidth
    {
        get
        {
            return 1559f;
        }
    }

    public static bool IsLargeScreen()
    {
        // 1080 counts as large; 1079 does not.
        if (Screen.height >= 1080)
        {
            return true;
        }
        return false;
    }

    public static bool IsIpad()
    {
        float width = Screen.width;
        float height = Screen.height;
        float scale = 0f;
        // Divides the short side by the long side so orientation does not matter: 4:3 gives 0.75
        // and counts, while 3:2 (about 0.667) and 16:10 (0.625) do not.
        if (width > height)
        {
            scale = height / width;
        }
        else
        {
            scale = width / height;
        }
        if (scale > 0.68f)
        {
            return true;
        }
        return false;
    }

    public static bool IsIphoneX()
    {
        // Returns false on every device.
        return false;
    }

    public static string GetPlaceholder()
    {
        return "Sprites/Common/placeholder";
    }

    public static string GetLevelPlaceholder()
    {
        return "Sprites/Common/levelplaceholder";
    }

    /// <summary>
    /// Index equals the value, so the 31 entries cover 0 to 30.
    /// </summary>
    static string[] arrChineseNum = new string[]{
        "零","一","二","三","四","五","六","七","八","九","十",
        "十一","十二","十三","十四","十五","十六","十七","十八","十九","二十",
        "二十一","二十二","二十三","二十四","二十五","二十六","二十七","二十八","二十九","三十",
    };

    public static string GetChineseNum(int num)
    {
        // Values of 31 and up return an empty string; a negative num is not caught here, and
        // indexing throws IndexOutOfRangeException.
        if (num >= arrChineseNum.Length)
        {
            return string.Empty;
        }
        return arrChineseNum[num];
    }

    public static string AddFileProtocol(string path)
    {

        string protocal = string.Empty;
        if (path.StartsWith(Application.streamingAssetsPath))
        {
            protocal = string.Empty;
        }
        else
        {
            protocal = AppConst.FileProtocolAndroid;
        }
        return protocal + path;
    }

    public static int quitForLevelId { get; set; }

    static string deviceIdentifier;
    public static string GetDeviceUniqueIdentifier()
    {
        // An empty identifier is not cached, so SystemInfo is queried again on the next call.
        if (!string.IsNullOrEmpty(deviceIdentifier))
        {
            return deviceIdentifier;
        }
        deviceIdentifier = SystemInfo.deviceUniqueIdentifier;
        return deviceIdentifier;
    }

    public static bool AlreadyLevelListGuide;

    public static int LastTimeVisitSchoolIndex;

    public static int GetCategory(int levelId)
    {
        int category = 1;
        // Five levels per category: 1–5 → 1, 6–10 → 2, 11–15 → 3, 16 and above → 4; 0 and
        // negatives also give 1. For example, level 12 gives 3.
        if (levelId <= 5)
        {
            category = 1;
        }
        else if (levelId <= 10)
        {
            category = 2;
        }
        else if (levelId <= 15)
        {
            category = 3;
        }
        else
        {
            category = 4;
        }
        return category;
    }

    public static int AlreadyRemind4GDay { get; set; }

    public static bool EnablePlayBgAudio()
    {
        // A stored 1 turns background audio off; an absent key reads 0, so audio plays by default.
        if (PlayerPrefs.GetInt(UserDefaultKey.BgAudioIndex) == 1)
        {
            return false;
        }
        return true;
    }

    public static bool IsIosAuditing()
    {
        // Returns false on every device.
        return false;
    }
}
