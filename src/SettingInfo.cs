/*
 * Maps the app settings response: server time, sharing text, audit and payment switches, service
 * contacts, credits, invite and VIP banner data, plus three nested groups. The product, price and
 * dialog groups are each read from their own sub-object using the same key names, such as
 * bg_image, btn_confirm_image and btn_close_image, so each group fills its own set of fields from
 * parallel keys. Flat keys are read first, then the nested groups, each looked up through
 * ContainsKey.
 */
using LitJson;

public class SettingInfo : IApiModel
{
    /// <summary>
    /// Server timestamp held as a 64-bit value, read from "server_time" with 0L as the default.
    /// </summary>
    public long ServerTime;
    public string ShareUrl;
    public string ShareImage;
    public string ShareTitle;
    public string ShareDescription;
    public int Auditing;
    /// <summary>
    /// Read from "payment_type", not from a key named after the field.
    /// </summary>
    public int PaymentShowType;
    public string ServiceEmail;
    public string ServiceWechat;
    /// <summary>
    /// Holds the string under "publicity_video".
    /// </summary>
    public string OpenVideo;
    /// <summary>
    /// Credit values for games and achievements, each an int read with 0 as the default.
    /// </summary>
    public int CreditGame;
    public int CreditAchievement;
    public int AllowGuest;
    /// <summary>
    /// CouponImage is an int read with GetInt from "coupon_image", not an image path.
    /// </summary>
    public int CouponImage;


    public string ProductAppId;
    public string ProductPage;
    public string ProductLinkUrl;
    public string ProductBgImage;
    public string ProductBtnConfirmImage;
    public string ProductBtnCloseImage;
    public string PriceAppId;
    public string PricePage;
    public string PriceLinkUrl;
    public string PriceBgImage;
    public string PriceBtnConfirmImage;
    public string PriceBtnCloseImage;


    public string DialogRadioCheckedImage;
    public string DialogRadioDefaultImage;
    public string DialogBtnCloseImage;
    public string DialogBgImage;
    public string DialogBtnConfirmImage;
    /// <summary>
    /// Read as an int from the dialog group's "enable" key, with 0 as the default.
    /// </summary>
    public int DialogEnable;

    public string ActivityBgImage;

    public string InviteUrl;
    public int EnableInvite;
    public string InviteShareImage;

    /// <summary>
    /// The VIP banner link and image sit at the top level, unlike the grouped product and price
    /// images.
    /// </summary>
    public string VipBannerLink;
    public string VipBannerImage;
    public void JsonMap(JsonData data)
    {
        this.ServerTime = JsonDataConverter.GetInt64(data, "server_time",0L);
        this.ShareUrl = JsonDataConverter.GetString(data, "share_url");
        this.ShareImage = JsonDataConverter.GetString(data, "share_image");
        this.ShareTitle = JsonDataConverter.GetString(data, "share_title");
        this.ShareDescription = JsonDataConverter.GetString(data, "share_description");
        this.Auditing = JsonDataConverter.GetInt(data, "auditing", 0);
        this.PaymentShowType = JsonDataConverter.GetInt(data, "payment_type", 0);
        this.ServiceEmail = JsonDataConverter.GetString(data, "service_email");
        this.ServiceWechat = JsonDataConverter.GetString(data, "service_wechat");
        this.OpenVideo = JsonDataConverter.GetString(data, "publicity_video");
        // InviteShareImage is read among the share fields, before the invite URL and flag further
        // down.
        this.InviteShareImage = JsonDataConverter.GetString(data, "invite_share_image");

        this.CreditGame = JsonDataConverter.GetInt(data, "credit_game", 0);
        this.CreditAchievement = JsonDataConverter.GetInt(data, "credit_achievement", 0);
        this.AllowGuest = JsonDataConverter.GetInt(data, "allow_guest", 0);
        this.CouponImage = JsonDataConverter.GetInt(data, "coupon_image", 0);
        this.InviteUrl = JsonDataConverter.GetString(data, "invite_url");
        this.EnableInvite = JsonDataConverter.GetInt(data, "enable_invite", 0);
        this.VipBannerLink = JsonDataConverter.GetString(data, "vip_banner_link");
        this.VipBannerImage = JsonDataConverter.GetString(data, "vip_banner_image");
        this.ActivityBgImage = JsonDataConverter.GetString(data, "activity_bg_image");

        // A missing "product" object gives a null node, and GetString then reads empty strings.
        JsonData product = data.ContainsKey("product") ? data["product"] : null;
        this.ProductAppId = JsonDataConverter.GetString(product, "app_id");
        this.ProductPage = JsonDataConverter.GetString(product, "page");
        this.ProductLinkUrl = JsonDataConverter.GetString(product, "link_url");
        this.ProductBgImage = JsonDataConverter.GetString(product, "bg_image");
        this.ProductBtnConfirmImage = JsonDataConverter.GetString(product, "btn_confirm_image");
        this.ProductBtnCloseImage = JsonDataConverter.GetString(product, "btn_close_image");

        // Same pattern as product: six keys from the "price" sub-object go into the Price fields.
        JsonData price = data.ContainsKey("price") ? data["price"] : null;
        this.PriceAppId = JsonDataConverter.GetString(price, "app_id");
        this.PricePage = JsonDataConverter.GetString(price, "page");
        this.PriceLinkUrl = JsonDataConverter.GetString(price, "link_url");
        this.PriceBgImage = JsonDataConverter.GetString(price, "bg_image");
        this.PriceBtnConfirmImage = JsonDataConverter.GetString(price, "btn_confirm_image");
        this.PriceBtnCloseImage = JsonDataConverter.GetString(price, "btn_close_image");


        // The dialog group has an int enable flag and radio checked and default images, and no
        // app_id, page or link_url.
        JsonData dialog = data.ContainsKey("dialog") ? data["dialog"] : null;
        this.DialogEnable = JsonDataConverter.GetInt(dialog, "enable", 0);
        this.DialogBgImage = JsonDataConverter.GetString(dialog, "bg_image");
        this.DialogRadioCheckedImage = JsonDataConverter.GetString(dialog, "radio_checked_image");
        this.DialogRadioDefaultImage = JsonDataConverter.GetString(dialog, "radio_default_image");
        this.DialogBtnConfirmImage = JsonDataConverter.GetString(dialog, "btn_confirm_image");
        this.DialogBtnCloseImage = JsonDataConverter.GetString(dialog, "btn_close_image");
    }
}
