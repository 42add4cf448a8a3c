/*
 * Runs one math exam scene. Awake loads the question JSON for id and creates two audio players.
 * Start sizes the answer array to the number of configured questions and builds the first
 * question, the audio button and the back button. Each question's layout, text, page label and
 * sprites come from StaticConfig at index step, and NextStep advances step and rebuilds them.
 * Answers are recorded per step through SetExamData. GameSet turns them into a list of wrong
 * answers and a percentage score, which it hands to the over page, the feedback title and the
 * study progress service.
 */
using UnityEngine;
using UnityEngine.UI;
using MathTest.Model;
using System.Collections.Generic;
using System.Linq;

namespace MathTest
{
    public class MathGameManager : MonoBehaviour
    {

        /// <summary>
        /// Set in Awake and cleared in OnDestroy, so it is null before this object wakes and after
        /// the scene unloads.
        /// </summary>
        public static MathGameManager ProxyFace { get; private set; }

        /// <summary>
        /// 用于存放题目的物体
        /// </summary>
        public GameObject temp_object { get; set; }

        /// <summary>
        /// InitData replaces this with a new empty list whenever the current question's first
        /// sprite has type 4.
        /// </summary>
        public List<GameObject> temp_multiObject { get; set; }
        public AudioSource player1;

        public AudioSource player2;

        public int id;

        /// <summary>
        /// Parsed from the JSON in Awake. InitData reads questions[step].text from it, so the JSON
        /// must hold at least max_step questions.
        /// </summary>
        private QuestionData questionData;

        /// <summary>
        /// Zero-based index of the question on screen. It indexes both StaticConfig.questionFields
        /// and questionData.questions.
        /// </summary>
        public int step = 0;

        /// <summary>
        /// Holds one entry per question and is sized in Start. Entry n records whether question n
        /// was answered and whether it was right.
        /// </summary>
        private ExamData[] examDatas { get; set; }

        /// <summary>
        /// The question count comes from StaticConfig, not from the JSON.
        /// </summary>
        public int max_step
        {
            get
            {
                return StaticConfig.ProxyFace.questionFields.Length;
            }
        }
        public bool test_mode { get; set; }

        public bool isOver { get; private set; }

        /// <summary>
        /// Zero-based indices of wrongly answered questions, filled only by GameSet.
        /// </summary>
        private List<int> wrongStep { get; set; } = new List<int>();//错题的步数

        public int WrongCount { get { return wrongStep.Count; } }
        /// <summary>
        /// Returns the wrong question index at position value. With no wrong answers it returns 0
        /// for any value, which is also the index of the first question.
        /// </summary>
        public int GetWrongStep(int value)
        {
            if (WrongCount <= 0)
                return 0;
            return wrongStep[value];
        }
        void Awake()
        {
            ProxyFace = this;
            // With id 3, the asset loaded is Json/3/question.json.
            string path = "Json/" + id + "/question";
            Debug.Log(path);
            var questionJson = MathGameResources.Load<TextAsset>(path + ".json", true).text;
            questionData = JsonUtility.FromJson<QuestionData>(questionJson);

            player1 = new GameObject("player1", typeof(AudioSource)).GetComponent<AudioSource>();
            player2 = new GameObject("player2", typeof(AudioSource)).GetComponent<AudioSource>();
            ScreenFixedUtil.Fixed(FindObjectOfType<ButtonIron>().button.gameObject);
            ScreenFixedUtil.Fixed(FindObjectOfType<TextManager>().label.transform.parent.parent.gameObject);
        }

        void Start()
        {
            // Start runs after every Awake in the scene, so StaticConfig.ProxyFace is already set
            // when max_step is read here.
            examDatas = new ExamData[max_step];
            InitData(step);
            LoadAudioMoudle();
            InitBack();
        }

        private void LoadAudioMoudle()
        {
            GameObject audio_object = Instantiate(MathGameResources.Load<GameObject>("MathTest/audio_object.prefab", true));
            audio_object.name = "audio_object";
            // The speaker must be the first child of the prefab. It gets one Touch right away and
            // another on every click.
            GameObject speaker = audio_object.transform.GetChild(0).gameObject;
            AudioList.ProxyFace.audio = audio_object;
            ScreenFixedUtil.Fixed(audio_object);
            AudioList.ProxyFace.Touch(speaker);
            TriggerButton audio = new TriggerButton(speaker, TriggerButtonComponent.ColliderType._Collider);
            audio.AddClickListener(delegate
            {
                // The child is looked up again at click time instead of reusing speaker.
                AudioList.ProxyFace.Touch(audio_object.transform.GetChild(0).gameObject);
            });
        }

        private void LoadTestMode()
        {
            GameObject testModeSelection = Instantiate(MathGameResources.Load<GameObject>("MathTest/test_mode_selection.prefab", true), GameObject.Find("static_object/Canvas").transform);
            testModeSelection.name = "test_mode_selection";
        }

        public void SetExamData(int number, bool value)
        {
            // Only value is set by this initializer; the new object replaces whatever was stored
            // at number.
            examDatas[number] = new ExamData { value = value };
        }

        public void SetExamData(bool value)
        {

            // Records the answer for the current step and marks that step as answered.
            Debug.Log("该题:" + value.ToString());
            examDatas[step].isAnswer = true;
            examDatas[step].value = value;
        }

