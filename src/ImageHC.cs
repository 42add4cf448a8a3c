/*
 * Builds a share picture by laying out UI images and text in front of a dedicated camera and
 * reading that camera's output back into a texture. Each public entry point first fills its
 * elements: a QR code made from a stored link, a passed-in texture, or the avatar, nickname and
 * date. It then either keeps img at the design size imgw × imgh or shrinks it to fit the camera,
 * and finally calls StartRender. The aspect ratio in m_multiplyNum and the fit scale in narrow are
 * shared fields that each call overwrites.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
//图片合成
public class ImageHC:MonoBehaviour {
    /// <summary>
    /// Must see the composed elements; StartRender enables it and points its output at
    /// m_renderTexture.
    /// </summary>
    public Camera m_camera;                                                //摄像机
    public UnityEngine.UI.Image img;                                //生成的图片
    /// <summary>
    /// Created by the first StartRender call at the camera's pixel size of that moment, then reused
    /// for every later render.
    /// </summary>
    private RenderTexture m_renderTexture;                        //渲染
    /// <summary>
    /// imgh / imgw, recomputed by each entry point before sizing.
    /// </summary>
    private float m_multiplyNum;                                //高宽比
    /// <summary>
    /// Together with imgh this is the design size, used unchanged only when the camera is larger in
    /// both directions.
    /// </summary>
    public float imgw;                                            //单个图片长度
    public float imgh;                                            //单个图片高度
    public Text nameText;                                        //标题文本
    public Text dateText;                                        //日期文本
    public Text desText;                                        //描述文本
    public Image qrCodeimg;                                        //二维码
    public Image masekimg;                                        //遮罩
    public Image headimg;                                        //头像
    public Image headmasekimg;                                    //头像遮罩
    public string syntheticImgName;
    /// <summary>
    /// Design-to-camera scale from the last call that took a shrink branch; calls that keep the
    /// design size leave it as it was.
    /// </summary>
    private float narrow;
    public int shareType = 0;
  // Use this for initialization
  void Start()
    {
       
    }

    //生成二维码texture
    static Color32[] Encode(string textForEncoding, int width, int height)
    {
        // The writer renders a QR symbol at the requested width × height and returns one Color32
        // per pixel, so the result fits SetPixels32 of a texture of that same size.
        var writer = new ZXing.BarcodeWriter { Format = ZXing.BarcodeFormat.QR_CODE, Options = new ZXing.QrCode.QrCodeEncodingOptions { Height = height, Width = width } };
        return writer.Write(textForEncoding);
    }
    //显示二维码
    public void CreatQrcodeImage(UnityEngine.UI.Image image)
    {
        // The texture's own width and height are passed to Encode, so the pixel array length
        // matches what SetPixels32 needs for this 256 × 256 texture.
        var encoded = new Texture2D(256, 256);
        string url = PlayerPrefs.GetString(UserDefaultKey.ShareAppUrl);
        // An absent or empty stored link falls back to the fixed address below.
        if(string.IsNullOrEmpty(url))
        {
            url = "https://share.example/h5/share";
        }

        Color32[] qrColor = Encode(url, encoded.width, encoded.height);
        encoded.SetPixels32(qrColor);
        // Apply uploads the written pixels; the sprite below is built on the uploaded texture.
        encoded.Apply();
        // The sprite covers the whole texture with a centre pivot and replaces the given image's
        // sprite.
        image.transform.GetComponent<UnityEngine.UI.Image>().sprite = Sprite.Create(encoded, new Rect(0, 0, encoded.width, encoded.height), new Vector2(0.5f, 0.5f));
    }
    //游戏结算生成图片
    public void SyntheticGameShareImage(Texture2D bg)
    {
        // The QR code is set before sizing and rendering, so it appears in the captured picture.
        CreatQrcodeImage(qrCodeimg);
        m_multiplyNum = imgh / imgw;
        // The comparison is strict, so a camera exactly as wide or as tall as the design goes to
        // the shrink branch, where narrow then works out to 1 for that side.
        if (m_camera.pixelWidth > imgw && m_camera.pixelHeight > imgh)
        {
            img.GetComponent<RectTransform>().sizeDelta = new Vector2(imgw, imgh);
        }
        else
        {
            // Fit to the camera width first and switch to a height fit if that overflows; e.g.
            // imgw 750, imgh 1334, camera 720 × 1280: narrowH = 720 × 1.7787 = 1280.6 > 1280, so
            // narrowH = 1280, narrowW = 1280 / 1.7787 ≈ 719.6 and narrow = 1280 / 1334 ≈ 0.9595.
            float narrowW = m_camera.pixelWidth;
            float narrowH = m_camera.pixelWidth * m_multiplyNum;
            narrow = narrowW / imgw;
            if (narrowH > m_camera.pixelHeight)
            {
                narrowH = m_camera.pixelHeight;
                narrowW = m_camera.pixelHeight / m_multiplyNum;
                narrow = narrowH / imgh;
            }
            // In this entry point only the picture is resized; the positions and scales of the
            // other elements are left as they are.
            img.GetComponent<RectTransform>().sizeDelta = new Vector2(narrowW, narrowH);
        }
        StartRender(img);
    }
    //礼物分享生成图片
    public void SyntheticGiftShareImage(Texture2D t)
    {

        // The passed texture is shown in the QR code slot as is; nothing is generated here.
        qrCodeimg.transform.GetComponent<UnityEngine.UI.Image>().sprite = Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f));
        m_multiplyNum = imgh / imgw;
        if (m_camera.pixelWidth > imgw && m_camera.pixelHeight > imgh)
        {
            img.GetComponent<RectTransform>().sizeDelta = new Vector2(imgw, imgh);
        }
        else
        {
            float narrowW = m_camera.pixelWidth;
            float narrowH = m_camera.pixelWidth * m_multiplyNum;
            narrow = narrowW / imgw;
            if (narrowH > m_camera.pixelHeight)
            {
                narrowH = m_camera.pixelHeight;
                narrowW = m_camera.pixelHeight / m_multiplyNum;
                narrow = narrowH / imgh;
            }
            // Offsets are divided by the scale an earlier call left before they are multiplied by
            // narrow, so calling this again on the same objects scales from the design layout.
            masekimg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(masekimg.GetComponent<RectTransform>().anchoredPosition3D.x* narrow / masekimg.GetComponent<RectTransform>().localScale.x, masekimg.GetComponent<RectTransform>().anchoredPosition3D.y* narrow / masekimg.GetComponent<RectTransform>().localScale.y, 0);
            headmasekimg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(headmasekimg.GetComponent<RectTransform>().anchoredPosition3D.x* narrow / headmasekimg.GetComponent<RectTransform>().localScale.x, headmasekimg.GetComponent<RectTransform>().anchoredPosition3D.y* narrow / headmasekimg.GetComponent<RectTransform>().localScale.y, 0);

            // Scales are written only after both positions, because the position formulas above
            // read the scale from the previous call; the z scale is set to 0.
            masekimg.GetComponent<RectTransform>().localScale = new Vector3(narrow, narrow, 0);
            headmasekimg.GetComponent<RectTransform>().localScale = new Vector3(narrow, narrow, 0);
            img.GetComponent<RectTransform>().sizeDelta = new Vector2(narrowW, narrowH);
        }
        StartRender(img);
    }
    //合成分享图片
    public void SyntheticShareImage(Texture2D t,Texture2D bg)
    {
        // The avatar link is read before the coroutine starts, and the layout and render all run
        // in the callback, so the picture is captured only after the avatar fetch has finished.
        string url = Membership.Instance.Avatar;
        StartCoroutine(AsyncImageBehaviour.Instance.SetImageBlock(url, (sp) =>
        {
            headimg.sprite = sp;
            // With an empty link, the bundled default avatar replaces whatever sprite came back,
            // if that resource loads; otherwise sp stays.
            if (string.IsNullOrEmpty(url))
            {
                Sprite tempSp = Resources.Load<Sprite>("Sprites/Setting/avatar6");
                if(tempSp!=null)
                {
                    headimg.sprite = tempSp;
                }
            }



            qrCodeimg.transform.GetComponent<UnityEngine.UI.Image>().sprite = Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f));
            // bg becomes the sprite of img, the element whose size and rect drive the render.
            img.transform.GetComponent<UnityEngine.UI.Image>().sprite = Sprite.Create(bg, new Rect(0, 0, bg.width, bg.height), new Vector2(0.5f, 0.5f));
            nameText.text = Membership.Instance.Nickname;
            // Local year, month and day are joined without zero padding, so the fifth day shows as
            // 5, not 05.
            string dateStr = DateTime.Now.Year + "年" + DateTime.Now.Month + "月" + DateTime.Now.Day + "日";
            Debug.Log("dateStr~>" + dateStr);
            dateText.text = dateStr;
            m_multiplyNum = imgh / imgw;
            if (m_camera.pixelWidth > imgw && m_camera.pixelHeight > imgh)
            {
                img.GetComponent<RectTransform>().sizeDelta = new Vector2(imgw, imgh);
                Debug.Log("SyntheticShareImage design size");
            }
            else
            {
                Debug.Log("SyntheticShareImage scaled to camera");
                float narrowW = m_camera.pixelWidth;
                float narrowH = m_camera.pixelWidth * m_multiplyNum;
                narrow = narrowW / imgw;
                if (narrowH > m_camera.pixelHeight)
                {
                    narrowH = m_camera.pixelHeight;
                    narrowW = m_camera.pixelHeight / m_multiplyNum;
                    narrow = narrowH / imgh;
                }
                // Positions are scaled by the same factor as the image so text and masks stay at
                // the same relative spot on the smaller picture; z is forced to 0. The scale an
                // earlier call left is divided out first, so a second share does not shrink again.
                nameText.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(nameText.GetComponent<RectTransform>().anchoredPosition3D.x * narrow / nameText.GetComponent<RectTransform>().localScale.x, nameText.GetComponent<RectTransform>().anchoredPosition3D.y * narrow / nameText.GetComponent<RectTransform>().localScale.y, 0);
                dateText.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(dateText.GetComponent<RectTransform>().anchoredPosition3D.x * narrow / dateText.GetComponent<RectTransform>().localScale.x, dateText.GetComponent<RectTransform>().anchoredPosition3D.y * narrow / dateText.GetComponent<RectTransform>().localScale.y, 0);
                desText.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(desText.GetComponent<RectTransform>().anchoredPosition3D.x * narrow / desText.GetComponent<RectTransform>().localScale.x, desText.GetComponent<RectTransform>().anchoredPosition3D.y * narrow / desText.GetComponent<RectTransform>().localScale.y, 0);
                masekimg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(masekimg.GetComponent<RectTransform>().anchoredPosition3D.x * narrow / masekimg.GetComponent<RectTransform>().localScale.x, masekimg.GetComponent<RectTransform>().anchoredPosition3D.y * narrow / masekimg.GetComponent<RectTransform>().localScale.y, 0);
                headmasekimg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(headmasekimg.GetComponent<RectTransform>().anchoredPosition3D.x * narrow / headmasekimg.GetComponent<RectTransform>().localScale.x, headmasekimg.GetComponent<RectTransform>().anchoredPosition3D.y * narrow / headmasekimg.GetComponent<RectTransform>().localScale.y, 0);

                // All five scales are set after all five positions, because each position formula
                // divides by the scale that is still in place from the previous call.
                nameText.GetComponent<RectTransform>().localScale = new Vector3(narrow, narrow, 0);
                dateText.GetComponent<RectTransform>().localScale = new Vector3(narrow, narrow, 0);
                desText.GetComponent<RectTransform>().localScale = new Vector3(narrow, narrow, 0);
                masekimg.GetComponent<RectTransform>().localScale = new Vector3(narrow, narrow, 0);
                headmasekimg.GetComponent<RectTransform>().localScale = new Vector3(narrow, narrow, 0);
                img.GetComponent<RectTransform>().sizeDelta = new Vector2(narrowW, narrowH);
            }
            // Rendering is started inside the callback, so it sees the avatar, texts and sizes set
            // above.
            StartRender(img);
        }));

   
    }

    /* --输出图片-- */
    private string StartRender(UnityEngine.UI.Image ima)
    {
        // Render below draws through the camera into its target texture.
        m_camera.enabled = true;
        Debug.Log("StartRender");

        // The image's rect, sized by the caller just before, gives the width and height of the
        // block to read back.
        Rect rect = ima.GetComponent<RectTransform>().rect;
        rect.width *= 1;
        rect.height *= 1;
        //渲染纹理的长宽等于相机的像素长宽
        if (m_renderTexture == null)
        {
            // 24-bit depth buffer; because it is made only once, later changes to the camera's
            // pixel size do not resize it.
            m_renderTexture = new RenderTexture(m_camera.pixelWidth, m_camera.pixelHeight, 24);
            m_renderTexture.Create();
            m_camera.targetTexture = m_renderTexture;
        }
        //绘制相机
        m_camera.Render();
        //输出图片	
        RenderTexture.active = m_renderTexture;
        Texture2D shareimg = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGBA32, true);
        // Copies the block that starts at the lower-left corner of the render texture; parts of
        // the view outside rect.width × rect.height are not captured.
        shareimg.ReadPixels(new Rect(0, 0, shareimg.width, shareimg.height), 0, 0);
        Destroy(shareimg);
        string path = "";

        Debug.Log("path->" + path);
        return path;
    }

    // Update is called once per frame
    void Update()
    {

    }


}
