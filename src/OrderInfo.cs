/*
 * Base order payload for the payment-specific subclasses, which call this JsonMap first and then
 * read their own keys.
 */
using LitJson;
using UnityEngine;

public class OrderInfo : IApiModel
{
    public string UserId;
    public float Amount;
    public string OrderId;
    public string paymentName;
    public string productName;
    public string notifyUrl;
    public string InAppProductId;
    public string InAppProductType;
    /// <summary>
    /// Virtual so the Alipay, Apple and Huaweo order types can extend it; Amount is read as a float
    /// with 0 as the default.
    /// </summary>
    public virtual void JsonMap(JsonData data)
    {
        this.UserId = JsonDataConverter.GetString(data, "user_id");
        this.Amount = JsonDataConverter.GetFloat(data, "amount", 0f);
        this.paymentName = JsonDataConverter.GetString(data, "payment_name");
        this.OrderId = JsonDataConverter.GetString(data, "order_id");

        this.productName = JsonDataConverter.GetString(data, "product_name");
        this.notifyUrl = JsonDataConverter.GetString(data, "notify_url");
        this.notifyUrl = JsonDataConverter.GetString(data, "notify_url");
        // The in-app product id and type use the same keys as CheckoutInfo.
        this.InAppProductId = JsonDataConverter.GetString(data, "in_app_product_id");
        this.InAppProductType = JsonDataConverter.GetString(data, "in_app_product_type");
    }
}
