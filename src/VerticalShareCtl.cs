/*
 * Builds a share image. SaveImage loads the image whose path is stored under InviteShareImage,
 * copies its sprite pixels into a new texture, stamps the QR texture near the lower-right corner
 * and writes the result as a PNG under persistentDataPath/GameShare. TextureOverlay composites
 * pixel by pixel into the background texture. ReSetTextureSize scales a texture through a
 * RenderTexture and is not called by SaveImage.
 */
using UnityEngine;
using System.IO;
using UnityEngine.Video;
using UnityEngine.UI;

public class VerticalShareCtl : MonoBehaviour
{
    public enum WaterMarkConrner
    {
        uperLeft,           // 左上角      
        uperRight,          //右上角
        lowerLeft,          // 左下角
        lowerRight,         // 右下角
    } 
    public void SaveImage(Texture2D qrcoce)
    {
        string path = PlayerPrefs.GetString(UserDefaultKey.InviteShareImage);
        StartCoroutine(AsyncImageBehaviour.Instance.SetImageBlock(path, delegate (Sprite sp) {

            // The pixels are read from textureRect, so only the sprite's own region of its source
            // texture is copied.
            var texture = new Texture2D((int)sp.rect.width, (int)sp.rect.height);
            Color[] pixels = sp.texture.GetPixels((int)sp.textureRect.x,(int)sp.textureRect.y,
                                      (int)sp.textureRect.width,
                                      (int)sp.textureRect.height);

            texture.SetPixels(pixels);
            texture.Apply();
            // For example, with a 750×1334 background and a 200×200 QR image, offsetX = 750 - 200
            // - 80 = 470 and offsetY = 130, counted from the bottom edge because Unity texture
            // rows start at the bottom.
            OutputRt(TextureOverlay(texture, qrcoce, WaterMarkConrner.lowerRight, new Vector2(80, 130)));
        }));

    }
    //透明重置尺寸
    public static Texture2D ReSetTextureSize(Texture2D tex, int width, int height)
    {
        RenderTexture rt = new RenderTexture(width, height, 24, RenderTextureFormat.ARGB32);
        rt.Create();
        Graphics.SetRenderTarget(rt);
        GL.PushMatrix();
        // Clearing to Color.clear leaves any area the quad does not cover fully transparent.
        GL.Clear(true, true, Color.clear);
        GL.PopMatrix();
        Material material = new Material(Shader.Find("Unlit/Transparent"));
        material.mainTexture = tex;
        //将material渲染到rt上
        Graphics.SetRenderTarget(rt);
        GL.PushMatrix();
        // LoadOrtho maps 0..1 onto the whole target, so the unit quad stretches the source texture
        // to width × height.
        GL.LoadOrtho();
        material.SetPass(0);
        GL.Begin(GL.QUADS);
        //左下角

        GL.TexCoord2(0, 0);
        GL.Vertex3(0, 0, 0);
        GL.TexCoord2(0, 1);
        GL.Vertex3(0, 1, 0);
        GL.TexCoord2(1, 1);
        GL.Vertex3(1, 1, 0);
        GL.TexCoord2(1, 0);
        GL.Vertex3(1, 0, 0);
        GL.End();
        GL.PopMatrix();

        Texture2D result = new Texture2D(rt.width, rt.height, TextureFormat.ARGB32, false);
        //读完像素  
        RenderTexture.active = rt;
        // ReadPixels reads from RenderTexture.active, which is why active is set just before this
        // call and reset afterwards.
        result.ReadPixels(new Rect(0, 0, result.width, result.height), 0, 0);
        result.Apply();
        RenderTexture.active = null;
        Destroy(rt);
        Destroy(material);

        return result;

    }
    //把upTeture覆盖到backTexture  
    public static Texture2D TextureOverlay(Texture2D backTextrue, Texture2D upTeture, WaterMarkConrner w, Vector2 dis)
    {

        // upcolor starts as the QR pixels in row-major order, indexed width * y + x, and is
        // patched below before being written back.
        Color[] upcolor = upTeture.GetPixels();
        int offsetX = 0;
        int offsetY = 0;

        switch (w)
        {
            case WaterMarkConrner.lowerLeft:
                offsetX = (int)dis.x;
                offsetY = (int)dis.y;
                break;
            case WaterMarkConrner.lowerRight:
                offsetX = backTextrue.width - upTeture.width - (int)dis.x;
                offsetY = (int)dis.y;
                break;
            case WaterMarkConrner.uperLeft:
                offsetX = (int)dis.x;
                offsetY = backTextrue.height - upTeture.height - (int)dis.y;
                break;
            case WaterMarkConrner.uperRight:
                offsetX = backTextrue.width - upTeture.width - (int)dis.x;
                offsetY = backTextrue.height - upTeture.height - (int)dis.y;
                break;
        }
        for (int x = 0; x < upTeture.width; x++)
        {
            for (int y = 0; y < upTeture.height; y++)
            {
                int x_Index = x + offsetX;
                int y_Index = y + offsetY;
                ////针对png 透明部分进行处理  
                if (upTeture.GetPixel(x, y).a == 0)
                {
                    // A fully transparent QR pixel takes the background color underneath it.
                    Color bgcolor = backTextrue.GetPixel(x + offsetX, y + offsetY);
                    upcolor[upTeture.width * y + x] = bgcolor;
                }
                else if (upTeture.GetPixel(x, y).a < 0.5)
                {
                    Color bgcolor = backTextrue.GetPixel(x + offsetX, y + offsetY);
                    // Pixels with alpha from 0.5 upward keep their QR color. For a white opaque
                    // background under (0,0,0,0.4), the result is ((1,1,1,1) + (0,0,0,0.24)) / 2 =
                    // (0.5,0.5,0.5,0.62).
                    upcolor[upTeture.width * y + x] = (bgcolor * bgcolor.a + upTeture.GetPixel(x, y) * (1 - upTeture.GetPixel(x, y).a)) / 2;
                }

            }

        }

        // The patched block replaces the region at the offset in one call, and Apply uploads it.
        backTextrue.SetPixels(offsetX, offsetY, upTeture.width, upTeture.height, upcolor);
        backTextrue.Apply();

        // The background texture is modified in place, and that same instance is returned.
        return backTextrue;
    }

    public static void OutputRt(Texture2D png, int idx = 0)
    {


        // 写png文件  
        byte[] dataPng = png.EncodeToPNG();

        // The file name is fixed, so each call replaces the previous share image.
        string path = "/GameShare/gift.png";

        string strSaveFile =Application.persistentDataPath + path;
        // The folder is created on first use, because File.Open does not create missing
        // directories.
        if (!Directory.Exists(Application.persistentDataPath + "/GameShare"))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/GameShare");
        }
  


        Debug.Log("strSaveFile->" + strSaveFile);
        // Create truncates an older file, so a shorter PNG leaves none of its bytes behind.
        FileStream fsPng = File.Open(strSaveFile, FileMode.Create);
        fsPng.Write(dataPng, 0, dataPng.Length);
        fsPng.Flush();
        fsPng.Close();

    

        png = null;
        RenderTexture.active = null;
    }



    void Update()
    {

    }
}
