/*
 * Loads pictures from URLs into UI Image components through one lazily created instance that
 * survives scene loads, and keeps a PNG copy of each download in a cache folder. SetImage shows a
 * placeholder and records the URL on the Image. It then starts either a web download that also
 * writes the cache file, or a read of the cached file through a file URL. Both coroutines check
 * the recorded URL before assigning, so only the latest request for each Image is shown.
 * SetImageBlock follows the same cache-or-download path but hands the sprite, or null, to a
 * callback for use in the caller's own coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;
using Object = System.Object;

/// <description>
/// 单例方式异步下载图片。
/// </description>

/// <usage>
/// Json数据中属性为要加载的图片资源的url，执行如下代码:
/// AsyncImageBehaviour.Instance.SetImage(url.data, image);
/// 当访问没有图片的时候，可以在参数中指定图片名称，如下：
/// AsyncImageBehaviour.Instance.SetImage(url, image, "head_no_login");
/// </usage>

public class AsyncImageBehaviour : MonoBehaviour
{
     public string path
    {
        // Rebuilt on every read from PathHelper's save directory; every cache file path is this
        // folder plus GetFileName(url).
        get {return PathHelper.GetSaveDirectory() + "ImageCache/";}
    }
    //默认没有图片的图片展示
    public Sprite placeholder;
    // The URL last asked for on each Image, so an older download that ends later does not replace
    // the newer picture.
    private Dictionary<Image, string> imageUrls = new Dictionary<Image, string>();
    /// <summary>
    /// Set only by the Instance getter; nothing here clears it.
    /// </summary>
    private static AsyncImageBehaviour _instance;
    
    public static AsyncImageBehaviour GetInstance()
    {
        return Instance;
    }
    public static AsyncImageBehaviour Instance
    {
        get
        {
            // Unity's overloaded null check also treats a destroyed instance as missing, so a new
            // GameObject and component are made then; Init runs once per creation so the cache
            // folder exists before the first load.
            if (_instance == null)
            {
                var go = new GameObject("AsyncImageBehaviour");
                _instance = go.AddComponent<AsyncImageBehaviour>();
                DontDestroyOnLoad(go);
                _instance.Init();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Creates the cache folder if absent and swallows any failure. It returns true either way, so
    /// callers learn of a failed create only through the Directory.Exists checks at the top of
    /// SetImage and SetImageBlock.
    /// </summary>
    public bool Init()
    {
        if (!Directory.Exists(path))
        {
            try
            {
                Directory.CreateDirectory(path);
            }
            catch (Exception e)
            {
            }
        }

        return true;
    }
    
    /// <summary>
    /// 同步加载图片
    /// </summary>
    /// <param name="url"></param>
    /// <param name="callback"></param>
    /// <returns></returns>
    public IEnumerator SetImageBlock(string url, Action<Sprite> callback)
    {
        // Without the cache folder nothing is requested, and the caller gets null at once.
        if (!Directory.Exists(path))
        {
            callback(null);
            yield break;
        }
        

        if (string.IsNullOrEmpty(url))
        {
            callback(null);
            yield break;
        }
        
        if (!File.Exists(path + GetFileName(url)))
        {
            using (var request = new UnityWebRequest(url))
            {
                var downLoadTextureHandler = new DownloadHandlerTexture(true);
                request.downloadHandler = downLoadTextureHandler;
                yield return request.SendWebRequest();
                // On a failed request the callback gets null.
                if (string.IsNullOrEmpty(request.error))
                {
                    var texture = downLoadTextureHandler.texture;
                    try
                    {
                        // The texture is re-encoded to PNG before saving, so the cached file
                        // matches its .png name whatever the server sent; a failed write is only
                        // logged and the sprite is still delivered.
                        byte[] bytes = texture.EncodeToPNG();
                        File.WriteAllBytes(path + GetFileName(url), bytes);
                    }
                    catch (Exception e)
                    {
                        Debug.Log("Exception=" + e.Message);
                    }

                    // The sprite covers the whole texture with its pivot at the bottom-left corner
                    // (0,0).
                    var sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height),
                        new Vector2(0f, 0f));

                    if (sprite != null)
                    {
                        callback(sprite);
                    }
                }
                else
                {
                    callback(null);
                }
            }
        }
        else
        {
            // A cached file is read back through UnityWebRequest, so the local path is turned into
            // a file URL first.
            string localPath = PathHelper.AddFileProtocol(path + GetFileName(url));
            using (var request = new UnityWebRequest(localPath))
            {
                var downLoadTextureHandler = new DownloadHandlerTexture(true);
                request.downloadHandler = downLoadTextureHandler;
                yield return request.SendWebRequest();
                if (string.IsNullOrEmpty(request.error))
                {
                    var texture = downLoadTextureHandler.texture;
                    var sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height),
                        new Vector2(0f, 0f));
                    callback(sprite);
                }
                else
                {
                    callback(null);
                }
            }
        }
    }

    public void SetImage(string url, Image image, string placeholderName = null)
    {
        if (!Directory.Exists(path))
        {
            return;
        }
        
        // A named placeholder loaded from Resources replaces the placeholder field itself, so
        // later calls made without a name keep showing it.
        if (!String.IsNullOrEmpty(placeholderName))
        {
            placeholder = Resources.Load<Sprite>(placeholderName);
        }
        
        //设置默认加载图片
        if (placeholder != null && image != null)
        {
            image.sprite = placeholder;
        }

        if (image != null)
        {
            // Recorded before the empty-URL check, so an empty URL still makes any download still
            // running for this Image discard its result.
            imageUrls[image] = url;
        }

        if (string.IsNullOrEmpty(url))
        {
            return;
        }

        if (!File.Exists(path + GetFileName(url)))
        {
            StartCoroutine(DownloadImage(url, image));
        }
        else
        {
            StartCoroutine(LoadLocalImage(url, image));
        }
    }

    private  IEnumerator DownloadImage(string url, Image image)
    {
        using (var request = new UnityWebRequest(url))
        {
            var downLoadTextureHandler = new DownloadHandlerTexture(true);
            request.downloadHandler = downLoadTextureHandler;
            yield return request.SendWebRequest();
            if (string.IsNullOrEmpty(request.error))
            {
                var texture = downLoadTextureHandler.texture;
                try
                {
                    byte[] bytes = texture.EncodeToPNG();
                    // A failed cache write is ignored without logging; the sprite is still built
                    // and can still be shown.
                    File.WriteAllBytes(path + GetFileName(url), bytes);
                }
                catch (Exception e)
                {
                }

                var sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height),
                    new Vector2(0f, 0f));

                // Unity's null check also fails for a destroyed Image, so a screen closed
                // mid-download is left alone, as is an Image asked for another URL since; the
                // picture nothing shows is destroyed.
                if (sprite != null && image != null && imageUrls[image] == url)
                {
                    image.sprite = sprite;
                }
                else
                {
                    Destroy(sprite);
                    Destroy(texture);
                }
            }
        }
    }

    private  IEnumerator LoadLocalImage(string url, Image image)
    {
        string localPath = PathHelper.AddFileProtocol(path + GetFileName(url));
        using (var request = new UnityWebRequest(localPath))
        {
            var downLoadTextureHandler = new DownloadHandlerTexture(true);
            request.downloadHandler = downLoadTextureHandler;
            yield return request.SendWebRequest();
            if (string.IsNullOrEmpty(request.error))
            {
                var texture = downLoadTextureHandler.texture;
                // The key is present because SetImage records it before starting this coroutine,
                // and the && skips the lookup when the Image has been destroyed.
                if (image != null && imageUrls[image] == url)
                {
                    var sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height),
                        new Vector2(0f, 0f));
                    image.sprite = sprite;
                }
                else
                {
                    // Unlike the download path, the sprite is created only once the Image is known
                    // to still want this URL, so only the texture needs destroying here.
                    Destroy(texture);
                }
            }
        }
    }

    public  string GetFileName(string url)
    {
        // The cache key is the URL's MD5 in hex, so only the same URL maps to the same file.
        using (MD5 md5 = MD5.Create())
        {
            // MD5 gives 16 bytes; BitConverter writes them as upper-case hex pairs joined by
            // dashes, so removing the dashes leaves 32 characters, and the name is 36 characters
            // with ".png".
            return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(url))).Replace("-", "") + ".png";
        }
    }
}
