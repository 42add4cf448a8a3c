/*
 * Avatar picker: GetAvatarList2 fetches the list through UserDal, InitAvatarContent builds a
 * two-row grid with one button per entry, and downTexture starts one SetImageAvatar coroutine per
 * button to load its image from a local cache or the network. A pick arrives as an index in the
 * "UIAVATARBTNINDEX" message, and that index, the child order under avatarContent and the order of
 * imgUrlList must match.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.IO;
using System;

public class AvatarSelectCtrl : MonoBehaviour
{
	#region Variable
	/// <summary>
	/// Each child is one avatar button: its child 0 carries the CircleImage and its child 1 the
	/// selection marker.
	/// </summary>
	public GameObject avatarContent;
    public System.Action OnClose;
	public System.Action<string, Sprite> OnSystem;
	public System.Action OnCustom;

	private UserDal dal;
	private IList<AvatarInfo> imgUrlList;

	// 记录选中的头像
	public int tempIndex;
	#endregion
	void Awake()
	{
		dal = new UserDal();
		imgUrlList = new List<AvatarInfo>();
	}
	void Start()
	{
		Messenger<int>.AddListener("UIAVATARBTNINDEX", OnSystemAvatarBtn);

	}
	private void OnDestroy()
	{
		Messenger<int>.RemoveListener("UIAVATARBTNINDEX", OnSystemAvatarBtn);
	}

	/// <summary>
	/// The marker on the previous pick is hidden unless tempIndex is -1; the reported sprite is
	/// still unset if that button's download has not finished.
	/// </summary>
	public void OnSystemAvatarBtn(int btnIndex)
	{
		if (tempIndex != -1) avatarContent.transform.GetChild(tempIndex).GetChild(1).gameObject.SetActive(false);

		avatarContent.transform.GetChild(btnIndex).GetChild(1).gameObject.SetActive(true);
		tempIndex = btnIndex;
		if (OnSystem != null)
		{
			OnSystem(imgUrlList[btnIndex].AvatarUrl, avatarContent.transform.GetChild(btnIndex).GetChild(0).gameObject.GetComponent<CircleImage>().sprite);
		}

	}

	public void OnCustomAvatarBtn()
	{
		if (OnCustom != null)
		{
			OnCustom();
		}
	}
	public void OnBtnClose()
	{
		if (OnClose != null)
		{
			OnClose();
		}

		Destroy(this.gameObject);
	}

	/// <summary>
	/// The loading overlay is hidden at the end of downTexture, or at once when the request fails.
	/// </summary>
	public void GetAvatarList2()
	{
		GameManager.Instance.ShowLoading("正在加载...");
		StartCoroutine(dal.GetAvatarList((isOk, msg, list) =>
		{

			if (isOk == true)
			{
				// The list must be stored before InitAvatarContent, which sizes the grid and
				// numbers the buttons from it.
				imgUrlList = list;

				InitAvatarContent();
			}
			else
			{
				Debug.Log("请求头像列表失败");
				GameManager.Instance.HideLoading();
			}
		}));
	}

	private void InitAvatarContent()
    {
        GameObject avatarItem = Resources.Load<GameObject>("Prefabs/Setting/avatarBtnItem");

        // Columns = count/2 rounded up; startX centres those 160-unit columns on zero. With 5
        // entries: 3 columns, startX = -480/2+80 = -160, so columns sit at -160, 0 and 160.
        int modCount = imgUrlList.Count % 2;
        float startX = -(imgUrlList.Count / 2 + modCount) * (160) / 2 + 160 / 2;

        float startY = 50;
        bool isY2 = false;
        for (int i = 0; i < imgUrlList.Count; i++)
        {
            GameObject goItem = GameObject.Instantiate(avatarItem);
            // Buttons are appended in list order, so child i is entry i only if avatarContent
            // starts empty.
            goItem.transform.parent = avatarContent.transform;
            // Even indices go to the top row (y 50), odd ones to the bottom (y -80); startX moves
            // right after each odd index, so entries 0 and 1 share a column.
            if(i % 2 == 1)
            {
                isY2 = true;
                startY = -80;
            }
            else
            {
                isY2 = false;
                startY = 50;
            }
            goItem.transform.localPosition = new Vector3(startX, startY, 0);
            goItem.transform.localScale = Vector3.one;

            if(isY2 == true && i != 0)
            {
                startX += 160;
            }
        }

        RectTransform rect = avatarContent.GetComponent<RectTransform>();
        Vector2 size = rect.sizeDelta;
        // Width is columns times 160 with a floor of 500; 5 entries give 480, raised to 500.
        size.x = (imgUrlList.Count / 2 + modCount) * 160;
        if (size.x < 500)
        {
            size.x = 500;
        }
        rect.sizeDelta = size;

        StartCoroutine(downTexture());
    }

	/// <summary>
	/// Only starts the per-button loads and waits one frame before hiding the overlay, so images
	/// can keep arriving after it is hidden.
	/// </summary>
	IEnumerator downTexture()
	{
		for (int i = 0; i < imgUrlList.Count; i++)
		{
			GameObject goItem = avatarContent.transform.GetChild(i).gameObject;
			if (goItem != null)
			{
				UIImgItem imgItem = goItem.GetComponent<UIImgItem>();
				if (imgItem != null)
				{
					imgItem.itemIndex = i;
				}
				StartCoroutine(SetImageAvatar(imgUrlList[i].AvatarUrl, goItem, (Sprite sprite, GameObject item) =>
				{
                    // The button may have been destroyed while its image loaded.
                    if (item != null)
                    {
                        item.transform.GetChild(0).gameObject.GetComponent<CircleImage>().sprite = sprite;
                    }
				}));
			}
		}
		yield return null;
		GameManager.GetInstance().HideLoading();
	}

    public IEnumerator SetImageAvatar(string url, GameObject goItem, System.Action<Sprite, GameObject> callback)
    {
        // With no cache folder or no url the callback gets null and the coroutine ends.
        if (!Directory.Exists(AsyncImageBehaviour.GetInstance().path))
        {
            callback(null, goItem);
            yield break;
        }

        if (string.IsNullOrEmpty(url))
        {
            callback(null, goItem);
            yield break;
        }

        // A cache miss downloads the image and stores a PNG copy; a hit reads the stored copy.
        if (!File.Exists(AsyncImageBehaviour.GetInstance().path + AsyncImageBehaviour.GetInstance().GetFileName(url)))
        {
            WWW www = new WWW(url);
            yield return www;
            // On a download error the callback is not called and the button keeps its sprite.
            if (www.error != null)
            {
                www.Dispose();
                yield break;
            }

            Texture2D texture = www.texture;
            www.Dispose();
            Sprite sprite;
            // A failed cache write is swallowed; the downloaded texture is still shown.
            try
            {
                byte[] pngData = texture.EncodeToPNG();
                File.WriteAllBytes(AsyncImageBehaviour.GetInstance().path + AsyncImageBehaviour.GetInstance().GetFileName(url), pngData);
            }
            catch (Exception)
            {
            }
            sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
            if (sprite != null)
            {
                callback(sprite, goItem);
            }

        }
        else
        {
            string uriPath = PathHelper.AddFileProtocol(AsyncImageBehaviour.GetInstance().path + AsyncImageBehaviour.GetInstance().GetFileName(url));
            Debug.Log("加载缓存");
            WWW www = new WWW(uriPath);
            yield return www;
            Texture2D texture = www.texture;
            www.Dispose();
            Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
            callback(sprite, goItem);
        }
    }
    // Update is called once per frame
    void Update()
	{

	}
}
