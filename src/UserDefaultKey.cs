/*
 * Gathers in one class the key texts for saved values: timing and play-limit state, account and
 * VIP data, settings, and the images and links for several dialogs. Every member is a public
 * static string whose value is the key text, so callers read the field rather than retyping the
 * text. The texts follow no single prefix: some start with UserDefault_, UserDefaultKey_,
 * kUserDefaultsKey_, kUserDefault_ or kUserSetting_, and a few have none. A key matches only by
 * its exact text, so editing a value stops it from finding anything stored under the old text.
 */
using System;

public class UserDefaultKey
{
	/// <summary>
	/// The name matches System.TimeSpan, which the using directive brings into scope. In
	/// expressions inside this class, the bare name TimeSpan means this string field, so the system
	/// type must be written out in full there.
	/// </summary>
	public static string TimeSpan = "UserDefault_TimeSpan";

	public static string LoginType = "UserDefaultKey_LoginType";
	public static string Enable4GBgDownload = "UserDefaultKey_Enable4GBgDownload";

	public static string GPS_Latitude = "UserDefaultKey_GPS_Latitude";
	public static string GPS_Longitude = "UserDefaultKey_GPS_Longitude";

	// 防游戏沉迷
	public static string LaunchTime = "UserDefaultKey_LaunchTime";
	public static string LastPlayDay = "UserDefaultKey_LastPlayDay";
	public static string TotalPlayTime = "UserDefaultKey_TotalPlayTime";
	public static string InRest = "UserDefaultKey_InRest";
	public static string BeginRestTime = "UserDefaultKey_BeginRestTime";
	/// <summary>
	/// This is the only key in the group whose text ends in an underscore. Per its trailing
	/// comment, a level id follows it, so level 3 would give the text
	/// UserDefaultKey_PlayNewLevelDay_3.
	/// </summary>
	public static string PlayNewLevelDay = "UserDefaultKey_PlayNewLevelDay_";	// _levelId
	public static string RestMinute = "UserDefaultKey_RestMinute";

	public static string CheckOrder = "UserDefaultKey_CheckOrder";

	/// <summary>
	/// The account keys from here through CompleteTaskDay use the prefix kUserDefaultsKey_, with an
	/// s. Most later keys use kUserDefault_ instead. The two prefixes are different texts and are
	/// not interchangeable.
	/// </summary>
	public static string UserId = "kUserDefaultsKey_UserId";	
	public static string Mobile = "kUserDefaultsKey_Mobile";
	public static string UserToken = "kUserDefaultsKey_UserToken";
	public static string Nickname = "kUserDefaultsKey_Nickname";
	public static string Avatar = "kUserDefaultsKey_Avatar";
	public static string GameVip = "kUserDefaultsKey_GameVip";
	public static string GameVipExpire = "kUserDefaultsKey_GameVipExpire";
	public static string Guest = "kUserDefaultsKey_Guest";
	public static string Gender = "kUserDefaultsKey_Gender";
	public static string Age = "kUserDefaultsKey_Age";
	public static string FirstLogin = "kUserDefaultsKey_FirstLogin";//是否第一次注册
	public static string NicknameAudio = "kUserDefaultsKey_NicknameAudio";
	public static string InviteShareImage = "kUserDefaultsKey_InviteShareImage";
	public static string GameVipType = "kUserDefaultsKey_GameVipType";
	/// <summary>
	/// GameVipExpire and GameVipExpireNew are separate key texts, so each reads and writes its own
	/// stored value.
	/// </summary>
	public static string GameVipExpireNew = "kUserDefaultsKey_GameVipExpireNew";
	public static string GameVipQuarterOriginalPrice = "kUserDefaultsKey_GameVipQuarterOriginalPrice";
	public static string GameVipQuarterPrice = "kUserDefaultsKey_GameVipQuarterPrice";
	public static string GameVipPermanentOriginalPrice = "kUserDefaultsKey_GameVipPermanentOriginalPrice";
	public static string GameVipPermanentPrice = "kUserDefaultsKey_GameVipPermanentPrice";
	public static string GameVipPermanentLabel = "kUserDefaultsKey_GameVipPermanentLabel";
	public static string GameVipShareFinish = "kUserDefaultsKey_GameVipShareFinish";
	public static string GameVipSharePrice = "kUserDefaultsKey_GameVipSharePrice";
	public static string HuaweiOrderId = "kUserDefaultsKey_HuaweiOrderId";
	public static string Gold = "kUserDefaultsKey_Gold";
	/// <summary>
	/// The text ends in _Game, a suffix the field name does not carry.
	/// </summary>
	public static string CompleteTaskDay = "kUserDefaultsKey_CompleteTaskDay_Game";	// 日常任务

	/// <summary>
	/// From here on, the kUserDefault_Setting_ prefix marks several keys, including AllowGuest and
	/// CouponImage. Credit_Game and Credit_Achievement sit among them but lack the Setting_ part.
	/// </summary>
	public static string Auditing = "kUserDefault_Setting_Auditing";
	public static string PaymentType = "kUserDefault_Setting_PaymentType";

	public static string ServiceEmail = "kUserDefault_Setting_ServiceEmail";
	public static string ServiceWechat = "kUserDefault_Setting_ServiceWechat";

	public static string OpenVideo = "kUserDefault_Setting_OpenVideo";
	public static string EnableInvite = "kUserDefault_Setting_EnableInvite";
	public static string AllowGuest = "kUserDefault_Setting_AllowGuest";
	public static string Credit_Game ="kUserDefault_Credit_Game";
	public static string Credit_Achievement ="kUserDefault_Credit_Achievement";

