/*
 * Runs a five-round choice game: each round puts one item in one of six slots on one side (Left or
 * Right) and three to six items on the other, plays a spoken question, and waits for a click on
 * the side that matches that round's entry in Answer_List. Re_Loading sets up a round by labelling
 * the sides and starting Loading_Single and Loading_Multiple, then Audio_Answer asks the question
 * and opens input through canSelect. Click_Obj sends a click to Select_True or Select_False. A
 * wrong pick replays the question; a right one moves the items into the round's basket, awards
 * gold, and starts the next round or, after the fifth, reports results and loads scene_3.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DragonBones;
public class Scene2 : ILMonoBehaviour {
    /// <summary>
    /// Slot indices (0 to 5) used on the many-items side in the current round; Loading_Multiple
    /// appends to it and Select_True clears it at the end of each round.
    /// </summary>
    public List<int> Rd_Multiple;
    /// <summary>
    /// Correct label per round, indexed by Scene_num: 0 means the one-item side is right, 1 means
    /// the many-items side is.
    /// </summary>
    public List<int> Answer_List;
    /// <summary>
    /// Current round, 0 to 4; it also picks the basket object "Basket" + Scene_num.
    /// </summary>
    public int Scene_num;
    public int Single_num;
    /// <summary>
    /// Wrong picks in the current round, reset when the round is solved; wrong keeps the total for
    /// all rounds.
    /// </summary>
    public int ErrTime;
    public int wrong;
    public int GoldTime;
    /// <summary>
    /// Starts false, so clicks are ignored until Audio_Answer has finished playing the question;
    /// every pick sets it false again.
    /// </summary>
    public bool canSelect;
    /// <summary>
    /// True when the correct side is Right; used only to place the first-round hint.
    /// </summary>
    public bool isRight;
    AudioClip Tx_audio;
    AudioClip _game_audio;
    AudioSource audioPlayer;
    AudioSource Tx;

    private void Start () {
        ShowRightTips(75f);
        Tx = GameObject.Find("Tx").GetComponent<AudioSource>();

        audioPlayer = GameObject.Find("GameAudio").GetComponent<AudioSource>();
        if(LevelSceneHelper.EnablePlayBgAudio() == true){
            GameObject.Find("BGM").GetComponent<AudioSource>().Play();
        }
        Rd_Multiple = new List<int>();
        Answer_List = new List<int>();
        // Five entries, so five rounds; Select_True ends the game once Scene_num reaches 5.
        Answer_List.Add(1);
        Answer_List.Add(0);
        Answer_List.Add(1);
        Answer_List.Add(0);
        Answer_List.Add(0);
        StartCoroutine(Re_Loading());
    }
    private void Update(){
        Click_Obj();
    }
    private void Click_Obj(){
        if(Input.GetMouseButtonDown(0)){
            if(!canSelect){
                return;
            }
            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
            // Re_Loading renames each side's first child to "0" or "1", so this test passes when
            // that name holds the digit of this round's answer.
            if(hit.collider != null && hit.collider.transform.GetChild(0).name.Contains(Answer_List[Scene_num] + "")){
                Tx_audio = ResourcesUtil.Load<AudioClip>("audios/Effect/2/Hit.mp3");
                Tx.clip = Tx_audio;
                Tx.Play();
                canSelect = false;
                StartCoroutine(Select_True(hit.collider.gameObject));

            }
            // Mutually exclusive with the check above, so a click starts exactly one of the two
            // coroutines.
            if(hit.collider != null && !hit.collider.transform.GetChild(0).name.Contains(Answer_List[Scene_num] + "")){
                canSelect = false;
                StartCoroutine(Select_False(hit.collider.gameObject));
            }
        }
    }
    private IEnumerator Re_Loading(){
        Debug.Log("Re_Loading");
        GameObject Father;
        GameObject Father2;
        // Random.Range(0, 2) gives 0 or 1. It picks the layout, and the answer then decides which
        // side gets "0". For example, roll 0 with answer 1 gives Right "0" and Left "1", so the
        // correct side is Left and isRight is false.
        if (Random.Range(0, 2) == 0){
            if (Answer_List[Scene_num] == 0){
                Father = GameObject.Find("Left");
                Father2 = GameObject.Find("Right");
                Father.transform.GetChild(0).name = "0";
                Father2.transform.GetChild(0).name = "1";
            }
            else{
                Father = GameObject.Find("Right");
                Father2 = GameObject.Find("Left");
                Father.transform.GetChild(0).name = "0";
                Father2.transform.GetChild(0).name = "1";
            }
            isRight = false;
        }
        else{
            if (Answer_List[Scene_num] == 0){
                Father = GameObject.Find("Right");
                Father2 = GameObject.Find("Left");
                Father.transform.GetChild(0).name = "0";
                Father2.transform.GetChild(0).name = "1";
            }
            else{
                Father = GameObject.Find("Left");
                Father2 = GameObject.Find("Right");
                Father.transform.GetChild(0).name = "0";
                Father2.transform.GetChild(0).name = "1";
            }
            isRight = true;
        }
        // Father2 always carries the "1" label and gets the many items; Father carries "0" and
        // gets one.
        StartCoroutine(Loading_Multiple(Father2));
        StartCoroutine(Loading_Single(Father));
        // Slides this round's basket up to y = -2.1 over one second; Select_True later moves it
        // down to -6.25 and destroys it.
        iTween.MoveTo(GameObject.Find("Basket" + Scene_num),iTween.Hash("position", new Vector3(0f, -2.1f, 0f), "time",1, "easetype",iTween.EaseType.easeOutQuad));
        yield return new WaitForSeconds(1f);
        if(Scene_num == 0){
            StartCoroutine(Tip());
            yield return Tip();
        }
        StartCoroutine(Audio_Answer());
    }
    private IEnumerator Select_True(GameObject SelectObj){
        _game_audio = ResourcesUtil.Load<AudioClip>("audios/True/" + Random.Range(0, 3) + ".mp3");
        audioPlayer.clip = _game_audio;
        audioPlayer.Play();
        GameObject.Find("Tip2").transform.position = new Vector3(10, 10, 10);
        // A label of "1" means the many-items side was chosen, so every item in Rd_Multiple is
        // moved.
        if(SelectObj.transform.GetChild(0).name.Equals("1")){            
            for(int i = 0;i<Rd_Multiple.Count;i++){
                Debug.Log("Lb"+Rd_Multiple[i]);
                GameObject item = SelectObj.transform.Find("Lb" + Rd_Multiple[i]).transform.Find("Lb_obj").gameObject;
                SelectObj.transform.Find("Lb" + Rd_Multiple[i]).transform.Find("LB").GetComponent<UnityArmatureComponent>().animation.Play("3",-1);
                yield return new WaitForSeconds(0.32f);
                SelectObj.transform.Find("Lb" + Rd_Multiple[i]).transform.Find("LB").GetComponent<UnityArmatureComponent>().animation.Play("4",-1);
                item.SetActive(true);
                // The path name combines the side name and the slot number plus one; for example,
                // Left with slot 2 uses "LeftNew Path 3".
                iTween.MoveTo(item, iTween.Hash("path",iTweenPath.GetPath(SelectObj.name + "New Path " + (Rd_Multiple[i] + 1)), "time",1, "easetype",iTween.EaseType.easeOutQuad));
                // Each later item gets a higher sorting order, so it draws above the ones already
                // in the basket.
                item.GetComponent<UnityArmatureComponent>().sortingOrder = i + 2;
                yield return new WaitForSeconds(0.2f);
                item.transform.parent = GameObject.Find("Basket" + Scene_num).transform;
                if(i == Rd_Multiple.Count-1){
                    yield return new WaitForSeconds(0.8f);
                }
            }
            // With no earlier error, the unchosen side still needs animation "6". After an error,
            // Select_False has already played it on that side.
            if(SelectObj.name.Equals("Right") && ErrTime == 0){
                GameObject.Find("Left").transform.Find("Lb" + Single_num).transform.Find("LB").GetComponent<UnityArmatureComponent>().animation.Play("6",-1);               
            }
            if(SelectObj.name.Equals("Left") && ErrTime == 0){
                GameObject.Find("Right").transform.Find("Lb" + Single_num).transform.Find("LB").GetComponent<UnityArmatureComponent>().animation.Play("6",-1);                
            }

        }else{
            GameObject item = SelectObj.transform.Find("Lb" + Single_num).transform.Find("Lb_obj").gameObject;
            SelectObj.transform.Find("Lb" + Single_num).transform.Find("LB").GetComponent<UnityArmatureComponent>().animation.Play("3",-1);
            yield return new WaitForSeconds(0.32f);
            SelectObj.transform.Find("Lb" + Single_num).transform.Find("LB").GetComponent<UnityArmatureComponent>().animation.Play("4",-1);
            item.SetActive(true);
            iTween.MoveTo(item, iTween.Hash("path",iTweenPath.GetPath(SelectObj.name + "New Path " + (Single_num + 1)), "time",1, "easetype",iTween.EaseType.easeOutQuad));
            yield return new WaitForSeconds(1.1f);
            item.GetComponent<UnityArmatureComponent>().sortingOrder = Single_num + 1;
            item.transform.parent = GameObject.Find("Basket" + Scene_num).transform;
            if(SelectObj.name.Equals("Right") && ErrTime == 0){
                for(int i = 0;i<Rd_Multiple.Count;i++){
                    GameObject.Find("Left").transform.Find("Lb" + Rd_Multiple[i]).transform.Find("LB").GetComponent<UnityArmatureComponent>().animation.Play("6",-1);
                }
            }
            if(SelectObj.name.Equals("Left") && ErrTime == 0){
                for(int i = 0;i<Rd_Multiple.Count;i++){
                    GameObject.Find("Right").transform.Find("Lb" + Rd_Multiple[i]).transform.Find("LB").GetComponent<UnityArmatureComponent>().animation.Play("6",-1);
                }
            }
        }
        // Two gold for a round solved with fewer than three wrong picks, otherwise one.
        if(ErrTime < 3)
            GoldTime = GoldTime + 2;
        else
            GoldTime = GoldTime + 1;
        ErrTime = 0;
        yield return new WaitForSeconds(0.2f);
        iTween.MoveTo(GameObject.Find("Basket" + Scene_num),iTween.Hash("position", new Vector3(0f, -6.25f, 0f), "time",1, "easetype",iTween.EaseType.easeOutQuad));
        yield return new WaitForSeconds(1f);
        Destroy(GameObject.Find("Basket" + Scene_num));
        // Emptied here so that Loading_Multiple starts the next round from an empty list.
        Rd_Multiple.Clear();
        Scene_num++;
        LevelSceneHelper.SetSceneProgress(5, Scene_num);
        ErrTime = 0;
        // Turns back on any collider that Select_False disabled for a wrong pick.
        GameObject.Find("Right").GetComponent<PolygonCollider2D>().enabled = true;
        GameObject.Find("Left").GetComponent<PolygonCollider2D>().enabled = true;
        if(Scene_num < 5){
            StartCoroutine(Re_Loading());
        }
        else{
            LevelSceneHelper.SetWrong(wrong);
            LevelSceneHelper.ShowGoldCollector(GoldTime, 0, () => {
                LevelSceneHelper.LoadScene("scene_3", true);
            }, false);
        }
    }
    private IEnumerator Select_False(GameObject SelectObj){
        GameObject.Find("Tip2").transform.position = new Vector3(10, 10, 10);
        _game_audio = ResourcesUtil.Load<AudioClip>("audios/False/" + Random.Range(0, 3) + ".mp3");
        audioPlayer.clip = _game_audio;
        audioPlayer.Play();
        // Answer 0 means the one-item side was correct, so the clicked wrong side is the
        // many-items side and all its slots react.
        if(Answer_List[Scene_num] == 0){
            for(int i = 0;i<Rd_Multiple.Count;i++){
                SelectObj.transform.Find("Lb" + Rd_Multiple[i]).transform.Find("LB").GetComponent<UnityArmatureComponent>().animation.Play("6",-1);
            }
        }
        else{
            SelectObj.transform.Find("Lb" + Single_num).transform.Find("LB").GetComponent<UnityArmatureComponent>().animation.Play("6",-1);
        }
        // Disables the wrong side so that it cannot be hit again this round.
        SelectObj.GetComponent<PolygonCollider2D>().enabled = false;
        ErrTime++;
        wrong++;
        yield return new WaitForSeconds(_game_audio.length);
        // Replays the question. Because ErrTime is now nonzero, Audio_Answer skips the first-round
        // intro and then sets canSelect true again.
        StartCoroutine(Audio_Answer());
    }
    private IEnumerator Loading_Single(GameObject FatherObj){
        // Random.Range with integers excludes the maximum, so the slot is 0 to 5.
        Single_num = Random.Range(0, 6);
        Debug.Log(FatherObj+""+Single_num);
        FatherObj.transform.Find("Lb" + Single_num).Find("LB").gameObject.GetComponent<UnityArmatureComponent>().animation.Play("1",-1);
        yield return new WaitForSeconds(0.16f);
        _game_audio = ResourcesUtil.Load<AudioClip>("audios/Effect/2/Reload.mp3");
        // In the first round, a null clip keeps the reload sound silent.
        if (Scene_num == 0){
            audioPlayer.clip = null;
        }
        else audioPlayer.clip = _game_audio;
        audioPlayer.Play();
        yield return new WaitForSeconds(0.46f);
        FatherObj.transform.Find("Lb" + Single_num).Find("LB").gameObject.GetComponent<UnityArmatureComponent>().animation.Play("2",-1);
        GameObject Item = Instantiate(ResourcesUtil.Load<GameObject>("Prefabs/Lb_obj.prefab"));
        Item.transform.parent = FatherObj.transform.Find("Lb" + Single_num);
        Item.transform.localPosition = Vector3.zero;
        // Renamed so that Select_True's Find("Lb_obj") locates this instance rather than the
        // "(Clone)" name.
        Item.name = "Lb_obj";
    }   
    private IEnumerator Loading_Multiple(GameObject FatherObj2){
        Debug.Log("Loading_Multiple");
        // Draws a count from 3 to 6, and the loop below takes that many distinct slots from a pool
        // of 0 to 5. For example, with Rd = 3, picking pool index 2 takes slot 2 and leaves
        // [0,1,3,4,5] for the next draw.
        int Rd = Random.Range(3, 7);
        List<int> Rd_Temp = new List<int>();
        for(int i = 0;i<6;i++){
            Rd_Temp.Add(i);
        }
        for(int i = 0;i<Rd;i++){
            int poolIndex = Random.Range(0, Rd_Temp.Count);
            Rd_Multiple.Add(Rd_Temp[poolIndex]);
            Rd_Temp.RemoveAt(poolIndex);
        }
        for(int i = 0;i<Rd;i++){
            FatherObj2.transform.Find("Lb" + Rd_Multiple[i]).Find("LB").GetComponent<UnityArmatureComponent>().animation.Play("1",-1);
        }

        yield return new WaitForSeconds(0.16f);
        _game_audio = ResourcesUtil.Load<AudioClip>("audios/Effect/2/Reload.mp3");
        if (Scene_num == 0){
            audioPlayer.clip = null;
        }
        else audioPlayer.clip = _game_audio;
        audioPlayer.Play();
        yield return new WaitForSeconds(0.46f);
        for(int i = 0;i<Rd;i++){
            FatherObj2.transform.Find("Lb" + Rd_Multiple[i]).Find("LB").GetComponent<UnityArmatureComponent>().animation.Play("2",-1);
            GameObject Item = Instantiate(ResourcesUtil.Load<GameObject>("Prefabs/Lb_obj.prefab"));
            Item.transform.parent = FatherObj2.transform.Find("Lb" + Rd_Multiple[i]);
            Item.transform.localPosition = Vector3.zero;
            Item.name = "Lb_obj";
        }
        Rd_Temp.Clear();
    }
    private IEnumerator Tip(){
        yield break;
    }
    private IEnumerator Audio_Answer(){
        Debug.Log("Audio_Answer");
        // The intro clip plays only on the first attempt of the first round, followed by an extra
        // half-second pause.
        if(Scene_num == 0 && ErrTime == 0){
	        _game_audio = ResourcesUtil.Load<AudioClip>("audios/2/start.mp3");
            PlayTipsAudioClip(audioPlayer, _game_audio);
            yield return new WaitForSeconds(_game_audio.length + 0.5f);
        }
        // Loads the question clip for the current answer, either "audios/2/0.mp3" or
        // "audios/2/1.mp3".
        _game_audio = ResourcesUtil.Load<AudioClip>("audios/2/" + Answer_List[Scene_num] + ".mp3");
        PlayTipsAudioClip(audioPlayer, _game_audio);
        yield return new WaitForSeconds(_game_audio.length); 
        // The first round also shows the Tip2 hint over the correct side: x = 3 when isRight,
        // otherwise x = -3. Both picks move it away to (10,10,10).
        if(Scene_num == 0){
            GameObject.Find("Tip2").GetComponent<UnityArmatureComponent>().animation.Play("1",-1);
            if(isRight){
                GameObject.Find("Tip2").transform.position = new Vector3(3f, -1, 0f);
            }else{
                GameObject.Find("Tip2").transform.position = new Vector3(-3f, -1, 0f);
            }
            yield return new WaitForSeconds(0.24f);
            GameObject.Find("Tip2").GetComponent<UnityArmatureComponent>().animation.Play("2",-1);
        }
        canSelect = true;
        
    }
}
