/*
 * Runs a four-round drag game, with the round order set by Answer_List: each round either spawns
 * one character or three to six, and they walk in from the screen edges. The player then drags
 * "Player" sideways while particles and a looping sound play. Start places the walls and starts
 * Tip, and Tip starts the loader for round 0. Update ends a round once finish_time equals total,
 * then chains OverAd into the next loader or FinishAd after the fourth round. The flags canTouch,
 * GameOver and GameFinsh are shared between Update and the coroutines, so input is accepted only
 * once a loader's audio has finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Utility;
namespace ObraLio
{
    /// <summary>
    /// Unity calls Start once and Update every frame; all timed work runs as coroutines started
    /// from those two methods.
    /// </summary>
    public class Scene1 : ILMonoBehaviour
    {
        private GameObject Touch_Obj; //记录正在拖拽的物体
        private bool isTouch; //记录是否在触碰
        private bool canTouch;//是否可以触碰

        /// <summary>
        /// Holds one entry per round, indexed by Scene_num: 1 runs Loading_Multiple and 0 runs
        /// Loading_Single.
        /// </summary>
        private  List<int> Answer_List;
        /// <summary>
        /// Number of characters in the current round; it stays -1 until a loader sets it, so the
        /// completion check in Update cannot fire before then.
        /// </summary>
        private int total;
        public Vector3 posWall;
        /// <summary>
        /// This class only resets finish_time to 0; a round ends when it matches total.
        /// </summary>
        public int finish_time;
        /// <summary>
        /// Round index from 0 to 3; it also picks the "Finish" pool (0–1) or the "Finish2" pool
        /// (2–3) and the audio and light animations.
        /// </summary>
        public int Scene_num;
        public int ya_order;
        /// <summary>
        /// Grab point relative to the dragged object, so it does not jump to the cursor on press.
        /// </summary>
        private Vector3 offset;
        public ParticleSystem part;
        /// <summary>
        /// While false, the ReckonByTime loop keeps running; the loaders clear it only when
        /// GameFinsh is not set.
        /// </summary>
        public bool GameOver;
        /// <summary>
        /// Once set, the loaders no longer clear GameOver, and Update will not start FinishAd.
        /// </summary>
        public bool GameFinsh;
        private AudioClip Tx_audio;
        private AudioClip Light_audio;//灯光声音
        private AudioClip _game_audio;//教学声音
        private AudioSource audioPlayer;//教学声音源
        private AudioSource Tx;//特效声音源
        private AudioSource Light_ad;//特效声音源
        // Use this for initialization
        private void Start()
        {
            ShowRightTips(75);
            // Keeps Update's finish_time == total test false until a round begins (finish_time
            // starts at 0).
            total = -1;
            GameOver = true;
            Tx = GameObject.Find("Tx").GetComponent<AudioSource>();
            audioPlayer = GameObject.Find("GameAudio").GetComponent<AudioSource>();
            Light_ad= GameObject.Find("Light_ad").GetComponent<AudioSource>();
            if (LevelSceneHelper.EnablePlayBgAudio())
            {
                GameObject.Find("BGM").GetComponent<AudioSource>().Play();
            }
            part = GameObject.Find("Player").GetComponent<ParticleSystem>();
            // x of the right screen edge in world space; it is mirrored as -posWall.x for the left
            // edge.
            posWall = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0));
            // Walls sit 0.72 units inside each screen edge.
            GameObject.Find("left_wall").transform.position = new Vector3(-posWall.x+0.72f,0,0);
            GameObject.Find("right_wall").transform.position = new Vector3(posWall.x-0.72f, 0, 0);
            // Gives the round order multiple, single, multiple, single.
            Answer_List = new List<int>();
            Answer_List.Add(1);
            Answer_List.Add(0);
            Answer_List.Add(1);
            Answer_List.Add(0);
            StartCoroutine(Tip());
        }

        // Update is called once per frame
        private void Update()
        {
            Click_Obj();
            // Round complete: lights up, opens the walls, stops drag feedback, then advances
            // Scene_num.
            if (finish_time == total)
            {
                // The animation name is 2 + Scene_num as text, e.g. round 0 plays "2" and round 3
                // plays "5".
                GameObject.Find("Light").GetComponent<DragonBones.UnityArmatureComponent>().animation.Play((2 + Scene_num) + "", -1);
                // Disabling the wall colliders lets characters leave or enter; the loaders enable
                // them again once the next round is set up.
                GameObject.Find("left_wall").GetComponent<CapsuleCollider2D>().enabled = false;
                 GameObject.Find("right_wall").GetComponent<CapsuleCollider2D>().enabled = false;
                part.Stop();
                Tx_audio =  null;
                Tx.Stop();
                Tx.loop = false;
                Tx_audio = ResourcesUtil.Load<AudioClip>("audios/Effect/1/Complet.mp3");
                Light_ad.clip = Tx_audio;
                Light_ad.Play();
                Touch_Obj = null;
                isTouch = false;
                canTouch = false;
                // Resetting finish_time before incrementing Scene_num keeps this branch from
                // firing again next frame while total is unchanged.
                finish_time = 0;
                Scene_num++;
                // Rounds 1–3 go through OverAd to the next loader; after round 3, Scene_num is 4
                // and the game ends.
                if (Scene_num<4)
                {
                    GameOver = true;
                    StartCoroutine(OverAd());
                }
                else
                {
                    if (!GameFinsh)
                    {
                        StartCoroutine(FinishAd());
                    }                   
                }               
              
            }
            if (isTouch && Touch_Obj != null)
            {
                // Only x follows the pointer; y and z are kept from the object so the drag stays
                // on a horizontal line.
                Vector3 pos = TouchUtil.GetCurrentPlatformClickPosition(Camera.main) + offset;
                pos.z = 1;
                Touch_Obj.transform.position =
                    new Vector3(pos.x, Touch_Obj.transform.position.y, Touch_Obj.transform.position.z);
               
            }
        }
         void Click_Obj()
        {
            
            if (Input.GetMouseButtonDown(0))
            {
                // Tests every 2D collider under the pointer; a drag starts only on one named
                // "Player" while canTouch is true.
                Collider2D[] hitcols = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.mousePosition));
                for (int i = 0; i < hitcols.Length; i++)
                {
                    if (hitcols[i].name.Equals("Player") && canTouch)
                    {
                        _game_audio = ResourcesUtil.Load<AudioClip>("audios/Effect/1/Hit.mp3");
                        audioPlayer.clip = _game_audio;
                        audioPlayer.Play();
                        Tx_audio = ResourcesUtil.Load<AudioClip>("audios/Effect/1/HitLoop.mp3");
                        Tx.clip = Tx_audio;
                        Tx.loop = true;
                        Tx.Play();
                        // Moving both tips to (20,20,20) puts them off the visible area on first
                        // contact.
                        GameObject.Find("Tip").transform.position = new Vector3(20, 20, 20);
                        GameObject.Find("Tip2").transform.position = new Vector3(20, 20, 20);
                        // The collider's parent is dragged, and offset keeps the grab point fixed
                        // relative to it.
                        Touch_Obj = hitcols[i].transform.parent.gameObject;
                        offset = hitcols[i].transform.parent.position -
                                 TouchUtil.GetCurrentPlatformClickPosition(Camera.main);
                        isTouch = true;
                        part.Play();
                    }
                }
            }
            // Release ends the drag and the loop sound whether or not canTouch is set.
            if (Input.GetMouseButtonUp(0))
            {
                Tx_audio = null;
                Tx.Stop();
                Touch_Obj = null;
                isTouch = false;
                part.Stop();
            }
        }
        IEnumerator Loading_Multiple()
        {
            // Load_Ya is not awaited, so spawning overlaps the instruction audio and touch may
            // open before every character is placed.
            StartCoroutine(Load_Ya());
            if (Scene_num == 0)
            {
                _game_audio = ResourcesUtil.Load<AudioClip>("Audios/1/Tip1.mp3");
                PlayTipsAudioClip(audioPlayer, _game_audio);
                yield return new WaitForSeconds(_game_audio.length+0.5f);
                GameObject.Find("Tip").GetComponent<DragonBones.UnityArmatureComponent>().animation.Play("5", -1);
                GameObject.Find("Tip").transform.position = new Vector3(-0.25f, -2.74f, 0);
                GameObject.Find("Tip2").GetComponent<DragonBones.UnityArmatureComponent>().animation.Play("4", -1);
                GameObject.Find("Tip2").transform.position = new Vector3(-0.25f, -2.74f, 0);
                _game_audio = ResourcesUtil.Load<AudioClip>("Audios/1/Tip2.mp3");
                PlayTipsAudioClip(audioPlayer, _game_audio);
                yield return new WaitForSeconds(_game_audio.length+0.5f);
            }
            else
            {
                _game_audio = ResourcesUtil.Load<AudioClip>("Audios/1/2.mp3");
                PlayTipsAudioClip(audioPlayer, _game_audio);
                yield return new WaitForSeconds(_game_audio.length+0.5f);
            }
            // After a timeout or the final round, GameOver stays true.
            if (!GameFinsh)
            {
                GameOver = false;
            }              
            canTouch = true;
        }
        IEnumerator Loading_Single()
        {
            // A single-character round completes at finish_time 1.
            total = 1;
            // Integer Range excludes the maximum, so r is 0–5, the child index in the pool.
            int r = UnityEngine.Random.Range(0, 6);
            GameObject GO;
            if (Scene_num > 1)
            {
                GO = GameObject.Find("Finish2").transform.GetChild(r).gameObject;
            }
            else
            {
                GO = GameObject.Find("Finish").transform.GetChild(r).gameObject;
            }
            GO.name = "ya0";
            int t = UnityEngine.Random.Range(0, 2);
            // t = 0 gives x = posWall.x + 1, just past the right edge; t = 1 gives x = -(posWall.x
            // + 1), past the left edge.
            GO.transform.position = new Vector3(posWall.x + 1 - 2 * (posWall.x + 1) * t, UnityEngine.Random.Range(-0.8f, -1.5f), 0);
            yield return new WaitForSeconds(0.1f);
            // Plays "1" for a right-side spawn and "4" for a left-side one.
            if (GO.transform.position.x> posWall.x)
            {
                GO.GetComponent<DragonBones.UnityArmatureComponent>().animation.Play("1", -1);
            }
            if (GO.transform.position.x < posWall.x)
            {
                GO.GetComponent<DragonBones.UnityArmatureComponent>().animation.Play("4", -1);
            }
            yield return new WaitForSeconds(0.1f);
            // Velocity points toward x = 0 with speed 2, e.g. x = 4 gives (-2,0,0).
            GO.GetComponent<Rigidbody2D>().velocity = (new Vector3(-GO.transform.position.x, 0, 0).normalized * 2);
            // Instruction clip per round, e.g. Scene_num 1 loads "Audios/1/1.mp3".
            _game_audio = ResourcesUtil.Load<AudioClip>("Audios/1/" + Scene_num + ".mp3");
            PlayTipsAudioClip(audioPlayer, _game_audio);
            yield return new WaitForSeconds(_game_audio.length+0.5f);
            // Walls close only after the audio plays, which gives the character time to walk
            // inside.
            GameObject.Find("left_wall").GetComponent<CapsuleCollider2D>().enabled = true;
            GameObject.Find("right_wall").GetComponent<CapsuleCollider2D>().enabled = true;
            if (!GameFinsh)
            {
                GameOver = false;
            }
            canTouch = true;
        }
        IEnumerator ReckonByTime()
        {
            // Each second it lowers the first child of "out_Line" by 0.072 until GameOver is set.
            while (!GameOver)
            {
                GameObject.Find("out_Line").transform.GetChild(0).position = new Vector3(GameObject.Find("out_Line").transform.GetChild(0).position.x, GameObject.Find("out_Line").transform.GetChild(0).position.y - 0.072f, 0);
                if (GameObject.Find("out_Line").transform.GetChild(0).position.y<-2.88)
                {
                    GameObject.Find("out_Line").transform.GetChild(0).GetChild(0)
                        .GetComponent<DragonBones.UnityArmatureComponent>()
                        .animation.Play("2", -1);
                }
                // From -2.88 to -4.32 is 1.44 / 0.072 = 20 steps, about 20 seconds of warning
                // animation before the game ends and loads the video and scene.
                if (GameObject.Find("out_Line").transform.GetChild(0).position.y <= -4.32)
                {
                    GameFinsh = true;
                    isTouch = false;
                    canTouch = false;            
                    GameOver = true;
                    LevelSceneHelper.LoadVideoAndScene("lesson.mp4", "scene_2");
                    break;
                }
                yield return new WaitForSeconds(1);
                
            }


        }
        IEnumerator Tip()
        {
            iTween.MoveTo(GameObject.Find("Player"), iTween.Hash("position", new Vector3(0, -2.68f, 0), "time", 0.5f, "easetype", iTween.EaseType.linear));
            yield return new WaitForSeconds(0.5f);
           
            // After the Player tween, round 0's entry 1 selects Loading_Multiple.
            if (Answer_List[Scene_num] == 0)
            {
                StartCoroutine(Loading_Single());
            }
            if (Answer_List[Scene_num] == 1)
            {
                StartCoroutine(Loading_Multiple());
            }
        }
        IEnumerator OverAd()
        {          
            _game_audio = ResourcesUtil.Load<AudioClip>("Audios/1/over.mp3");  
            audioPlayer.clip = _game_audio;
            audioPlayer.Play();
            yield return new WaitForSeconds(_game_audio.length);
            // Scene_num has already been incremented, so rounds 1, 2 and 3 run single, multiple
            // and single.
            if (Answer_List[Scene_num] == 0)
            {
                StartCoroutine(Loading_Single());
            }
            if (Answer_List[Scene_num] == 1)
            {
                StartCoroutine(Loading_Multiple());
            }

        }
        IEnumerator FinishAd()
        {
            _game_audio = ResourcesUtil.Load<AudioClip>("Audios/1/over.mp3");

            audioPlayer.clip = _game_audio;
            audioPlayer.Play();
            yield return new WaitForSeconds(_game_audio.length);
           canTouch = false;
            isTouch = false;          
            GameOver = true;
            LevelSceneHelper.SetWrong(0);
            // The callback loads the lesson video and "scene_2" once the collector closes.
            LevelSceneHelper.ShowGoldCollector(10, 0, () => LevelSceneHelper.LoadVideoAndScene("lesson.mp4", "scene_2"), false);
        }
        IEnumerator Load_Ya()
        {
            // Integer Range excludes 7, so total is 3–6 characters.
            total = UnityEngine.Random.Range(3, 7); 
           for (int i = 0; i < total; i++)
            {
                int t = UnityEngine.Random.Range(0, 2);
                GameObject GO;
                if (Scene_num >1)
                {
                    GO = GameObject.Find("Finish2").transform.GetChild(0).gameObject;
                    Debug.Log("初始名称"+GO.name);
                    // Detaching from the pool makes the next child slide to index 0, so each pass
                    // takes a new object.
                    GO.transform.parent = null;
                    GO.name = "ya" + i;
                    Debug.Log("加载天鹅");
                }
                if(Scene_num <= 1)
                {
                    GO = GameObject.Find("Finish").transform.GetChild(0).gameObject;
                    Debug.Log("初始名称" + GO.name);
                    GO.transform.parent = null;
                    GO.name = "ya" + i;
                    Debug.Log("加载鸭子");
                }
                // t = 0 gives posWall.x + 2 (two units past the right edge); t = 1 gives
                // -posWall.x, exactly the left edge.
                GameObject.Find("ya"+i).transform.position = new Vector3(posWall.x+2-2*(posWall.x + 1) * t, UnityEngine.Random.Range(-1f, -2.64f), 0);
                if (GameObject.Find("ya" + i).transform.position.x > posWall.x)
                {
                    GameObject.Find("ya" + i).GetComponent<DragonBones.UnityArmatureComponent>().animation.Play("1", -1);
                }
                if (GameObject.Find("ya" + i).transform.position.x < posWall.x)
                {
                    GameObject.Find("ya" + i).GetComponent<DragonBones.UnityArmatureComponent>().animation.Play("4", -1);
                }
                yield return new WaitForSeconds(0.1f);
                // The 0.1 s wait above lets the position settle before the character moves toward
                // x = 0 at speed 2; the 0.5 s wait spaces out the spawns.
                GameObject.Find("ya" + i).GetComponent<Rigidbody2D>().velocity=(new Vector3(-GameObject.Find("ya" + i).transform.position.x, 0, 0).normalized *2);
                yield return new WaitForSeconds(0.5f);
              
            }
            yield return new WaitForSeconds(1);
            // Walls close one second after the last spawn.
            GameObject.Find("left_wall").GetComponent<CapsuleCollider2D>().enabled = true;
            GameObject.Find("right_wall").GetComponent<CapsuleCollider2D>().enabled = true;
        }
       
    }
}
