/*
 * Drives the coin-collection screen. Awake picks the active layout, fits the coin flight path to
 * the camera, hides the gold target 5 units below its resting spot and starts the audio.
 * StartCounter then arms the coin button and an auto-collect timer, and both a click and the timer
 * end in OnClick, which calls AddCoin. AddCoin slides the gold back, hands the throw to
 * ObliqueThrowPool and prepares play_clip, which the first landed coin fires. ShowGoldCollector
 * binds the pool's end event, so the gold's closing clips play after every thrown coin is
 * collected; then the caller's action runs and this object is destroyed.
 */
using System;
using System.IO;
using DragonBones;
using AsyncThread;
using UnityEngine;

public class GoldCollectAnimation : MonoBehaviour
{
    public float disappearTime = 5f;
    public GameObject[] type = new GameObject[1];

    public class DeviceSpecs {
        public Vector2      resolution;
        public int          setToValue;
        public string       describe;
    }

    public UnityArmatureComponent gold;
    public UnityArmatureComponent coin;
    public UnityArmatureComponent face;

    /// <summary>
    /// Resting position of the gold target, captured in Awake before the target is pushed down;
    /// AddCoin tweens it back to this point.
    /// </summary>
    private Vector3 ori_pos;

    public  AudioClip[]         clips = new AudioClip[2];
    public AudioSource         player;
    private Coroutine           counter;
    private GameObject          finger;

    /// <summary>
    /// Handles of the two pending finger-loop callbacks, kept so that OnClick can cancel whichever
    /// one is waiting; null until the first-time guide starts.
    /// </summary>
    private Coroutine[]         coroutines;

    public string               describe { get; private set; }
    public GameObject           currentActive { get; private set; }
    public Vector3              coin_start_position { get; private set; }
    public int                  coinCount { get; set; }
    /// <summary>
    /// Set by PlayCoinEffect to a sound that matches the coin count, and invoked by the coin named
    /// coin_0 when its flight ends.
    /// </summary>
    public Action               play_clip;

    private void Awake()
    {
        // Child 8 is expected to hold a Canvas, and pointing it at the main camera lets that
        // canvas render in camera space.
        transform.GetChild(8).GetComponent<Canvas>().worldCamera = Camera.main;

        // SetResolution must run first because it assigns currentActive, which every following
        // line reads.
        SetResolution(Camera.main.aspect);
        //gold              
        ori_pos = currentActive.transform.GetChild(0).position;
        Debug.Log(ori_pos);
        // Lowers the gold by 5 units so AddCoin can slide it up to ori_pos; the two-argument
        // Vector3 constructor sets z to 0.
        currentActive.transform.GetChild(0).position = new Vector3(currentActive.transform.GetChild(0).position.x, currentActive.transform.GetChild(0).position.y-5f);

        //音效
        GameObject player_obj = new GameObject("player",typeof(AudioSource));
        // The new AudioSource child plays clips[0] at once, and later sounds reuse this source by
        // swapping its clip.
        player_obj.transform.parent = transform;
        player= player_obj.GetComponent<AudioSource>();
        player.clip =   clips[0];
        player.Play();


        finger = transform.Find("guide").gameObject;
        // The guide finger stays hidden unless StartCounter finds no first-click record.
        finger.SetActive(false);
    }
    private void Start()
    {
        gold = currentActive.transform.GetChild(0).GetComponent<UnityArmatureComponent>();
    }

    public void StartCounter()
    {
        // Cancels an auto-collect timer left by an earlier call before a new one is armed.
        if (counter != null)
        {
            AsyncEvent.reference.StopCoroutine(counter);
        }

        // Everything below waits for the duration of coin clip 1, so the button becomes clickable
        // only after that intro finishes.
        AsyncEvent.reference.Create(() =>
        {
            // OnClick writes this key, so the guide finger appears only until the player has
            // collected once on this device.
            if (!PlayerPrefs.HasKey("USER_DEFAULT_CLICK"))
            {
                finger.SetActive(true);
                coroutines = new Coroutine[2];
                LoopFinger();
            }
            coin.GetComponent<TriggerButtonComponent>().Interactable = true;
            // A play count of 0 loops clip 11 indefinitely while the coin waits for a click.
            coin.animation.Play("11", 0);
            // If no click arrives within disappearTime seconds (5 by default), the coins are
            // collected automatically through the same OnClick path.
            counter = AsyncEvent.reference.Create(() => {
                OnClick();
            }, disappearTime);
        }, coin.animation.GetState("1")._duration);
    }

