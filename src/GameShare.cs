/*
 * Builds a shareable PNG by putting a given background and a generated QR code onto UI images,
 * rendering m_camera off-screen and saving the central crop to disk. SyntheticGameShareImage is
 * the entry point: it stores the output location, creates the QR sprite, then starts the
 * StartRender coroutine, which reads the path fields when it saves. imgw and imgh give the target
 * image size and must be set before the call. The camera is switched on only for the capture and
 * off again at the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
public class GameShare : MonoBehaviour
{
    public Camera m_camera;
    public Image imgShare;
    private RenderTexture m_renderTexture;
    
    private float m_multiplyNum = 0;            
    public float imgw = 0;                  
    public float imgh = 0;

    public Image qrCodeimg;//二维码 
//黑幕背景
    public Image masekimg;
    private float narrow;
    string saveFileName;
    string savePath;
    // Start is called before the first frame update
    void Start()
    {

    }
    /// <summary>
    /// ZXing's Unity writer returns one Color32 per pixel, width times height entries, so the array
    /// fits SetPixels32 on a texture of the same size.
    /// </summary>
    private static Color32[] Encode(string textForEncoding, int width, int height)
    {
        var writer = new ZXing.BarcodeWriter
        {
            Format = ZXing.BarcodeFormat.QR_CODE,
            Options = new ZXing.QrCode.QrCodeEncodingOptions
            {
                Height = height,
                Width = width
            }
        };
        return writer.Write(textForEncoding);
    }
    public void CreatQrcodeImage(Image image)
    {
        // Both the QR matrix and the texture are 256 by 256, which gives the 65536 pixels
        // SetPixels32 expects.
        Texture2D encodedTexture = new Texture2D(256,256);
        string shareAppUrl = PlayerPrefs.GetString(UserDefaultKey.ShareAppUrl);
        // "channel_id=" is appended directly, so a stored share URL must already end with "?" or
        // "&". If no URL is stored, the fixed fallback replaces the whole string.
        string codeStr =  shareAppUrl + "channel_id=" + ApplicationUtil.GetChannelId();
        if(string.IsNullOrEmpty(shareAppUrl))
        {
            codeStr = "https://service.example/h5/share?channel_id="+ ApplicationUtil.GetChannelId();
        }
        var color32 = Encode(codeStr, encodedTexture.width, encodedTexture.height);
        encodedTexture.SetPixels32(color32);
        encodedTexture.Apply();

        image.transform.GetComponent<Image>().sprite = Sprite.Create(encodedTexture, new Rect(0, 0, encodedTexture.width, encodedTexture.height), new Vector2(0.5f, 0.5f));
    }

    /// <summary>
    /// bg becomes the share background sprite. savePath is later joined to fileName with no
    /// separator, so it needs a trailing one.
    /// </summary>
    public void SyntheticGameShareImage(Texture2D bg,string savePath,string fileName) {
        Sprite bgSprite = Sprite.Create(bg, new Rect(0, 0, bg.width, bg.height), new Vector2(0.5f, 0.5f));
        imgShare.transform.GetComponent<Image>().sprite = bgSprite;
        this.savePath = savePath;
        this.saveFileName = fileName;
        CreatQrcodeImage(qrCodeimg);//二维码
        StartCoroutine(StartRender(imgShare));

    }
    IEnumerator StartRender(Image ima)
    {
        m_camera.enabled = true;

        float showWidth = 0;
        float showHeight = 0;
        float showScale = 1; //图片显示对应的缩放倍率
        float startX = 0;  //从相机的哪个点开始截图
        float startY = 0;
        float getWidth = imgw; //共需要获取的宽度
        float getHeight = imgh;
        // When the camera is at least the image size, a centred imgw by imgh block is cut at
        // native size. For example, a 1920x1080 camera and a 1280x720 image give startX 320 and
        // startY 180.
        if (m_camera.pixelWidth >= imgw && m_camera.pixelHeight >= imgh) //相机宽高大于屏幕则正常截图
        {
            startX = (m_camera.pixelWidth - imgw)*0.5f;
            startY = (m_camera.pixelHeight - imgh)*0.5f;
            getWidth = imgw;
            getHeight = imgh;
        }
        else
        {
            float widthScale = m_camera.pixelWidth / imgw;
            showScale =m_camera.pixelHeight / imgh; //根据相机高度计算缩小比
            // For a 1080x1920 camera and a 1280x720 image, widthScale is 0.84375 and showScale is
            // 2.67, so this branch fits the width. showHeight is 1080*0.5625=607.5, startY is
            // 656.25, and the texture is truncated to 1080x607.
            if (widthScale < showScale) //若按高度缩小会出现宽度不足，则根据宽度重新计算缩小倍率
            {
                //按宽度缩小，宽度显示所有，高度截图
                var scaler = gameObject.GetComponent<UnityEngine.UI.CanvasScaler>();
                scaler.uiScaleMode = UnityEngine.UI.CanvasScaler.ScaleMode.ScaleWithScreenSize;
                scaler.matchWidthOrHeight = 0;
                // Waiting one frame lets the CanvasScaler re-layout the UI with the new match
                // value before the camera renders.
                yield return null;
                float ratio = imgh / imgw;

                showWidth = m_camera.pixelWidth;
                showHeight = showWidth * ratio;

                startX = 0;
                startY = (m_camera.pixelHeight - showHeight)* 0.5f;

                getWidth = showWidth;
                getHeight = showHeight;
            }
            else
            {
                //按高度缩小，宽度截图，高度显示所有
                var scaler = gameObject.GetComponent<UnityEngine.UI.CanvasScaler>();
                scaler.uiScaleMode = UnityEngine.UI.CanvasScaler.ScaleMode.ScaleWithScreenSize;
                scaler.matchWidthOrHeight = 1;
                yield return null;
                float ratio = imgw / imgh;
                showHeight = m_camera.pixelHeight;
                showWidth = showHeight * ratio;

                startX = (m_camera.pixelWidth - showWidth)* 0.5f;
                startY = 0;

                getWidth = showWidth;
                getHeight = showHeight;
            }
        }
        
        // The render texture is created once at the camera's first pixel size and reused by later
        // captures.
        if (m_renderTexture == null)
        {
            //创建一个离屏渲染目标
            m_renderTexture = new RenderTexture(m_camera.pixelWidth, m_camera.pixelHeight, 24);
            m_renderTexture.Create();
            m_camera.targetTexture = m_renderTexture;
        }
        m_camera.Render();
        RenderTexture.active = m_renderTexture;
        Texture2D texture = new Texture2D((int)getWidth, (int)getHeight, TextureFormat.ARGB32, true);
        texture.ReadPixels(new Rect(startX, startY, getWidth, getHeight), 0, 0);
         if (!Directory.Exists(this.savePath))
        {
            Directory.CreateDirectory(this.savePath);
        }
        // The file name is joined to savePath by plain concatenation.
        string imgPath = this.savePath + this.saveFileName;
        var bytes = texture.EncodeToPNG();
        System.IO.File.WriteAllBytes(imgPath, bytes);
        Destroy(texture);
        m_camera.enabled = false;
    }
}
