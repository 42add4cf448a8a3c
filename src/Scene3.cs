/*
 * Runs a five-round choice game. Each round places a single item on one side and a group on the
 * other, and names each side's first child "0" or "1" so a click can be matched against the
 * round's answer. The sides are animated with DragonBones and iTween. Start fills the answers and
 * launches Re_Loading, which picks the sides, runs both loaders in parallel and then Audio_Answer,
 * which plays the prompt and reopens input. Update polls clicks: a hit whose collider name
 * contains the answer digit runs Select_True, and any other hit runs Select_False. Select_False
 * sends the non-answer side away and replays the prompt, while Select_True clears both sides,
 * scores the round and either reloads or leaves for scene_4.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs five rounds driven by Answer_List; each round shows a single group and a multiple group of
/// 3 to 6 on sides drawn at random, and canSelect gates clicks until the prompt audio has finished.
/// </summary>
public class Scene3 : ILMonoBehaviour
{
    /// <summary>
    /// Eating animation picked at random from Bg's eat0, eat1 or eat2 in each Re_Loading;
    /// Select_True lifts it to y = 10 when the round ends.
    /// </summary>
    GameObject eat_obj;
    /// <summary>
    /// The single side's LS1 item, set by Loading_Single; in round 0 Audio_Answer places the Tip
    /// hint 0.66 units to its right.
    /// </summary>
    GameObject Tip_mouse;



    //选择物的随机数
    public List<int> Rd_Multiple;
    /// <summary>
    /// One entry per round, indexed by Scene_num. 0 means the single side is correct and 1 the
    /// group side, because Re_Loading names the single side's first child "0" and the group's "1".
    /// </summary>
    public List<int> Answer_List;
    /// <summary>
    /// Current round index, 0 to 4 while playing; Select_True increments it and finishes the level
    /// when it reaches 5.
    /// </summary>
    public int Scene_num;  //场景 
    /// <summary>
    /// Child number of the single item; Loading_Single sets it to 1 every round, so the single side
    /// uses LS1.
    /// </summary>
    public int Single_num;//判断场景是多还是单
    /// <summary>
    /// Reset to 0 after each correct answer. Fewer than 3 errors in a round earns 2 gold, otherwise
    /// 1.
    /// </summary>
    public int  ErrTime;//每关错误次数
    /// <summary>
    /// Errors summed over all rounds, handed to LevelSceneHelper.SetWrong after the last round.
    /// </summary>
    public int wrong;
    /// <summary>
    /// Gold total passed to ShowGoldCollector at the end.
    /// </summary>
    public int GoldTime;
    /// <summary>
    /// Set true only at the end of Audio_Answer and cleared on each accepted click, so clicks
    /// during animations and prompts are ignored.
    /// </summary>
    public bool canSelect;
    /// <summary>
    /// Set by Re_Loading before the loaders start. The loaders, Other_Out and both select
    /// coroutines derive their left/right offsets from it.
    /// </summary>
    public bool isRight;//判断点在左边还是右边,true为右边
    public bool isEat;
    AudioClip Tx_audio;

    /// <summary>
    /// Shared by every clip load; each use reassigns it before playing.
    /// </summary>
    AudioClip _game_audio;
    AudioSource audioPlayer;
    AudioSource Tx;


    /// <summary>
    /// Answer_List must be filled before Re_Loading starts, because Re_Loading reads
    /// Answer_List[Scene_num] immediately.
    /// </summary>
    void Start()
    {
        ShowRightTips(75);
        Tx = GameObject.Find("Tx").GetComponent<AudioSource>();
        audioPlayer = GameObject.Find("GameAudio").GetComponent<AudioSource>();
        
        if (LevelSceneHelper.EnablePlayBgAudio())
        {
            GameObject.Find("BGM").GetComponent<AudioSource>().Play();
        }
        Rd_Multiple = new List<int>();
        Answer_List = new List<int>();
        Answer_List.Add(0);
        Answer_List.Add(0);
        Answer_List.Add(1);
        Answer_List.Add(0);
        Answer_List.Add(1);
        StartCoroutine(Re_Loading());

    }




    void Update()
    {
        Click_Obj();
    }

    void Click_Obj()
    {
        if (Input.GetMouseButtonDown(0))
        {

            // A zero direction turns the raycast into a point test at the cursor's world position.
            RaycastHit2D ray = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
            if (ray.collider != null)
            {
                // The match is a substring test of the collider name against the answer digit, so
                // with answer 1 a collider named "1" counts as correct.
                if (ray.collider.name.Contains(Answer_List[Scene_num] + "") && canSelect)
                {

                    canSelect = false;
                    _game_audio = ResourcesUtil.Load<AudioClip>("audios/Effect/3/hit.mp3");
                    audioPlayer.clip = _game_audio;
                    audioPlayer.Play();
                    StartCoroutine(Select_True(ray.collider.gameObject));
                }
            }

            // Runs after the first block; since a correct hit has already cleared canSelect, one
            // click cannot start both coroutines.
            if (ray.collider != null)
            {
                if (!ray.collider.name.Contains(Answer_List[Scene_num] + "") && canSelect)
                {

                    canSelect = false;
                    StartCoroutine(Select_False());
                }
            }
        }
    }
    /// <summary>
    /// z is 1 when the answer is on the right. The other side leaves through Other_Out in parallel
    /// while the chosen items play 6+8z, then 7+8z, and slide to (-1.3 + 2.6z, 1.4). For example, a
    /// right-side answer plays "14", then "15", and moves to (1.3, 1.4).
    /// </summary>
    IEnumerator Select_True(GameObject SelectObj)
    {
        _game_audio = ResourcesUtil.Load<AudioClip>("audios/True/" + UnityEngine.Random.Range(0, 3) + ".mp3");
        audioPlayer.clip = _game_audio;
        audioPlayer.Play();
        canSelect = false;
        // Moves the hint out of view.
        GameObject.Find("Tip").transform.position = new UnityEngine.Vector3(10, 10, 10);
        int z = 0;
        GameObject otherSide;
        if (isRight)
        {
            z=1;
            otherSide = GameObject.Find("Left");
        }
        else
        {
            otherSide = GameObject.Find("Right");
        }
        StartCoroutine(Other_Out(otherSide));
       
        if (Answer_List[Scene_num] == 1)
        {

            for (int a = 0; a < Rd_Multiple.Count; a++)
            {
                SelectObj.transform.parent.Find("LS" + Rd_Multiple[a]).gameObject.GetComponent<DragonBones.UnityArmatureComponent>().animation.Play("" + (6+ 8 * z), -1);
            }
            yield return new WaitForSeconds(0.28f);

            for (int a = 0; a < Rd_Multiple.Count; a++)
            {
                SelectObj.transform.parent.Find("LS" + Rd_Multiple[a]).gameObject.GetComponent<DragonBones.UnityArmatureComponent>().animation.Play("" + (7 + 8 * z), -1);
            }
            iTween.MoveTo(SelectObj.transform.parent.gameObject, iTween.Hash("position", new UnityEngine.Vector3(-1.3f + 2.6f * z, 1.4f, 0), "time", 1.3f, "easetype", iTween.EaseType.easeInOutBack));
            yield return new WaitForSeconds(1.3f);
            _game_audio = ResourcesUtil.Load<AudioClip>("audios/Effect/3/eat1.mp3");
            audioPlayer.clip = _game_audio;
            audioPlayer.Play();

        }
        else
        {
            SelectObj.transform.parent.transform.Find("LS" + Single_num).gameObject.GetComponent<DragonBones.UnityArmatureComponent>().animation.Play("" + (6 + 8 * z), -1);
            yield return new WaitForSeconds(0.28f);

            SelectObj.transform.parent.transform.Find("LS" + Single_num).gameObject.GetComponent<DragonBones.UnityArmatureComponent>().animation.Play("" + (7 + 8 * z), -1);
            iTween.MoveTo(SelectObj.transform.parent.gameObject, iTween.Hash("position", new UnityEngine.Vector3(-1.3f + 2.6f * z, 1.4f, 0), "time", 1.3f, "easetype", iTween.EaseType.easeInOutBack));
            yield return new WaitForSeconds(1.3f);
            _game_audio = ResourcesUtil.Load<AudioClip>("audios/Effect/3/eat0.mp3");
            audioPlayer.clip = _game_audio;
            audioPlayer.Play();
        }

        // After the eating sound, z is flipped so the items switch to the opposite animation set
        // and exit toward (9 - 18z, -4); for a right-side answer z becomes 0 and the side leaves
        // at x = 9.
        yield return new WaitForSeconds(1.7f);
        if(z == 0)
        {
            z = 1;
        }
        else
        {
            z = 0;
        }

        if (Answer_List[Scene_num] == 1)
        {

            for (int a = 0; a < Rd_Multiple.Count; a++)
            {
                SelectObj.transform.parent.Find("LS" + Rd_Multiple[a]).gameObject.GetComponent<DragonBones.UnityArmatureComponent>().animation.Play("" + (6 + 8 * z), -1);
            }
            yield return new WaitForSeconds(0.28f);

            for (int a = 0; a < Rd_Multiple.Count; a++)
            {
                SelectObj.transform.parent.Find("LS" + Rd_Multiple[a]).gameObject.GetComponent<DragonBones.UnityArmatureComponent>().animation.Play("" + (7 + 8 * z), -1);
                SelectObj.transform.parent.Find("LS" + Rd_Multiple[a]).localScale = new UnityEngine.Vector3(0.75f, 0.75f, 1);
            }
        }
        else
        {
            SelectObj.transform.parent.transform.Find("LS" + Single_num).gameObject.GetComponent<DragonBones.UnityArmatureComponent>().animation.Play("" + (6+ 8 * z), -1);
            yield return new WaitForSeconds(0.28f);

            SelectObj.transform.parent.transform.Find("LS" + Single_num).gameObject.GetComponent<DragonBones.UnityArmatureComponent>().animation.Play("" + (7 + 8 * z), -1);
            SelectObj.transform.parent.Find("LS" + Single_num).localScale = new UnityEngine.Vector3(0.75f, 0.75f, 1);
        }
        // Hides the eating animation and its effect before the side exits.
        eat_obj.transform.position =new Vector3 (0,10,0);
        isEat = false;
        GameObject.Find("eat_tx").transform.localScale = Vector3.zero;
        iTween.MoveTo(SelectObj.transform.parent.gameObject, iTween.Hash("position", new UnityEngine.Vector3(9 - 18 * z, -4, 0), "time", 3, "easetype", iTween.EaseType.easeInOutBack));
        yield return new WaitForSeconds(3.1f);

        // Resets both sides for the next round: children 1..6 are hidden with MouseControl and
        // scale restored, and each first-child collider is re-enabled after Select_False may have
        // turned one off.
        for (int i = 1; i < 7; i++)
        {
            GameObject.Find("Left").transform.GetChild(i).gameObject.SetActive(false);
            GameObject.Find("Left").transform.GetChild(i).gameObject.GetComponent<MouseControl>().enabled = true;
            GameObject.Find("Left").transform.GetChild(0).gameObject.GetComponent<CircleCollider2D>().enabled = true;
            GameObject.Find("Left").transform.GetChild(i).localScale = new UnityEngine.Vector3(0.75f, 0.75f, 1);
            GameObject.Find("Right").transform.GetChild(i).gameObject.SetActive(false);
            GameObject.Find("Right").transform.GetChild(i).gameObject.GetComponent<MouseControl>().enabled = true;
            GameObject.Find("Right").transform.GetChild(0).gameObject.GetComponent<CircleCollider2D>().enabled = true;
            GameObject.Find("Right").transform.GetChild(i).localScale = new UnityEngine.Vector3(0.75f, 0.75f, 1);
        }
        yield return new WaitForSeconds(0.1f);

        // Start positions from which the loaders slide the sides in.
        GameObject.Find("Left").transform.position = new UnityEngine.Vector3(-9, -5, 0);
        GameObject.Find("Right").transform.position = new UnityEngine.Vector3(9f, -5, 0);
        // Must be cleared here because Loading_Multiple appends to the list; without this, the old
        // indices would stay alongside the new ones.
        Rd_Multiple.Clear();
        yield return new WaitForSeconds(0.1f);

        Scene_num++;

        // Reports progress as Scene_num out of 5.
        LevelSceneHelper.SetSceneProgress(5, Scene_num);

        if (ErrTime < 3)
        {
            GoldTime = GoldTime + 2;
        }
        else
        {
            GoldTime = GoldTime + 1;
        }

        ErrTime = 0;
        // After round index 4 the level ends with the gold screen and a switch to scene_4.
        if (Scene_num < 5)
        {


            StartCoroutine(Re_Loading());
        }
        else
        {
            LevelSceneHelper.SetWrong(wrong);
            LevelSceneHelper.ShowGoldCollector(GoldTime, 0, () =>
            {
                LevelSceneHelper.LoadScene("scene_4", true);
            }, false);
        }

    }


    /// <summary>
    /// wrongSide is the side not holding the answer; z starts at 0 for Left and 1 for Right. Its
    /// items play 2+8z, then, with z flipped, 6+8z and 7+8z, lose MouseControl, and the side slides
    /// to x = 10 - 20z. For example, a wrong Left side gets z = 1 and goes to x = -10.
    /// </summary>
    IEnumerator Select_False()
    {
        GameObject.Find("Tip").transform.position = new UnityEngine.Vector3(10, 10, 10);
        _game_audio = ResourcesUtil.Load<AudioClip>("audios/False/" + UnityEngine.Random.Range(0, 3) + ".mp3");
        audioPlayer.clip = _game_audio;
        audioPlayer.Play();
        canSelect = false;
        int z ;
        GameObject wrongSide;
        yield return new WaitForSeconds(0.01f);

        if (isRight)
        {
            z = 0;
            wrongSide= GameObject.Find("Left").gameObject;
        }
        else
        {
            z = 1;
            wrongSide = GameObject.Find("Right").gameObject;
        }

        // With answer 0 the single side is correct, so the wrong side holds the group listed in
        // Rd_Multiple.
        if (Answer_List[Scene_num] == 0)
        {

            for (int a = 0; a < Rd_Multiple.Count; a++)
            {
                wrongSide.transform.Find("LS" + Rd_Multiple[a]).gameObject.GetComponent<DragonBones.UnityArmatureComponent>().animation.Play("" + (2 + 8 * z), -1);
            }
            yield return new WaitForSeconds(1.32f);
            if (z == 0)
            {
                z = 1;
            }
            else
            {
                z = 0;
            }
            for (int a = 0; a < Rd_Multiple.Count; a++)
            {
                wrongSide.transform.Find("LS" + Rd_Multiple[a]).gameObject.GetComponent<DragonBones.UnityArmatureComponent>().animation.Play("" + (6 + 8 * z), -1);
            }
            yield return new WaitForSeconds(0.28f);

            for (int a = 0; a < Rd_Multiple.Count; a++)
            {
                wrongSide.transform.Find("LS" + Rd_Multiple[a]).gameObject.GetComponent<DragonBones.UnityArmatureComponent>().animation.Play("" + (7 + 8 * z), -1);
                wrongSide.transform.Find("LS" + Rd_Multiple[a]).gameObject.GetComponent<MouseControl>().enabled = false;
            }
        }
        else
        {

            Debug.Log("Select_False single"  );

            wrongSide.transform.Find("LS" + Single_num).gameObject.GetComponent<DragonBones.UnityArmatureComponent>().animation.Play("" + (2 + 8 * z), -1);
            yield return new WaitForSeconds(1.32f);
            Debug.Log(wrongSide.transform.Find("LS" + Single_num).gameObject.GetComponent<DragonBones.UnityArmatureComponent>().animation.lastAnimationName
            );
            if (z == 0)
            {
                z = 1;
            }
            else
            {
                z = 0;
            }
            wrongSide.transform.Find("LS" + Single_num).gameObject.GetComponent<DragonBones.UnityArmatureComponent>().animation.Play("" + (6 + 8 * z), -1);
            yield return new WaitForSeconds(0.28f);

            wrongSide.transform.Find("LS" + Single_num).gameObject.GetComponent<DragonBones.UnityArmatureComponent>().animation.Play("" + (7 + 8 * z), -1);
            wrongSide.transform.Find("LS" + Single_num).gameObject.GetComponent<MouseControl>().enabled = false;
        }
        // Disabling the first child's collider stops further clicks on this side until Select_True
        // re-enables it.
        wrongSide.transform.GetChild(0).GetComponent<CircleCollider2D>().enabled = false;
        iTween.MoveTo(wrongSide, iTween.Hash("position", new UnityEngine.Vector3(10 - z * 20, 0, 0), "time", 1.5f, "easetype", iTween.EaseType.easeInOutBack));

        yield return new WaitForSeconds(1.5f);
        // Counted after the exit animation. Audio_Answer then replays only the answer clip,
        // because ErrTime is no longer 0, and reopens canSelect.
        ErrTime++;//每次错误
        wrong++;
        StartCoroutine(Audio_Answer());

    }



    /// <summary>
    /// A coin flip chooses the layout: in the first branch the answer side is Left, in the second
    /// it is Right. In both branches the single side's first child is named "0" and the group's
    /// "1".
    /// </summary>
    IEnumerator Re_Loading()
    {

        GameObject singleSide;
        GameObject groupSide;
        // Random.Range(0, 2) returns 0 or 1.
        if (Random.Range(0, 2) == 0)
        {

            if (Answer_List[Scene_num] == 0)//答案为动物，说明左边是对的
            {
                singleSide = GameObject.Find("Left");
                groupSide = GameObject.Find("Right");
                singleSide.transform.GetChild(0).name = "0";
                groupSide.transform.GetChild(0).name = "1";
            }
            else//答案为蔬菜，说明右边是对的
            {
                singleSide = GameObject.Find("Right");
                groupSide = GameObject.Find("Left");
                singleSide.transform.GetChild(0).name = "0";
                groupSide.transform.GetChild(0).name = "1";
            }
            this.isRight = false;//答案在左边，点击左边为正确，右边为错误    

        }
        else//Answer_List[Scene_num]储存所有的答案，用来判定选项位置
        {
            if (Answer_List[Scene_num] == 0)
            {
                singleSide = GameObject.Find("Right");//答案不在左边                
                groupSide = GameObject.Find("Left");
                singleSide.transform.GetChild(0).name = "0";
                groupSide.transform.GetChild(0).name = "1";
            }
            else
            {
                singleSide = GameObject.Find("Left");//答案在左边
                groupSide = GameObject.Find("Right");
                singleSide.transform.GetChild(0).name = "0";
                groupSide.transform.GetChild(0).name = "1";
            }
            this.isRight = true;//答案在右边，点击右边为正确，左边为错误

        }


        // All optional items are hidden before the loaders activate the ones this round uses.
        for (int i = 1; i < 7; i++)//隐藏所有的多项物体
        {
            GameObject.Find("Left").transform.GetChild(i).gameObject.SetActive(false);
            GameObject.Find("Right").transform.GetChild(i).gameObject.SetActive(false);
        }

        // Random.Range(0, 3) picks eat0, eat1 or eat2.
        eat_obj = GameObject.Find("Bg").transform.Find("eat" + Random.Range(0, 3)).gameObject;
        eat_obj.GetComponent<DragonBones.UnityArmatureComponent>().animation.Play("7", -1);
        eat_obj.transform.position = new Vector3(0,0.79f,0);
        // Both loaders run concurrently and read isRight, which was set above. Loading_Multiple
        // refills Rd_Multiple.
        StartCoroutine(Loading_Multiple(groupSide));
        StartCoroutine(Loading_Single(singleSide));
        // Waits 1 s while the sides slide in; the loaders themselves take about 1.6 s in total
        // (0.1 + 1.1 + 0.4).
        yield return new WaitForSeconds(1);
        if (Scene_num == 0)
        {
            StartCoroutine(Tip());
            yield return Tip();
        }
        // Audio_Answer ends by setting canSelect, so play starts only after the prompt.
        StartCoroutine(Audio_Answer());
    }


    /// <summary>
    /// z is 1 exactly when the single side is Right: the answer is on the right with answer 0, or
    /// on the left with answer 1.
    /// </summary>
    IEnumerator Loading_Single(GameObject FatherObj)//选项物中只需要加载一个，分为多还是单
    {
        int z = 0;
        Single_num = 1;
        Debug.Log (isRight+"=============="+Answer_List[Scene_num]);

        if (isRight&&Answer_List[Scene_num] == 0)
        {
            
            z =1;
        }
        if (!isRight && Answer_List[Scene_num] != 0)
        {
            z = 1;
        }
        
        Tip_mouse = FatherObj.transform.Find("LS"+Single_num).gameObject;
        
        FatherObj.transform.Find("LS" + Single_num).gameObject.SetActive(true);
        yield return new WaitForSeconds(0.1f);

        FatherObj.transform.Find("LS" + Single_num).gameObject.GetComponent<DragonBones.UnityArmatureComponent>().animation.Play("" + (7 + 8 * z), -1);
        // Slides in to (-3 + 6z, -2), which is (3, -2) on the right and (-3, -2) on the left.
        iTween.MoveTo(FatherObj, iTween.Hash("position", new UnityEngine.Vector3(-3 + z * 6, -2, 0), "time", 1, "easetype", iTween.EaseType.easeInOutBack));
        yield return new WaitForSeconds(1.1f);

        // Plays 8+8z, then 1+8z after 0.4 s; on the right that sequence is "15", "16", "9".
        FatherObj.transform.Find("LS" + Single_num).gameObject.GetComponent<DragonBones.UnityArmatureComponent>().animation.Play("" + (8 + 8 * z), -1);
        yield return new WaitForSeconds(0.4f);

        FatherObj.transform.Find("LS" + Single_num).gameObject.GetComponent<DragonBones.UnityArmatureComponent>().animation.Play("" + (1 + 8 * z), -1);
    }

    /// <summary>
    /// z is 1 exactly when the group side is Right: the answer is on the right with answer 1, or on
    /// the left with answer 0.
    /// </summary>
    IEnumerator Loading_Multiple(GameObject FatherObj2)//选项物中的多项
    {
        int z = 0;
        if (isRight && Answer_List[Scene_num] == 1)
        {
            z = 1;
        }
        if (!isRight && Answer_List[Scene_num] != 1)
        {
            z = 1;
        }
        // The upper bound is exclusive, so the group has 3 to 6 items.
        int Rd_Num = Random.Range(3, 7);
        // Rd_Multiple receives 0..n-1; only the count is random. For example, n = 4 shows LS0 to
        // LS3.
        for (int a = 0; a < Rd_Num; a++)
        {
            Rd_Multiple.Add(a);
        }
        for (int a = 0; a < Rd_Num; a++)
        {
            FatherObj2.transform.Find("LS" + Rd_Multiple[a]).gameObject.SetActive(true);
        }

        yield return new WaitForSeconds(0.1f);
        for (int a = 0; a < Rd_Num; a++)
        {
            FatherObj2.transform.Find("LS" + Rd_Multiple[a]).gameObject.GetComponent<DragonBones.UnityArmatureComponent>().animation.Play("" + (7 + 8 * z), -1);
        }
        iTween.MoveTo(FatherObj2, iTween.Hash("position", new UnityEngine.Vector3(-3 + z * 6, -2, 0), "time", 1, "easetype", iTween.EaseType.easeInOutBack));
        yield return new WaitForSeconds(1.1f);

        for (int a = 0; a < Rd_Num; a++)
        {
            FatherObj2.transform.Find("LS" + Rd_Multiple[a]).gameObject.GetComponent<DragonBones.UnityArmatureComponent>().animation.Play("" + (8 + 8 * z), -1);
        }
        yield return new WaitForSeconds(0.4f);
        for (int a = 0; a < Rd_Num; a++)
        {
            FatherObj2.transform.Find("LS" + Rd_Multiple[a]).gameObject.GetComponent<DragonBones.UnityArmatureComponent>().animation.Play("" + (1 + 8 * z), -1);
        }
    }


    /// <summary>
    /// b ends up as 1 when isRight and 0 otherwise. With answer 0 the other side holds the group,
    /// otherwise it holds the single item. The side slides to x = 10 - 20b, so a right-side answer
    /// sends Left to x = -10. Select_True does not wait for this coroutine.
    /// </summary>
    IEnumerator Other_Out(GameObject Other)
    {
        int b;
        if (isRight)
        {
            b = 0;
        }
        else
        {
            b = 1;
        }
        if (Answer_List[Scene_num] != 1)
        {
            if (b == 0)
            {
                b = 1;
            }
            else
            {
                b = 0;
            }
            for (int a = 0; a < Rd_Multiple.Count; a++)
            {
                Other.transform.Find("LS" + Rd_Multiple[a]).gameObject.GetComponent<DragonBones.UnityArmatureComponent>().animation.Play("" + (6 + 8 * b), -1);
            }
            yield return new WaitForSeconds(0.28f);

            for (int a = 0; a < Rd_Multiple.Count; a++)
            {
                Other.transform.Find("LS" + Rd_Multiple[a]).gameObject.GetComponent<DragonBones.UnityArmatureComponent>().animation.Play("" + (7 + 8 * b), -1);
            }
        }
        else
        {
            if (b == 0)
            {
                b = 1;
            }
            else
            {
                b = 0;
            }
            Other.transform.Find("LS" + Single_num).gameObject.GetComponent<DragonBones.UnityArmatureComponent>().animation.Play("" + (6 + 8 * b), -1);
            yield return new WaitForSeconds(0.28f);

            Other.transform.Find("LS" + Single_num).gameObject.GetComponent<DragonBones.UnityArmatureComponent>().animation.Play("" + (7 + 8 * b), -1);
        }
        iTween.MoveTo(Other, iTween.Hash("position", new UnityEngine.Vector3(10 - b * 20, 0, 0), "time", 1, "easetype", iTween.EaseType.easeInOutBack));
    }

    IEnumerator Tip()
    {
        yield break;
    }

    /// <summary>
    /// In round 0 with no errors, the start clip plays before the answer clip. Each clip is awaited
    /// for its length plus 0.5 s.
    /// </summary>
    IEnumerator Audio_Answer()
    {
        if (Scene_num == 0 && ErrTime == 0 )
        {
            _game_audio =ResourcesUtil.Load<AudioClip>("audios/3/start.mp3");
            PlayTipsAudioClip(audioPlayer, _game_audio);
              yield return new WaitForSeconds(_game_audio.length+0.5f);
        }
        // The prompt clip is chosen by the answer value, 0 or 1.
        _game_audio = ResourcesUtil.Load<AudioClip>("audios/3/" + Answer_List[Scene_num] + ".mp3");
        PlayTipsAudioClip(audioPlayer, _game_audio);
        yield return new WaitForSeconds(_game_audio.length+0.5f);
        // In round 0 only, the hint appears beside the single item and plays "1", then "2" after
        // 0.24 s.
        if (Scene_num == 0)
        {
            GameObject.Find("Tip").GetComponent<DragonBones.UnityArmatureComponent>().animation.Play("1", -1);
            if (isRight)
            {
                GameObject.Find("Tip").transform.position = new Vector3(Tip_mouse.transform.position.x + 0.66f, Tip_mouse.transform.position.y, 0);

            }
            else
            {
                GameObject.Find("Tip").transform.position = new Vector3(Tip_mouse.transform.position.x + 0.66f, Tip_mouse.transform.position.y, 0);

            }
            yield return new WaitForSeconds(0.24f);
                GameObject.Find("Tip").GetComponent<DragonBones.UnityArmatureComponent>().animation.Play("2", -1);
        }
        // The only place input is reopened.
        canSelect = true;
    }


}
