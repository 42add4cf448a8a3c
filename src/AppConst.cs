/*
 * Holds the app's global settings as public static fields: service base addresses and credentials,
 * module name strings, a level count, numeric channel ids paired with channel tag strings, file
 * URL prefixes, per-channel int flags and fixed message text. No field is const or readonly, so
 * any code can reassign them at runtime and every later reader sees the new value. ApplicationUtil
 * maps an Android config tag to one of the channel id and tag pairs below, falling back to the
 * Guanfang pair. Its AddFileProtocol prepends FileProtocolAndroid.
 */
using UnityEngine;
using System.Security.Cryptography;
using UnityEngine.Networking;

public class AppConst
{
    /// <summary>
    /// Both hosts end in a slash, so a relative path appended to them needs no separator of its
    /// own.
    /// </summary>
    public static string ApiHost = "https://api.app.example/";
    public static string CommonHost = "https://center.app.example/api/";
    public static string AppId = "YOUR_APP_ID";
    public static string CommonSecret = "YOUR_COMMON_SECRET";

    public static string LevelModuleName = "Game";
    public static string BookModuleName = "Book";
    public static string PaintModuleName = "Paint";
    public static string FishModuleName = "FishModule";
    public static string NatureTalkModuleName = "NatureTalk";
    public static string SongModuleName = "Song";
    public static string SingleModuleName = "SingleModule";
    public static string ExamListModuleName = "ExamListModule";

    /// <summary>
    /// ApplicationUtil.arrChineseNum has entries for 0 through 30, so GetChineseNum returns a
    /// numeral for every value up to this count and an empty string above it.
    /// </summary>
    public static int MaxLevelCount = 30;


    //渠道标记
    public static int channel_id_iPhone = 1;
    /// <summary>
    /// The iPhone and iPad entries share the same id and the same tag value, so these fields alone
    /// do not tell the two devices apart.
    /// </summary>
    public static int channel_id_iPad = 1;

    public static string ChannelTag_iPhone = "YOUR_CHANNEL_TAG_IOS";
    public static string ChannelTag_iPad = "YOUR_CHANNEL_TAG_IOS";

    /// <summary>
    /// ApplicationUtil.GetChannelId and GetChannelTags return this pair for an unmatched Android
    /// tag and for every non-Android platform, so iOS builds also get id 2 from those methods.
    /// </summary>
    public static int channel_id_Android_Guanfang = 2;
    public static string ChannelTag_Android_Guanfang = "YOUR_CHANNEL_TAG_ANDROID_GUANFANG";

    public static int channel_id_Android_Huawei = 5;
    public static string ChannelTag_Android_Huawei = "YOUR_CHANNEL_TAG_ANDROID_HUAWEI";

    public static int channel_id_Android_Oppo = 6;
    public static string ChannelTag_Android_Oppo = "YOUR_CHANNEL_TAG_ANDROID_OPPO";

    public static int channel_id_Android_Xiaomi = 7;
    public static string ChannelTag_Android_Xiaomi = "YOUR_CHANNEL_TAG_ANDROID_XIAOMI";

    public static int channel_id_Android_Bubugao = 8;
    public static string ChannelTag_Android_Bubugao = "YOUR_CHANNEL_TAG_ANDROID_BUBUGAO";

    public static int channel_id_Android_Youxuepai = 9;
    public static string ChannelTag_Android_Youxuepai = "YOUR_CHANNEL_TAG_ANDROID_YOUXUEPAI";

    public static int channel_id_Android_Dushulang = 10;
    public static string ChannelTag_Android_Dushulang = "YOUR_CHANNEL_TAG_ANDROID_DUSHULANG";

    public static int channel_id_Android_Sante1 = 11;
    public static string ChannelTag_Android_Sante1 = "YOUR_CHANNEL_TAG_ANDROID_SANTE1";

    public static int channel_id_Android_Sante2 = 12;
    public static string ChannelTag_Android_Sante2 = "YOUR_CHANNEL_TAG_ANDROID_SANTE2";

    public static int channel_id_Android_Sante3 = 13;
    public static string ChannelTag_Android_Sante3 = "YOUR_CHANNEL_TAG_ANDROID_SANTE3";


    public static int channel_id_Android_Jingdongfang = 14;
    public static string ChannelTag_Android_Jingdongfang = "YOUR_CHANNEL_TAG_ANDROID_JINGDONGFANG";

    public static int channel_id_Android_Sante5 = 15;
    public static string ChannelTag_Android_Sante5 = "YOUR_CHANNEL_TAG_ANDROID_SANTE5";

    public static int channel_id_Android_Sante6 = 16;
    public static string ChannelTag_Android_Sante6 = "YOUR_CHANNEL_TAG_ANDROID_SANTE6";




    public static string FileProtocol = "file:///";
    public static string FileProtocolAndroid = "file://";

    public static int Channel_HuaWei_Actived = 0; //华为渠道标记位
    public static int Channel_BubuGao_Actived = 0; //步步高渠道标志位
    public static int Channel_Robot_Actived = 0;

    public static string NoNetworkAlertMsg = "网络不好，请联系家长。";

    public static string TestMobile = "10000000000";
}
