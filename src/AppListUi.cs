/*
 * Shows a row of app cards loaded through AppListDal and, from each card, lets the user page
 * through screenshots, play a video or open the app's download. Start builds one card per entry,
 * named by its list index, and routes every button to OnClick. OnClick tells the buttons apart by
 * the selected object's name and finds the entry by parsing the parent card's name. ImgsInit and
 * VideoInit hide MainPage; the back button or the player's loop-point event tear the page down,
 * rerun Adaptation and show MainPage again. appListInfos, filled by the fetch callback, is read by
 * every click handler.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.Video;
using System;
using UnityEngine.EventSystems;

public class AppListUi : MonoBehaviour
{
    public Canvas MainCanvs;
    public RectTransform rectViewport;
    public RectTransform rectScrollContent;
    public VideoPlayer Vp;
    //Main
    public GameObject AppContent;
    //Img
    public PageControl pageControl;
    public PageView pageView;
    public GameObject MainPage;
    public GameObject ImgPage;
    public GameObject Title_img;

    bool VideoPlaying = false;
    private int pageSize;
    private int Img_Length;
    /// <summary>
    /// URLs picked for the current screen shape; entry i is loaded into the i-th child of the page
    /// content in ImgsInit.
    /// </summary>
    private IList<string> ImgUrl_List;
    private IList<int> LoadedIndex;
    private IList<Sprite> Details_Imgs;

    private IList<AppListInfo> appListInfos;
    private AppListDal appListDal;

	void Awake ()
    {
        // Runs in Awake so the camera offset and viewport size are set before the first frame; it
        // finds the camera by the exact name "Main Camera".
        Adaptation();//适配
        // Replaces any inspector-assigned player with the VideoPlayer on the object named "Video".
        Vp = GameObject.Find("Video").GetComponent<VideoPlayer>();
        appListInfos = new List<AppListInfo>();
        ImgUrl_List = new List<string>();
        LoadedIndex = new List<int>();
    }
	
	void Start ()
    {
        float screen_h = Screen.height;
        float screen_w = Screen.width;
        float ratio = screen_h / screen_w;

        // ratio is height over width in landscape: 768/1024 = 0.75 takes the first branch,
        // 1200/1920 = 0.625 the second, while 1080/2340 ≈ 0.46 or exactly 0.7 matches neither and
        // the title keeps its prefab position.
        if (ratio > 0.7f )//(4 / 3)
        {
            Title_img.GetComponent<RectTransform>().anchoredPosition = new Vector3(-265f, 236f);
        }
        if (0.5< ratio && ratio < 0.7 )//(16 / 10)--10
        {
            Title_img.GetComponent<RectTransform>().anchoredPosition = new Vector3(-137f, 236f);
        }
            appListDal = new AppListDal ();
        // The list parameter shadows the field and is copied into it so that OnClick can index it
        // later by card number.
        StartCoroutine (appListDal.GetList ((IsOk, msg, appListInfos) => {
            
            this.appListInfos = appListInfos;
            // Each card takes a 464-unit step (444 plus a 20 gap) after a 74-unit left offset, so
            // the content width is 74 + 464n; e.g. 3 apps give 1466 wide by 720 high.
            AppContent.GetComponent<RectTransform>().sizeDelta= new Vector2(74 + 20 * appListInfos.Count + 444 * appListInfos.Count, 720f);
            for (int i = 0; i < appListInfos.Count; i++)
            {
                GameObject objPrefab = Resources.Load<GameObject>("Prefabs/AppList/List_0");
                GameObject obj = Instantiate(objPrefab);
                obj.transform.parent = AppContent.transform;
                obj.transform.GetComponent<RectTransform>().localScale = Vector3.one;
                // Card i sits at x = 74 + 464i, the same step as the content width, so card 2 is
                // at 1002.
                obj.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(74 + 20 * i + 444 * i, -137f, 0f);
                // The card's name is its index as text; OnClick parses it back with
                // Convert.ToInt32, so renaming cards breaks every button on them.
                obj.name = i + "";
                //init icon
                AsyncImageBehaviour.GetInstance().SetImage(appListInfos[i].image, obj.transform.Find("bg").gameObject.GetComponent<Image>());
                // Only entries with status 1 get buttons wired and activated here; for any other
                // status nothing on the card is wired.
                if (appListInfos[i].status==1)//on
                {
                    //init button
                    obj.transform.Find("ImageBt").gameObject.GetComponent<Button>().onClick.AddListener(() => {
                        // The listeners capture no loop variable; OnClick works out the card from
                        // the selected object instead.
                        OnClick();
                    });
                    obj.transform.Find("ImageBt").gameObject.SetActive(true);
                    obj.transform.Find("VideoBt").gameObject.GetComponent<Button>().onClick.AddListener(() => {
                        OnClick();
                    });
                    // An empty video_url leaves VideoBt unactivated here and moves ImageBt and
                    // DownBt to fixed positions instead.
                    if (!appListInfos[i].video_url.Equals(""))
                    {
                        obj.transform.Find("VideoBt").gameObject.SetActive(true);
                    }
                    else
                    {
                        obj.transform.Find("ImageBt").gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(89f, -433f);
                        obj.transform.Find("DownBt").gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(245f, -433f);
                    }
                    // With app_state 1, DownBt is still shown but its Button component is
                    // disabled, it gets no listener and its first child's text is replaced.
                    if(appListInfos[i].app_state == 1)
                    {
                        obj.transform.Find("DownBt").gameObject.GetComponent<Button>().enabled = false;
                        obj.transform.Find("DownBt").GetChild(0).gameObject.GetComponent<Text>().text = "已下载";
                    }
                    else
                    {
                        obj.transform.Find("DownBt").gameObject.GetComponent<Button>().onClick.AddListener(() =>
                        {
                            OnClick();
                        });
                    }
                    obj.transform.Find("DownBt").gameObject.SetActive(true);
                }
            }
        }));
        //Rigister Video finish event
        Vp.isLooping = true;
        // loopPointReached fires at the end of each pass even with isLooping set, and OnFinish
        // then stops the player and restores the list.
        Vp.loopPointReached += OnFinish;
        // Records a visit to this module once per Start, independent of whether the list fetch
        // succeeds.
        StatsService.GetInstance().ModuleClick(StatsService.ModuleType.AppList, 0, StatsService.SubModuleType.None);
    }
	
	void Update () {
		
	}

    public void OnClick()
    {
        // The button is read from the EventSystem's current selection rather than a parameter, so
        // each button must keep its exact name: "ImageBt", "VideoBt", "DownBt" or "btnBack".
        GameObject obj = EventSystem.current.currentSelectedGameObject;
        switch (obj.name)
        {
            case "ImageBt":
                int Img_index = Convert.ToInt32(obj.transform.parent.name);
                ImgsInit(Img_index);
                break;
            case "VideoBt":
                int Vp_index = Convert.ToInt32(obj.transform.parent.name);
                VideoInit(Vp_index);
                break;
            case "DownBt":
                int down_index = Convert.ToInt32(obj.transform.parent.name);
                string package_name = appListInfos[down_index].package_name;
                string ios_url = appListInfos[down_index].ios_download_url;
                string and_url = appListInfos[down_index].android_download_url;
                GoAppDownload(down_index,package_name, and_url, ios_url);
                break;
            //返回
            case "btnBack":
                // MainPage is active only while the card list is showing, so back there leaves the
                // scene; otherwise a screenshot or video view is open and is torn down instead.
                if (MainPage.activeSelf == true)
                {
                    //返回首页
                    PackageSceneHelper.LoadScene("MainScene", true);
                }
                else//ImgImit
                {
                    // Paging back to 0 first means the next screenshot view starts on its first
                    // page.
                    pageView.pageTo(0);
                    // Restores the canvas width that ImgsInit may have set to 1024 or 1280.
                    MainCanvs.GetComponent<RectTransform>().sizeDelta = new Vector2(ApplicationUtil.DesignWidth, 720f);
                    int childCount = pageControl.transform.childCount;
                    // Destroy is deferred to the end of the frame, so childCount and GetChild(i)
                    // stay valid for the whole loop; with immediate removal the indices would
                    // shift and every other child would be skipped.
                    for (int i = 0;i < childCount;i++)
                    {
                        Destroy(pageControl.transform.GetChild(i).gameObject);
                    }
                    // These children must go because ImgsInit addresses the new page images by
                    // child index starting at 0.
                    for(int i=0;i< ImgPage.transform.GetChild(0).GetChild(0).childCount; i++)
                    {
                        Destroy(ImgPage.transform.GetChild(0).GetChild(0).GetChild(i).gameObject);
                    }
                    ImgPage.SetActive(false);
                    if (Vp.isPlaying)
                    {
                        Vp.Stop();
                    }
                    // Adaptation moves the camera back to its offset position, which ImgsInit and
                    // VideoInit had reset to the origin.
                    Adaptation();
                    MainPage.SetActive(true);
                }
                break;
        }
    }

    private void GoAppDownload(int down_index ,string package_name, string and_url ,string ios_url)
    {
        StatsDal statsDal = new StatsDal();
        int appId = appListInfos[down_index].appId;
        // The click is reported in its own coroutine and not awaited, so the store opens without
        // waiting for the stats request.
        StartCoroutine(statsDal.AppListClick(appId));
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            // A string[] passed where params object[] is expected is used as the argument array
            // itself, so the activity method GoToScore receives two string arguments, package name
            // then Android URL, not one array.
            string[] paras = {package_name ,and_url };
            jo.Call("GoToScore",paras);
        }
        else
        {
            // Every non-Android platform, the Editor included, opens the iOS URL.
            Application.OpenURL(ios_url);
        }

    }

    private void ImgsInit(int Obj_index)
    {
        ImgUrl_List.Clear();
        GameObject objPrefab = Resources.Load<GameObject>("Prefabs/AppList/Image");
        GameObject obj = null;
        float screen_h = Screen.height;
        float screen_w = Screen.width;
        float ratio = screen_h / screen_w;
        Debug.Log("ratio: "+ratio);
        // Picks the image set by screen shape: 1536/2048 = 0.75 uses images3 at 1024 wide,
        // 1080/2340 ≈ 0.46 uses images2 at DesignWidth (1559) with content height 768 and the
        // canvas untouched, and anything from 0.5 to 0.7 inclusive, such as 1200/1920 = 0.625,
        // uses images1 at 1280.
        if (ratio > 0.7f)
        {
            MainCanvs.GetComponent<RectTransform>().sizeDelta = new Vector2(1024f, 720f);
            ImgPage.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().sizeDelta
                = new Vector2(1024f * appListInfos[Obj_index].images3.Count, 720);
            Img_Length = appListInfos[Obj_index].images3.Count;
        }
        else if (ratio< 0.5)
        {
            ImgPage.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().sizeDelta
                = new Vector2(ApplicationUtil.DesignWidth * appListInfos[Obj_index].images2.Count, 768);
            Img_Length = appListInfos[Obj_index].images2.Count;
        }
        else
        {
            MainCanvs.GetComponent<RectTransform>().sizeDelta = new Vector2(1280f, 720f);
            ImgPage.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().sizeDelta
                = new Vector2(1280f * appListInfos[Obj_index].images1.Count, 720);
            Img_Length = appListInfos[Obj_index].images1.Count;
        }
            // Each image is placed one page width right of the previous one, e.g. the third
            // 1280-wide page at x = 2560; in the images2 branch the image keeps its prefab size.
            for (int i = 0; i < Img_Length; i++)
        {
            if (Img_Length != 0)
            {
                
                obj = Instantiate(objPrefab);
                obj.transform.parent = ImgPage.transform.GetChild(0).GetChild(0);
                obj.transform.GetComponent<RectTransform>().localScale = Vector3.one;
                if (ratio > 0.7f)
                {
                    obj.GetComponent<RectTransform>().sizeDelta = new Vector2(1024f, 720f);
                    obj.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(i * 1024, 0, 0);
                    ImgUrl_List.Add(appListInfos[Obj_index].images3[i]);
                   
                }
                else if (ratio < 0.5)
                {
                    obj.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(i * ApplicationUtil.DesignWidth, 0, 0);
                    ImgUrl_List.Add(appListInfos[Obj_index].images2[i]);
                }
                else
                {
                    obj.GetComponent<RectTransform>().sizeDelta = new Vector2(1280, 720);
                    obj.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(i * 1280, 0, 0);
                    ImgUrl_List.Add(appListInfos[Obj_index].images1[i]);
                }
            }
        }
        MainPage.SetActive(false);
        // Moving the camera to the origin undoes the x offset and z of -10 that Adaptation set.
        GameObject.Find("Main Camera").transform.position = Vector3.zero;
        ImgPage.SetActive(true);
        pageView.OnPageChanged = pageChanged;
        pageView.BindingData();
        Debug.Log("Img_Length: " + Img_Length);
        pageControl.BindingPage(Img_Length);

        // GetChild(i) relies on this call's images being the content's only children, in creation
        // order, which holds because the back button and OnFinish destroyed earlier ones in a
        // previous frame.
        for ( int i = 0; i < Img_Length; i++)
        {               
            AsyncImageBehaviour.GetInstance().SetImage(ImgUrl_List[i], ImgPage.transform.GetChild(0).GetChild(0).GetChild(i).GetComponent<Image>());
            // Each image's first child is hidden as soon as its URL is handed to
            // AsyncImageBehaviour.
            ImgPage.transform.GetChild(0).GetChild(0).GetChild(i).transform.GetChild(0).gameObject.SetActive(false);
        }
    }

    private void VideoInit(int index)
    {
        // No empty-url check is made here; VideoBt is only activated for entries whose video_url
        // is non-empty.
        Vp.url = appListInfos[index].video_url;
        Vp.Play();
        GameObject.Find("Main Camera").transform.position = Vector3.zero;
        MainPage.SetActive(false);
    }

    private void Adaptation()
    {
        float scaleFactor = ApplicationUtil.GetScaleFactor();
        // sideCut is half the design width the screen cannot show: 1920x1080 gives scale 1.5,
        // visible width 1280, sideCut (1559 - 1280) / 2 = 139.5, so the camera moves to x =
        // -1.395; a 2340x1080 screen gives sideCut -0.5.
        float sideCut = (ApplicationUtil.DesignWidth - Screen.width / scaleFactor )* 0.5f;
        GameObject.Find("Main Camera").transform.position = new Vector3(-sideCut / 100, 0 , -10);//相机参数
        // The viewport spans the visible width in design units (1280 in that example) and 720
        // high, pinned to the left and bottom edges.
        rectViewport.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, Screen.width / ApplicationUtil.GetScaleFactor());//viewport大小
        rectViewport.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Bottom, 0, 720);
    }

    /// <summary>
    /// Sets the sprite from a rect covering the whole texture with pivot (0,0), the bottom-left
    /// corner; HideLoading runs on error and when a texture arrives.
    /// </summary>
    IEnumerator GetImage( string url ,GameObject img)
    {
        WWW www = new WWW(url);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            if (www.texture != null)
            {
                Texture2D texture = www.texture;
                img.GetComponent<Image>().sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
                GameManager.GetInstance().HideLoading();
            }
        }else
        {
            GameManager.GetInstance().HideLoading();
        }
    }

    void pageChanged(int index)
    {
        Debug.Log("pageChange index=" + index);
        pageControl.pageChanged(index);
    }
    /// <summary>
    /// Same teardown as the back button's image-page branch, without pageView.pageTo(0) or the
    /// canvas width reset; the Vp parameter is the player raising the event and hides the field of
    /// the same name.
    /// </summary>
    void OnFinish(VideoPlayer Vp)
    {
        Vp.Stop();
        int childCount = pageControl.transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            Destroy(pageControl.transform.GetChild(i).gameObject);
        }
        for (int i = 0; i < ImgPage.transform.GetChild(0).GetChild(0).childCount; i++)
        {
            Destroy(ImgPage.transform.GetChild(0).GetChild(0).GetChild(i).gameObject);
        }
        ImgPage.SetActive(false);

        Adaptation();
        MainPage.SetActive(true);
    }

   
}
