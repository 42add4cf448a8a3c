/*
 * Maps a checkout response into prices, subscription tiers, VIP status, share and coupon flags,
 * and a list of goods. Only the base and iOS prices are parsed as floats; tier, VIP and share
 * prices stay as the strings received. JsonMap reads the flat keys first and then builds one
 * GoodsInfo per element of the "goods" array, each of which parses its own element.
 */
using LitJson;
using System.Collections.Generic;

public class CheckoutInfo : IApiModel
{
    public float price;//原价
    public float apple_price;//ios原价
    public string vip_raw_price;//机构原价
    public string price_label;//价格说明
    public string checkout_bottom_image;
    public string InAppProductId;
    public string InAppProductType;
    public string MonthRawPrice;
    public string MonthPrice;
    public string MonthLabel;
    public string QuarterRawPrice;
    public string QuarterPrice;
    public string QuarterLabel;
    public string PermanentRawPrice;
    public string PermanentPrice;
    public string PermanentLabel;
    public int Vip;//是否是vip， 0-否，1-是
    public string VipExpireAt;//vip过期时间
    public string VipType; //vip类型， 半年或年费
    public string SharePrice;//分享价
    public int ShareFinish;//是否已分享
    /// <summary>
    /// 是否是优惠码，0-否，1-是
    /// </summary>
    public int CoverCode;
    public string CoverTip;
    public string VipBannerImage;
    /// <summary>
    /// Starts as an empty list, so it is not null before mapping; JsonMap appends rather than
    /// clears, so mapping twice onto one instance repeats the goods.
    /// </summary>
    public List<GoodsInfo> Goods = new List<GoodsInfo>();

    public void JsonMap(JsonData data)
    {
        this.price = JsonDataConverter.GetFloat(data, "price", 0f);
        // The iOS price is read from "apple_product_price", not from a key named after the field.
        this.apple_price = JsonDataConverter.GetFloat(data, "apple_product_price", 0f);
        this.vip_raw_price = JsonDataConverter.GetString(data, "vip_raw_price");
        this.price_label = JsonDataConverter.GetString(data, "price_label");
        this.checkout_bottom_image = JsonDataConverter.GetString(data, "checkout_bottom_image");

        this.InAppProductId = JsonDataConverter.GetString(data, "in_app_product_id");
        this.InAppProductType = JsonDataConverter.GetString(data, "in_app_product_type");
        this.MonthRawPrice = JsonDataConverter.GetString(data, "month_raw_price");
        this.MonthPrice = JsonDataConverter.GetString(data, "month_price");
        this.MonthLabel = JsonDataConverter.GetString(data, "month_label");
        this.QuarterRawPrice = JsonDataConverter.GetString(data, "quarter_raw_price");
        this.QuarterPrice = JsonDataConverter.GetString(data, "quarter_price");
        this.QuarterLabel = JsonDataConverter.GetString(data, "quarter_label");
        this.PermanentRawPrice = JsonDataConverter.GetString(data, "permanent_raw_price");
        this.PermanentPrice = JsonDataConverter.GetString(data, "permanent_price");
        this.PermanentLabel = JsonDataConverter.GetString(data, "permanent_label");


        // 0 is passed as the default for these flags, which is their "no" value.
        this.Vip = JsonDataConverter.GetInt(data, "vip", 0);
        this.VipExpireAt = JsonDataConverter.GetString(data, "vip_expire_at");
        this.VipType = JsonDataConverter.GetString(data, "vip_type");
        this.SharePrice = JsonDataConverter.GetString(data, "share_price");
        this.ShareFinish = JsonDataConverter.GetInt(data, "share_finish", 0);

        this.CoverCode = JsonDataConverter.GetInt(data, "cover_code", 0);
        this.CoverTip = JsonDataConverter.GetString(data, "cover_tip");
        this.VipBannerImage = JsonDataConverter.GetString(data, "vip_banner_image");

        // Only an array node is iterated; a null node or a non-array value under "goods" leaves
        // Goods as it was.
        JsonData goodsData = data["goods"];
        if (goodsData != null && goodsData.IsArray)
        {
            for (var i = 0; i < goodsData.Count; i++)
            {
                // Each element gets a fresh GoodsInfo that maps its own fields, and Add keeps the
                // array order in Goods.
                GoodsInfo model = new GoodsInfo();
                model.JsonMap(goodsData[i]);
                this.Goods.Add(model);
            }
        }
    }

    /// <summary>
    /// 产品列表
    /// </summary>
    public class GoodsInfo : IApiModel
    {
        /// <summary>
        /// One purchasable option from the "goods" array; every field, including price and the
        /// discount-image flag, is kept as a raw string.
        /// </summary>
        public string image;
        public string price;
        public string orderType;
        public string type;
        public string tip;
        public string discountImage;
        public string showDiscountImage;

        public void JsonMap(JsonData jsonData)
        {
            this.image = JsonDataConverter.GetString(jsonData, "image");
            this.price = JsonDataConverter.GetString(jsonData, "price");
            // The JSON key is "order_type"; the value is stored as a string without any check.
            this.orderType = JsonDataConverter.GetString(jsonData, "order_type");
            this.type = JsonDataConverter.GetString(jsonData, "type");
            this.tip = JsonDataConverter.GetString(jsonData, "tip");
            this.discountImage = JsonDataConverter.GetString(jsonData, "discount_image");
            // show_discount_image is kept as a string rather than parsed to a bool, so callers
            // compare its text.
            this.showDiscountImage = JsonDataConverter.GetString(jsonData, "show_discount_image");

        }
    }


}