        private void InitBack()
        {
            GameObject back = Instantiate(MathGameResources.Load<GameObject>("MathTest/back.prefab", true));
            back.name = "back";
            TriggerButton backButton = new TriggerButton(back, TriggerButtonComponent.ColliderType._Collider);
            backButton.AddStaticClickListener(OnClick);
            ScreenFixedUtil.Fixed(back);
            // The object must stay named back under static_object, because
            // OverPageManager.ShowOverPage finds it by the path static_object/back.
            back.transform.SetParent(GameObject.Find("static_object").transform);
        }

        public void PlayPlayer1(AudioClip clip, System.Action playOver = null)
        {
            // A null clip leaves whatever is playing untouched and never runs playOver.
            if (clip == null)
                return;
            player1.clip = clip;
            player1.Play();
            if (playOver == null)
                return;
            // playOver is handed to AsyncEvent together with the clip length in seconds.
            AsyncThread.AsyncEvent._instance.Create(playOver, player1.clip.length, true);
        }

        public void PlayPlayer2(AudioClip clip, System.Action playOver = null)
        {
            if (clip == null)
                return;
            player2.clip = clip;
            player2.Play();
            if (playOver == null)
                return;
            AsyncThread.AsyncEvent._instance.Create(playOver, player2.clip.length, true);
        }

        private void InitData(int _step)
        {
            // The first sprite's type picks the layout. Types below 3 get a layout sized by the
            // question's sprite count, and 3 and above get the other layout. Type 5 then also
            // switches to the up-and-down layout, and type 4 only gets a fresh temp_multiObject
            // list. Types 0 and 1 are placed at y -0.4 and type 2 at y -0.6, under the slider's x.
            if (StaticConfig.ProxyFace.getQuestion(_step).getSprite(0).type < 3)
                FindObjectOfType<TypeLayoutSelection>().SelectionLayout(StaticConfig.ProxyFace.getCount(_step));
            else
                FindObjectOfType<TypeLayoutSelection>().SelectionOtherLayout();
            if (StaticConfig.ProxyFace.getQuestion(_step).getSprite(0).type == 2)
                FindObjectOfType<TypeLayoutSelection>().SetPosition(new Vector3(SliderController.ProxyFace.transform.position.x, -0.6f, 0f));
            else if (StaticConfig.ProxyFace.getQuestion(_step).getSprite(0).type == 1 || StaticConfig.ProxyFace.getQuestion(_step).getSprite(0).type == 0)
                FindObjectOfType<TypeLayoutSelection>().SetPosition(new Vector3(SliderController.ProxyFace.transform.position.x, -0.4f, 0f));
            else if (StaticConfig.ProxyFace.getQuestion(_step).getSprite(0).type == 4)
                temp_multiObject = new List<GameObject>();
            else if (StaticConfig.ProxyFace.getQuestion(_step).getSprite(0).type == 5)
                FindObjectOfType<TypeLayoutSelection>().SelectionUpAndDownLayout();

            FindObjectOfType<TextManager>().InitQuestionData(questionData.questions[_step].text);
            // The page label shows step plus one, so step 0 reads as 1 out of max_step.
            FindObjectOfType<TextManager>().UpdateLabel((_step + 1).ToString());
            UpdataTexture(_step);
        }

        public void NextStep()
        {
            // At the last question this does nothing, so step never passes max_step - 1. For
            // example, with 10 questions step stays at 9.
            if (step < max_step - 1)
            {
                step++;
                // The old question's texture state and selection icon are cleared before the new
                // question is built.
                FindObjectOfType<TextureManager>().ResetStatus();
                FindObjectOfType<SelectionIron>().ResetStaus();
                InitData(step);
            }
        }

        public void UpdataTexture(int index)
        {
            // Collects one sprite per entry of question index, in order, and hands the whole array
            // to TextureManager.
            Sprite[] sprites = new Sprite[StaticConfig.ProxyFace.getQuestion(index).Length];
            for (int i = 0; i < StaticConfig.ProxyFace.getQuestion(index).Length; i++)
            {
                sprites[i] = StaticConfig.ProxyFace.getQuestion(index).getSprite(i).sprite;
            }
            FindObjectOfType<TextureManager>().UpdateSprite(sprites);
        }

        public void GameSet()
        {
            FindObjectOfType<ButtonIron>().HideButton(true);
            AudioList.ProxyFace.DisposeAudioAnimation();
            // i counts from 1 for the log message, so i - 1 is the zero-based step stored in
            // wrongStep.
            int i = 1;
            foreach (var item in examDatas)
            {
                if (!item.value)
                    wrongStep.Add(i - 1);
                Debug.Log("第" + i + "题：" + item.value);
                i++;
            }
            Debug.Log("错题都保存在数组里，有" + wrongStep.Count + "个错题");
            // The score is the share of right answers as a percentage. With 10 questions and 3
            // wrong it is 7 / 10 * 100 = 70. It is a float so the division keeps its fraction, and
            // the later int cast truncates it: 2 right out of 3 gives 66.
            float score = max_step - wrongStep.Count;
            score = score / max_step * 100;

            // The wrong-answer button is shown only when at least one answer is wrong.
            OverPageManager.ProxyFace.HideWrongButton(WrongCount == 0 ? false : true);
            OverPageManager.ProxyFace.UpdateScore((int)score);
            Feedback.ProxyFace.SetTitle(wrongStep.Count);
            isOver = true;
            // The same truncated score is reported for this exam level.
            StudyProgressService.getInstance().UpdateProgressForLevel(ExamSceneHelper.LevelId, StudyType.Exam, (int)score, 0);
        }

        void OnClick()
        {
            Debug.Log("click back");
            PackageSceneHelper.LoadScene("ExamListScene");
        }

        void OnDestroy()
        {
            ProxyFace = null;
        }
    }
}