    /// <summary>
    /// Plays finger clip 1 once, then clip 2 once, then calls itself again, so the two clips
    /// alternate until OnClick stops the stored handles. Each round overwrites both slots with the
    /// newest pending callbacks.
    /// </summary>
    private void LoopFinger() {
        finger.GetComponent<UnityArmatureComponent>().animation.Play("1", 1);
        coroutines[0] = AsyncEvent.reference.Create(() =>
        {
            finger.GetComponent<UnityArmatureComponent>().animation.Play("2", 1);
            coroutines[1] = AsyncEvent.reference.Create(() =>
            {
                LoopFinger();
            }, finger.GetComponent<UnityArmatureComponent>().animation.GetState("2")._duration);
        }, finger.GetComponent<UnityArmatureComponent>().animation.GetState("1")._duration);
    }

    public void OnClick() {

        // Cancels the guide loop first so that no pending callback can replay the finger after
        // collection.
        if (coroutines != null)
        {
            for (int i = 0; i < coroutines.Length; ++i)
            {
                if (coroutines[i] != null)
                {
                    AsyncEvent.reference.StopCoroutine(coroutines[i]);
                }
            }
        }

        finger.SetActive(false);

        //收集金币
        if (counter != null)
        {
            AsyncEvent.reference.StopCoroutine(counter);
        }

        // Disabling both the button and its collider keeps the coin from being collected a second
        // time.
        coin.GetComponent<TriggerButtonComponent>().Interactable = false;
        coin.GetComponent<BoxCollider>().enabled = false;
        //添加金币至目标 coin_count
        AddCoin(coinCount);
        PlayerPrefs.SetInt("USER_DEFAULT_CLICK",1);
    }

    public void ShowGoldCollector(int gold_count , int anim,Action sender)
    { 

        int protocal_obj = 0;
        //界面加载
        GameObject _go = GameObject.Find("GoldCollecter");
        // Reuses a scene object named GoldCollecter or loads the prefab. The (Clone) suffix is
        // stripped so later GameObject.Find calls by that name succeed. The gold and sender used
        // below belong to this instance, while AddCoin runs on the found one.
        if (_go == null)
        { _go = Instantiate(Resources.Load<GameObject>("Prefabs/HappyTown/GoldCollecter")); }
        _go.name = _go.name.Replace("(Clone)", "");
        _go.GetComponent<GoldCollectAnimation>().PlayFaceAnimationWait(anim);
        if (protocal_obj != 0)
        {
            _go.GetComponent<GoldCollectAnimation>().AddCoin(0);
            coin.gameObject.SetActive(false);

            AsyncEvent._instance.Create(() =>
            {
                gold.animation.Play("13", -1);
                AsyncEvent._instance.Create(() =>
                {
                    _go.GetComponent<GoldCollectAnimation>().PlayFaceAnimationContinue(anim,()=> { sender(); Destroy(this.gameObject); });
                }, gold.animation.GetState("13")._duration);
            }, 1f);
        }
        else
        {
            // Starts the coin throw on the located collector with the requested count.
            _go.GetComponent<GoldCollectAnimation>().AddCoin(gold_count);
        }

        // Replaces any earlier end handler; the pool calls it 0.3 s after its last coin is
        // collected.
        ObliqueThrowPool.ProxyFace.BindEndEvent(() => {
            //这个才是播放
            gold.animation.Play("55", -1);

            // Clip 14 waits for the full length of clip 55, and the final step waits for clip 14,
            // so the three stages never overlap.
            AsyncEvent._instance.Create(() =>
            {
                gold.animation.Play("14", -1);
                AsyncEvent._instance.Create(() =>
                {
                    // sender runs before this object is destroyed, so it can still read state
                    // here.
                    _go.GetComponent<GoldCollectAnimation>().PlayFaceAnimationContinue(anim, () => { sender(); Destroy(this.gameObject); });
                }, gold.animation.GetState("14")._duration);

            }, gold.animation.GetState("55")._duration);
        });

    }
    public void PlayFaceAnimationWait(int anim, Action sender = null) {
    }
    /// <summary>
    /// Waits out the length of whichever gold clip played last, then invokes sender. sender is
    /// called without a null check, so a caller must supply one even though it defaults to null.
    /// </summary>
    public void PlayFaceAnimationContinue(int anim, Action sender = null)
    {
        AsyncEvent.reference.Create(() =>
        {
            sender();
        }, gold.animation.GetState(gold.animation.lastAnimationName)._duration); 
    }

    public void ShowGoldIsCollect(Action sender)
    { 
        //界面加载
        UnityEngine.Object _go = GameObject.Find("GoldCollecter");
        // Same lookup-or-load as ShowGoldCollector, but the found object is only renamed; the
        // animations below use this instance's gold.
        if (_go == null)
        { _go = Instantiate(Resources.Load<GameObject>("Prefabs/HappyTown/GoldCollecter")); }
        _go.name = _go.name.Replace("(Clone)", "");

        // Plays clip 55, then clip 14 once 55 ends, then calls sender once 14 ends; unlike
        // ShowGoldCollector, this does not destroy the object.
        gold.animation.Play("55", -1);
        AsyncEvent._instance.Create(() =>
        {
            gold.animation.Play("14", -1);
            AsyncEvent._instance.Create(() =>
            {
                sender();
            }, gold.animation.GetState("14")._duration);
        }, gold.animation.GetState("55")._duration);
    }

