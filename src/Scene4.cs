/*
 * Runs a five-round Unity picking game: each round puts a lone creature on one side and a group of
 * three to six on the other, plays a spoken instruction, and then accepts a click on the side that
 * matches Answer_List for that round. Re_Loading builds the round and picks the sides at random,
 * then Audio_Answer plays the prompt and finally sets canSelect, which Click_Obj polls every
 * frame. A correct click runs Select_True, which fires the cannon through Shoot_Arm, clears both
 * sides, awards gold and then either starts the next round or ends the level. A wrong click runs
 * Select_False, where the shot aims at the wrong side, its creatures dodge along paths and the
 * prompt replays. The coroutines share state through fields such as total, isRight, Color_num,
 * Scene_num and the error counters.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DragonBones;
using UnityEngine.EventSystems;

public class Scene4 : ILMonoBehaviour
{
    //Path
    GameObject PT_Top, PT_Buttom;
    //List
    /// <summary>
    /// One answer per round, indexed by Scene_num: 1 means the group is correct, 0 means the lone
    /// creature. Five entries give five rounds.
    /// </summary>
    public List<int> Answer_List;
    public List<string> DB;
    //H_num
    public int Scene_num, Single_num, ErrTime, wrong, GoldTime, Color_num;
    //Check
    public bool canSelect, isRight, isEat;
    //Audio Clip
    AudioClip Tx_audio;
    AudioClip _game_audio;
    AudioSource audioPlayer;
    AudioSource Tx;
    //offset
    int offset;
    //total
    int total;

    // Use this for initialization
    void Start()
    {
        ShowRightTips(75);
        //呼叫元件
        Tx = GameObject.Find("Tx").GetComponent<AudioSource>();
        audioPlayer = GameObject.Find("GameAudio").GetComponent<AudioSource>();
        if (LevelSceneHelper.EnablePlayBgAudio())
        {
            GameObject.Find("BGM").GetComponent<AudioSource>().Play();
        }
        //新建List
        Answer_List = new List<int>();
        DB = new List<string>();
        //H_num initial
        Answer_List.Add(1);
        Answer_List.Add(1);
        Answer_List.Add(0);
        Answer_List.Add(1);
        Answer_List.Add(0);
        //Path
        DB.Add("Assets/Resources/Animations/finger_tip/texture.json");
        PT_Top = GameObject.Find("PT");
        PT_Buttom = GameObject.Find("PT_bottom");
        //開始遊戲
        StartCoroutine(Re_Loading());
    }

    // Update is called once per frame
    void Update()
    {
        Click_Obj();
    }

    /// <summary>
    /// 點擊判斷
    /// </summary>
    void Click_Obj()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (!canSelect)
            {
                return;
            }

            // A zero-length direction makes the raycast a point test that returns the 2D collider
            // under the cursor, if there is one.
            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);

            // Re_Loading names each side's child 0 collider "0" on the lone creature's side and
            // "1" on the group's side, so matching the round's answer digit tells which side was
            // hit; its parent is the Left or Right root.
            if (hit.collider != null && hit.collider.name.Contains(Answer_List[Scene_num] + ""))
            {
                if (canSelect)
                {
                    // Cleared before the coroutine starts, so further clicks are ignored while the
                    // shot and animations play.
                    canSelect = false;
                    Tx_audio = ResourcesUtil.Load<AudioClip>("audios/Effect/4/true.mp3");
                    Tx.clip = Tx_audio;
                    Tx.Play();
                    StartCoroutine(Select_True(hit.collider.transform.parent.gameObject));
                }
            }
            // A click that misses every collider fails both checks and leaves canSelect on.
            if (hit.collider != null && !hit.collider.name.Contains(Answer_List[Scene_num] + ""))
            {
                if (canSelect)
                {
                    canSelect = false;
                    Tx_audio = ResourcesUtil.Load<AudioClip>("audios/Effect/4/false.mp3");
                    Tx.clip = Tx_audio;
                    Tx.Play();
                    StartCoroutine(Select_False());
                }
            }
        }
    }

    /// <summary>
    /// 刪除骨架及子物件
    /// </summary>
    void Remove_DB()
    {
        // Loops start at index 1, which skips child 0 of each side, the collider that Re_Loading
        // renames.
        for (int i = 1; i < GameObject.Find("Right").transform.childCount; i++)
        {
            for (int j = 0; j < GameObject.Find("Right").transform.GetChild(i).childCount; j++)
            {
                Destroy(GameObject.Find("Right").transform.GetChild(i).GetChild(0).gameObject);
            }
            Destroy(GameObject.Find("Right").transform.GetChild(i).GetComponent<UnityArmatureComponent>());
        }
        for (int i = 1; i < GameObject.Find("Left").transform.childCount; i++)
        {
            for (int j = 0; j < GameObject.Find("Left").transform.GetChild(i).childCount; j++)
            {
                Destroy(GameObject.Find("Left").transform.GetChild(i).GetChild(0).gameObject);
            }
            Destroy(GameObject.Find("Left").transform.GetChild(i).GetComponent<UnityArmatureComponent>());
        }
    }

    //選到正確
    IEnumerator Select_True(GameObject SelectObj)
    {
        _game_audio = ResourcesUtil.Load<AudioClip>("audios/True/" + Random.Range(0, 3) + ".mp3");
        audioPlayer.clip = _game_audio;
        audioPlayer.Play();

        GameObject.Find("Tip").transform.position = new Vector3(10, 10, 10);
        GameObject SelectObj2;
        // isRight marks the correct side, so SelectObj2 is the opposite side, and offset 1 aims
        // the cannon to the right at the correct side.
        if (isRight)
        {
            SelectObj2 = GameObject.Find("Left");
            offset = 1;
        }
        else
        {
            SelectObj2 = GameObject.Find("Right");
            offset = 0;
        }

        yield return StartCoroutine(Shoot_Arm(offset));

        // Polls until the shell crosses y = 0. It starts at y = -2.26 and reaches 4.5 in 2
        // seconds, so the wait is about 0.67 seconds.
        while (GameObject.Find("paodan").transform.position.y <= 0)
        {
            yield return new WaitForSeconds(Time.deltaTime);
        }

        iTween.Stop(GameObject.Find("paodan"));
        // Switches the shell from flight animation 1 + 2*Color_num to the matching hit animation;
        // for example, Color_num 2 gives "5" and then "6".
        GameObject.Find("paodan").GetComponent<UnityArmatureComponent>().animation.Play((2 + 2 * Color_num).ToString());

        Tx_audio = ResourcesUtil.Load<AudioClip>("audios/Effect/4/Hit.mp3");
        Tx.clip = Tx_audio;
        Tx.Play();

        // With answer 1, SelectObj holds the group, so its total members are hit first and then
        // the lone creature on SelectObj2. Answer 0 reverses the roles. Both sides are empty
        // before the next round spawns.
        if (Answer_List[Scene_num] == 1)
        {
            for (int i = 0; i < total; i++)
            {
                SelectObj.transform.Find("ene" + i).gameObject.GetComponent<UnityArmatureComponent>().animation.Play("5");
            }
            yield return new WaitForSeconds(0.32f);
            for (int i = 0; i < total; i++)
            {
                Destroy(SelectObj.transform.Find("ene" + i).gameObject);
            }
            yield return new WaitForSeconds(0.5f);

            SelectObj2.transform.Find("ene" + 0).gameObject.GetComponent<UnityArmatureComponent>().animation.Play("6");
            yield return new WaitForSeconds(0.32f);
            Destroy(SelectObj2.transform.Find("ene" + 0).gameObject);
        }
        else
        {
            SelectObj.transform.Find("ene" + 0).gameObject.GetComponent<UnityArmatureComponent>().animation.Play("5");
            yield return new WaitForSeconds(0.32f);
            Destroy(SelectObj.transform.Find("ene" + 0).gameObject);
            yield return new WaitForSeconds(0.32f);

            for (int i = 0; i < total; i++)
            {
                SelectObj2.transform.Find("ene" + i).gameObject.GetComponent<UnityArmatureComponent>().animation.Play("6");
            }
            yield return new WaitForSeconds(0.32f);
            for (int i = 0; i < total; i++)
            {
                Destroy(SelectObj2.transform.Find("ene" + i).gameObject);
            }
        }
        GameObject.Find("paodan").transform.position = new Vector3(10, 10, 10);
        yield return new WaitForSeconds(0.1f);

        Scene_num++;
        LevelSceneHelper.SetSceneProgress(5, Scene_num);
        // Fewer than three wrong clicks in the round earns 2 gold, otherwise 1, so a level without
        // mistakes gives 10.
        if (ErrTime < 3)
        {
            GoldTime += 2;
        }
        else
        {
            GoldTime += 1;
        }
        ErrTime = 0;
        //開啟點擊
        SelectObj.transform.GetChild(0).gameObject.GetComponent<CircleCollider2D>().enabled = true;
        // Both sides' child 0 colliders, the ones Click_Obj hits, are enabled again before the
        // next round.
        SelectObj2.transform.GetChild(0).gameObject.GetComponent<CircleCollider2D>().enabled = true;

        //檢查通關
        if (Scene_num < 5)
        {
            StartCoroutine(Re_Loading());
        }
        else
        {
            // After the fifth round the level's total of wrong clicks and the collected gold are
            // reported before completion.
            LevelSceneHelper.SetWrong(wrong);
            LevelSceneHelper.ShowGoldCollector(GoldTime, 0, () => { LevelSceneHelper.Complete(); }, true);
        }

        yield break;
    }

    //選到錯誤
    IEnumerator Select_False()
    {
        //小叮噹出現
        GameObject.Find("Tip").transform.position = new Vector3(10, 10, 10);
        ErrTime++;
        wrong += 1;
        canSelect = false;
        yield return new WaitForSeconds(0.01f);

        int i;
        int offset;
        GameObject SelectObj;
        // A wrong click means the other side was hit, so SelectObj is the side opposite the
        // correct one and the shot aims at it. This local offset shadows the field.
        if (isRight)
        {
            offset = 0;
            SelectObj = GameObject.Find("Left").gameObject;
        }
        else
        {
            offset = 1;
            SelectObj = GameObject.Find("Right").gameObject;
        }
        //發出炮台
        yield return StartCoroutine(Shoot_Arm(offset));

        //產生素材
        if (Answer_List[Scene_num] == 0)
        {
            // With answer 0 the wrong side holds the group, so each member dodges along its own
            // iTweenPath, named from the side and the member number; for example, "LeftNew Path 1"
            // is used for ene0 on Left.
            for (i = 0; i < total; i++)
            {
                iTween.MoveTo(SelectObj.transform.Find("ene" + i).gameObject, iTween.Hash("path",iTweenPath.GetPath((SelectObj).name+"New Path "+ (i + 1)), "time", 2, "easetype", iTween.EaseType.linear));
            }
        }
        else
        {
            // Otherwise the wrong side holds only the lone creature, which uses path 1.
            iTween.MoveTo(SelectObj.transform.Find("ene" + 0).gameObject, iTween.Hash("path", iTweenPath.GetPath((SelectObj).name + "New Path " + 1), "time", 2, "easetype", iTween.EaseType.linear));
        }

        // The two 1-second waits time the effect sounds to the 2-second dodge tween.
        yield return new WaitForSeconds(1f);
        Tx_audio = ResourcesUtil.Load<AudioClip>("audios/Effect/4/duokai.mp3");
        Tx.clip = Tx_audio;
        Tx.Play();

        yield return new WaitForSeconds(1f);
        Tx_audio = ResourcesUtil.Load<AudioClip>("audios/Effect/4/xiao.mp3");
        Tx.clip = Tx_audio;
        Tx.Play();

        //小叮噹正確復原
        if (Answer_List[Scene_num] == 0)
        {
            //動畫
            for (i = 0; i < total; i++)
            {
                // Animation "4" plays with the wrong-answer voice, and after 1.2 seconds the
                // creatures return to "2", the animation the loaders start after spawning.
                SelectObj.transform.Find("ene" + i).gameObject.GetComponent<UnityArmatureComponent>().animation.Play("4");
            }
            _game_audio = ResourcesUtil.Load<AudioClip>("audios/False/" + Random.Range(0, 3) + ".mp3");
            audioPlayer.clip = _game_audio;
            audioPlayer.Play();
            //Speckingincorrectly
            yield return new WaitForSeconds(1.2f);
            for (i = 0; i < total; i++)
            {
                SelectObj.transform.Find("ene" + i).gameObject.GetComponent<UnityArmatureComponent>().animation.Play("2");
            }
        }
        else
        {
            _game_audio = ResourcesUtil.Load<AudioClip>("audios/False/" + Random.Range(0, 3) + ".mp3");
            audioPlayer.clip = _game_audio;
            audioPlayer.Play();
            SelectObj.transform.Find("ene" + 0).gameObject.GetComponent<UnityArmatureComponent>().animation.Play("4");
            //Speckingincorrectly
            yield return new WaitForSeconds(1.2f);
            SelectObj.transform.Find("ene" + 0).gameObject.GetComponent<UnityArmatureComponent>().animation.Play("2");
        }

        //重複播音頻
        StartCoroutine(Audio_Answer());

        // Audio_Answer, started just above, replays the prompt and is what turns canSelect back
        // on.
        yield break;
    }

    //發射炮台
    IEnumerator Shoot_Arm(int offset)
    {
        // Color_num is 0 to 3 and is kept in the field so Select_True can play the matching hit
        // animation.
        Color_num = UnityEngine.Random.Range(0, 4);
        GameObject.Find("paodan").GetComponent<UnityArmatureComponent>().animation.Play((1 + 2 * Color_num).ToString());
        // offset 1 gives z = 29 - 58 = -29 and offset 0 gives 29, turning the turret right or
        // left. The shell's start x (0.9 or -0.9) and target x (6 or -6) follow the same sign.
        iTween.RotateTo(PT_Top, iTween.Hash("z", 29 - 58 * offset, "time", 0.5f, "easeType", iTween.EaseType.linear));
        yield return new WaitForSeconds(0.5f);
        PT_Top.GetComponent<UnityArmatureComponent>().animation.Play("4");
        PT_Buttom.GetComponent<UnityArmatureComponent>().animation.Play("3");

        yield return new WaitForSeconds(0.4f);
        PT_Top.GetComponent<UnityArmatureComponent>().animation.Play("6");
        PT_Buttom.GetComponent<UnityArmatureComponent>().animation.Play("5");
        yield return new WaitForSeconds(0.05f);
        iTween.RotateTo(PT_Top, iTween.Hash("z", 0, "time", 0.5f, "easeType", iTween.EaseType.linear));
        GameObject.Find("paodan").transform.position = new Vector3(-0.9f + 1.8f * offset, -2.26f, 0f);
        // The coroutine ends once the shell is launched, so callers resume while the 2-second
        // flight is still running.
        iTween.MoveTo(GameObject.Find("paodan"), iTween.Hash("position", new Vector3(-6 + 12 * offset, 4.5f, 0), "time", 2, "easetype", iTween.EaseType.linear));

    }

    //顯示小叮噹和播放提示
    IEnumerator Re_Loading()
    {
        //產生生素材
        if (Random.Range(0, 2) == 0)
        {
            //依題目呼叫物件
            if (Answer_List[Scene_num] == 0)
            {
                // In every branch the lone creature's side gets the collider name "0" and the
                // group's side "1", matching the meanings in Answer_List; only the placement
                // changes.
                GameObject.Find("Left").transform.GetChild(0).name = "0";
                GameObject.Find("Right").transform.GetChild(0).name = "1";
                StartCoroutine(Loading_Multiple(GameObject.Find("Right").gameObject, 1));
                StartCoroutine(Loading_Single(GameObject.Find("Left").gameObject, -1));
            }
            else
            {
                GameObject.Find("Right").transform.GetChild(0).name = "0";
                GameObject.Find("Left").transform.GetChild(0).name = "1";
                StartCoroutine(Loading_Multiple(GameObject.Find("Left").gameObject, -1));
                StartCoroutine(Loading_Single(GameObject.Find("Right").gameObject, 1));
            }
            // In this branch the correct side is Left for both answers, so isRight is false; the
            // else branch mirrors it.
            isRight = false;
        }
        else
        {
            if (Answer_List[Scene_num] == 0)
            {
                GameObject.Find("Right").transform.GetChild(0).name = "0";
                GameObject.Find("Left").transform.GetChild(0).name = "1";
                StartCoroutine(Loading_Multiple(GameObject.Find("Left").gameObject, -1));
                StartCoroutine(Loading_Single(GameObject.Find("Right").gameObject, 1));
            }
            else
            {
                GameObject.Find("Left").transform.GetChild(0).name = "0";
                GameObject.Find("Right").transform.GetChild(0).name = "1";
                StartCoroutine(Loading_Multiple(GameObject.Find("Right").gameObject, 1));
                StartCoroutine(Loading_Single(GameObject.Find("Left").gameObject, -1));
            }
            isRight = true;
        }
        Debug.Log(isRight+"=============="+Answer_List[Scene_num]);

        yield return new WaitForSeconds(1f);

        //小叮噹
        if (Scene_num == 0)
        {
            StartCoroutine(Tip());
            yield return Tip();
        }

        // Clicks stay blocked until this prompt finishes.
        StartCoroutine(Audio_Answer());
    }

    //產生單個物件
    IEnumerator Loading_Single(GameObject FatherObj, int offset)
    {
        // On Left, slot 1 is mirrored. The clone's x scale takes offset, which is -1 on Left and 1
        // on Right.
        if (FatherObj.name.Contains("Left"))
        {
            FatherObj.transform.GetChild(1).localScale = new Vector3(-1, 1, 1);
        }

        Single_num = 1;
        // Random.Range with int bounds excludes the maximum, so prefabIndex is 0 to 5, and the
        // sorting order follows it.
        int prefabIndex = Random.Range(0, 6);
        GameObject loadclone = Instantiate(ResourcesUtil.Load<GameObject>("Prefabs/ene" + prefabIndex + ".prefab"));
        loadclone.transform.localScale = new Vector3(offset, 1, 1);
        loadclone.transform.position = FatherObj.transform.GetChild(1).position;
        loadclone.transform.parent = FatherObj.transform;
        loadclone.GetComponent<UnityArmatureComponent>().sortingOrder = prefabIndex + 1;
        // Both loaders name a clone "ene0", but under different parents, so transform.Find on each
        // side resolves its own clone.
        loadclone.name = "ene" + 0;
        yield return new WaitForSeconds(0.64f);
        FatherObj.transform.Find("ene" + 0).gameObject.GetComponent<UnityArmatureComponent>().animation.Play("2");
    }

    //產生多個物件
    IEnumerator Loading_Multiple(GameObject FatherObj2, int offset)
    {
        // Integer range of 3 to 6. Slots start at child 1, so the side needs at least total + 1
        // children.
        total = Random.Range(3, 7);

        if (FatherObj2.name.Contains("Left"))
        {
            for (int i = 1; i < total + 1; i++)
            {
                FatherObj2.transform.GetChild(i).localScale = new Vector3(-1, 1, 1);
            }
        }

        for (int i = 0; i < total; i++)
        {
            // Each member uses a different prefab, ene0 to ene(total-1), placed in slot i + 1 with
            // sorting order i + 1.
            GameObject loadclone = Instantiate(ResourcesUtil.Load<GameObject>("Prefabs/ene" + i + ".prefab"));
            loadclone.transform.localScale = new Vector3(offset, 1, 1);
            loadclone.transform.position = FatherObj2.transform.GetChild(i + 1).position;
            loadclone.transform.parent = FatherObj2.transform;
            loadclone.GetComponent<UnityArmatureComponent>().sortingOrder = i + 1;
            loadclone.name = "ene" + i;
        }
        // Both loaders wait 0.64 seconds before starting animation "2".
        yield return new WaitForSeconds(0.64f);
        for (int i = 0; i < total; i++)
        {
            FatherObj2.transform.Find("ene" + i).gameObject.GetComponent<UnityArmatureComponent>().animation.Play("2");
        }
    }

    //小叮噹出現
    IEnumerator Tip()
    {
        yield break;
    }

    //播放音頻
    IEnumerator Audio_Answer()
    {
        //開始音效
        if (Scene_num == 0 && ErrTime == 0 && canSelect == false)
        {
            _game_audio = ResourcesUtil.Load<AudioClip>("audios/4/start.mp3");
            PlayTipsAudioClip(audioPlayer, _game_audio, null);
            yield return new WaitForSeconds(_game_audio.length + 0.5f);
        }

        //播指令
        _game_audio = ResourcesUtil.Load<AudioClip>("audios/4/" + Answer_List[Scene_num] + ".mp3");
        // The instruction clip is chosen by the answer digit; for example, audios/4/0.mp3 plays
        // when the lone creature is correct. Each wait lasts the clip length plus 0.5 seconds.
        PlayTipsAudioClip(audioPlayer, _game_audio, null);
        yield return new WaitForSeconds(_game_audio.length + 0.5f);

        //演示
        if (Scene_num == 0)
        {
            // In round 0 the Tip demo appears at x = 3 or -3 on the correct side. Select_True and
            // Select_False move it off-screen to (10,10,10).
            GameObject.Find("Tip").GetComponent<UnityArmatureComponent>().animation.Play("1");
            if (isRight)
            {
                GameObject.Find("Tip").transform.position = new Vector3(3, -1, 0);
            }
            else
            {
                GameObject.Find("Tip").transform.position = new Vector3(-3, -1, 0);
            }
            yield return new WaitForSeconds(0.24f);
            GameObject.Find("Tip").GetComponent<UnityArmatureComponent>().animation.Play("2");
        }

        // Because this is set last, clicks are accepted only after all prompt audio and the demo
        // have finished.
        canSelect = true;

        yield break;
    }
}
