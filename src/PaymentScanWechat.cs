/*
 * Renders a payment string as a QR code sprite and closes its own panel. SetOrCodeData stores the
 * string and draws it at once, so imgQrcode must already be assigned. CheckPay runs ScanCallBack,
 * then destroys the panel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;

/// <summary>
/// 微信扫码支付界面
/// </summary>
public class PaymentScanWechat : MonoBehaviour
{
    public Action ScanCallBack; //支付成功的回调
    public Image imgQrcode;//二维码图片
    private string QrCodeData;//二维码数据

    /// <summary>
    /// 用二维码数据
    /// </summary>
    /// <param name="codeData">Code data.</param>
    public void SetOrCodeData(string codeData)
    {
        QrCodeData = codeData;
        CreatQrcodeImage(imgQrcode);
    }

    /// <summary>
    /// 点击关闭支付界面
    /// </summary>
    public void CloseClick()
    {
        DestroyImmediate(gameObject);
    }

    /// <summary>
    /// 查询是否支付成功
    /// </summary>
    public void CheckPay()
    {
        // ScanCallBack is invoked with no null check, so it must be set before CheckPay runs. The
        // panel is destroyed only after the callback returns.
        ScanCallBack();
        CloseClick();
    }


    private static Color32[] Encode(string textForEncoding, int width, int height)
    {

        var writer = new BarcodeWriter
        {
            Format = BarcodeFormat.QR_CODE,
            Options = new QrCodeEncodingOptions
            {
                Height = height,
                Width = width
            }
        };
        // ZXing returns one Color32 per pixel, width times height entries.
        return writer.Write(textForEncoding);
    }

    /// <summary>
    /// 生成二维码图片
    /// </summary>
    /// <param name="image">Image.</param>
    public void CreatQrcodeImage(Image image)
    {
        Texture2D texture = new Texture2D(256, 256);
        // For the 256 by 256 texture this is 65536 colours, the exact count SetPixels32 expects.
        Color32[] color32 = Encode(QrCodeData, texture.width, texture.height);
        texture.SetPixels32(color32);
        // Apply uploads the new pixels; without it the sprite would not show the code.
        texture.Apply();
        Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        image.transform.GetComponent<Image>().sprite = sprite;
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