	public static string IsChinaClient = "UserDefault_IsChinaClient";

    // 限制下载
	public static string FirstInstallTime = "UserDefault_FirstInstallTime";
    // 限制下载

	public static string CheckOrderForServer = "UserDefault_CheckOrderForServer";

	public static string AlreadyLaunchSchool = "UserDefault_AlreadyLaunchSchool";

	public static string DownloadAllow4G = "kUserDefault_Download_Allow4G";

	public static string IsShowGuide = "kUserDefault_IsShowGuide";

	public static string DayOfYear = "kUserDefault_DayOfYear";

	/// <summary>
	/// Allow4GDownload, DownloadAllow4G and Enable4GBgDownload hold three different key texts, so a
	/// value saved under one is never found under another.
	/// </summary>
	public static string Allow4GDownload = "kUserDefault_Allow4GDownload";

	public static string LevelLimit = "kUserDefault_LevelLimit";

	public static string DownloadCheckByParent = "kUserDefault_DownloadCheckByParent";

	public static string TimeLimit = "kUserDefault_TimeLimit";

	// ==================================

	public static string PostName = "kUserDefault_PostName";
	public static string PostAddress = "kUserDefault_PostAddress";
	public static string PassTeaching = "kUserDefault_PassTeaching"; //是否看完教程
	public static string PassStartLearning = "kUserDefault_PassStartLearning"; //是否完成新手礼包

	public static string ProtocolIndex = "kUserDefault_ProtocolIndex";
	public static string BgAudioIndex = "kUserDefault_BgAudioIndex";
	public static string EffectAudioIndex = "kUserDefault_EffectAudioIndex";
	public static string FreeModeIndex = "kUserDefault_FreeModeIndex";
	public static string NeedRealNameIndex = "kUserDefault_NeedRealNameIndex";
	/// <summary>
	/// Unlike most keys here, the text has no prefix and is identical to the field name. The three
	/// LevelGold_ keys below follow the same pattern.
	/// </summary>
	public static string FirstOpenLevelList = "FirstOpenLevelList";


	public static string ShareAppUrl = "kUserDefault_ShareAppUrl";//分享渠道  应用宝，官网下载，华为
	public static string ShareAppImage = "kUserDefault_ShareAppImage";//分享渠道  应用宝，官网下载，华为
	public static string ShareAppTitle = "kUserDefault_ShareAppTitle";//分享渠道  应用宝，官网下载，华为
	public static string ShareAppDescription = "kUserDefault_ShareAppDescription";//分享渠道  应用宝，官网下载，华为

	public static string LevelGold_LevelId = "LevelGold_LevelId";
	public static string LevelGold_TotalGold = "LevelGold_TotalGold";
	public static string LevelGold_Gold = "LevelGold_Gold";


	public static string CouponImage = "kUserDefault_Setting_CouponImage"; //广告的优惠劵图片


	// =============================
	// Product Dialog
	public static string ProductAppId = "kUserSetting_ProductAppId";
	/// <summary>
	/// The Product, Price and plain Dialog groups all use the kUserSetting_ prefix and repeat the
	/// same close-button, confirm-button and background image keys. Each key text includes its
	/// group name, so no two groups share a key.
	/// </summary>
	public static string ProductPage = "kUserSetting_ProductPage";
	public static string ProductLinkUrl = "kUserSetting_ProductLinkUrl";
	public static string ProductBtnConfirmImage = "kUserSetting_ProductBtnConfirmImage";
	public static string ProductBtnCloseImage = "kUserSetting_ProductBtnCloseImage";
	public static string ProductBgImage = "kUserSetting_ProductBgImage";

	// Price Dialog
	public static string PriceAppId = "kUserSetting_PriceAppId";
	public static string PricePage = "kUserSetting_PricePage";
	public static string PriceLinkUrl = "kUserSetting_PriceLinkUrl";
	public static string PriceBtnCloseImage = "kUserSetting_PriceBtnCloseImage";
	public static string PriceBtnConfirmImage = "kUserSetting_PriceBtnConfirmImage";
	public static string PriceBgImage = "kUserSetting_PriceBgImage";

	// Dialog
	public static string DialogRadioCheckedImage = "kUserSetting_DialogRadioCheckedImage";
	/// <summary>
	/// The Dialog group alone adds checked and default radio-button images next to its button and
	/// background keys.
	/// </summary>
	public static string DialogRadioDefaultImage = "kUserSetting_DialogRadioDefaultImage";
	public static string DialogBtnCloseImage = "kUserSetting_DialogBtnCloseImage";
	public static string DialogBgImage = "kUserSetting_DialogBgImage";
	public static string DialogBtnConfirmImage = "kUserSetting_DialogBtnConfirmImage";

	// Activity Dialog
	public static string ActivityBgImage = "kUserSetting_ActivityBgImage";

	// Invite Dialog
	public static string InviteUrl = "kUserSetting_InviteUrl";

	// New share dialog
	public static string DialogEnable = "kUserSetting_DialogEnable";

	// Vip banner
	public static string VipBannerLink = "kUserSetting_VipBannerLink";
	/// <summary>
	/// The banner pairs a link key with an image key, just as the Product and Price groups pair
	/// LinkUrl with BgImage.
	/// </summary>
	public static string VipBannerImage = "kUserSetting_VipBannerImage";

	// Pop over vip dialog
	public static string IsShowVipDialogCheck = "kUserSetting_IsShowVipDialogCheck";
}
