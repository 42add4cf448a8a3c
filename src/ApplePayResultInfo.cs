/*
 * Serializable holder pairing a user and an order with a purchase receipt.
 */
using System;

[Serializable]
public class ApplePayResultInfo  {
    public string UserId;
    public string OrderId;
    public string Receipt;
}