    /// <summary>
    /// 设置分辨率 
    /// 对应ui
    /// </summary>
    void SetResolution(float value)
    {
            describe = "other series";
            // Layout slot 6 is chosen, so type must hold at least seven entries in the inspector.
            currentActive = type[6];
            type[6].SetActive(true);

        // Child 0 of the layout is the gold target that ScreenFixedUtil adjusts; child 1 holds the
        // coin path that SetPath edits.
        ScreenFixedUtil.Fixed(currentActive.transform.GetChild(0).gameObject);
        SetPath();
        Destroy(this.gameObject.GetComponent<CanvasFixed>());
    }

    /// <summary>
    /// Path nodes are authored relative to the camera, and each gets the camera's x and y added;
    /// running this twice would shift them again. Example: node 0 at (-3, 1) with the camera at
    /// (10, 0) becomes (7, 1).
    /// </summary>
    void SetPath() {
        iTweenPath path = currentActive.transform.GetChild(1).GetComponent<iTweenPath>();
        //以摄像机的点为参考 动态归计算坐标设定

        path.nodes[0] = new Vector3(path.nodes[0].x + Camera.main.transform.position.x, path.nodes[0].y+ Camera.main.transform.position.y, path.nodes[0].z);
        path.nodes[1] = new Vector3(path.nodes[1].x+ Camera.main.transform.position.x, path.nodes[1].y+ Camera.main.transform.position.y, path.nodes[1].z);
        path.nodes[2] = new Vector3(path.nodes[2].x+ Camera.main.transform.position.x, path.nodes[2].y+ Camera.main.transform.position.y, path.nodes[2].z);
        // Centers this object on the camera in x and y while keeping its own depth.
        transform.position= new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, transform.position.z);
        // Captured before node 2 moves; ObliqueThrowPool places every new coin at this point.
        coin_start_position= path.nodes[0];
        //把最终轨迹 终点和 gold终点对上
        path.nodes[2] = new Vector3(currentActive.transform.GetChild(0).position.x, path.nodes[2].y, path.nodes[2].z);
        float center = path.nodes[0].x + path.nodes[2].x;
        Debug.Log(center);
        path.nodes[1] = new Vector3(center / 2, path.nodes[1].y, path.nodes[1].z);

    }

    public void PlayAnimation(int type = 0)
    {
        if (type == 0)
        { 
            transform.GetChild(0).gameObject.SetActive(false);
        }
        else
        { 
            transform.GetChild(0).gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// 分数过多 只创建4个
    /// </summary>
    /// <param name="count"></param>
    public void AddCoin(int count) {
        // Slides the lowered gold back to ori_pos over 0.5 s with linear easing.
        iTween.MoveTo(currentActive.transform.GetChild(0).gameObject, iTween.Hash("position", ori_pos, "time", 0.5f, "loopType", "none", "easeType", "linear"));
        coin.animation.Play("22", -1);
            // After coin clip 22 finishes, this plays clips[8], has the pool throw the coins, then
            // prepares play_clip. The coins' own 1 s flight leaves time for play_clip to be set
            // before coin_0 calls it.
            AsyncEvent._instance.Create(() =>
            {
                player.clip = clips[8];
                player.Play();
                ObliqueThrowPool.ProxyFace.AddCoin(count);

                PlayCoinEffect(count);

            }, coin.animation.GetState("22")._duration);

    }

    /// <summary>
    /// Chooses the landing sound by coin count, capped at 4 to match the pool's cap: 1 uses
    /// clips[5], 2 uses clips[9], 3 uses clips[10], and 7 clamps to 4 and uses clips[11]. A count
    /// of 0 or less leaves play_clip as it was, possibly null.
    /// </summary>
    public void PlayCoinEffect(int count) {
        int real_count = count;
        //最多播放4个声音
        if (count > 4)
        {
            real_count = 4;
        }

        if (real_count == 1)
        {
            play_clip = () =>
            {   
                player.clip = clips[5];
                player.Play();
            };
            return;
        }

        if (real_count == 2)
        {
            play_clip = () =>
            {
                player.clip = clips[9];
                player.Play();
            };
            return;
        }

        if (real_count == 3)
        {
            play_clip = () =>
            {
                player.clip = clips[10];
                player.Play();
            };
            return;
        }

        if (real_count == 4)
        {
            play_clip = () =>
            {
                player.clip = clips[11];
                player.Play();
            };
            return;
        }
    }

}
