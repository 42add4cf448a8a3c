// The scene and prefab table entries of the exam list and the maths quiz.
using System;
using System.Linq;
using MathTest;
using MathTest.Model;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        static void RegisterExam()
        {
            Add("ExamListScene", camera =>
            {
                GameObject root = Root("ExamListUI", typeof(Canvas), typeof(ExamListUI));
                ExamListUI list = root.GetComponent<ExamListUI>();
                list.pageView.GetComponent<ScrollRect>().content = (RectTransform)list.scrollContent.transform;
                Btn(root, "btnBack", list.OnClickBack);
            });
            EngineHost.Prefabs["Prefabs/ExamList/ExamListItem"] = go =>
            {
                ExamListItem item = go.AddComponent<ExamListItem>();
                go.AddComponent<Button>().onClick.AddListener(item.ClickItem);
                Inactive(go, "goLock", "goProgressBg", "goLoading", "examScoreBg", "goExamScoreBg");
            };
            EngineHost.Prefabs["MathTest/audio_object.prefab"] = go => Child(go, "speaker", typeof(DragonBones.UnityArmatureComponent), typeof(BoxCollider));
        }

        /// <summary>An exam's scene_1 is the quiz: it comes after the exam's bundle was loaded (and no level is being played). Builds it and answers true then.</summary>
        static bool QuizScene(GameObject camera)
        {
            string bundle = AssetBundle.Loaded.LastOrDefault();
            if (bundle == null || !bundle.Replace('\\', '/').Contains("/Exam/") || LevelSceneHelper.LevelId != 0) return false;
            Root("static_object").transform.Find("back");
            GameObject game = Root("MathGame", typeof(StaticConfig), typeof(AudioList), typeof(SliderController));
            // The five questions, one of each kind the grader has: single choice (0), up and down (5),
            // multi-select (4), draw line (6) and drag (7); sprite "a" is right, "b" wrong.
            int[] kinds = { 0, 5, 4, 6, 7 };
            game.GetComponent<StaticConfig>().questionFields = kinds.Select((k, q) => new QuestionField
            {
                sprites = Enumerable.Range(0, k == 4 ? 3 : 2).Select(i => new SpriteField { type = k, right = i != 1, sprite = Blank<Sprite>("q" + q + (i == 1 ? "b" : "a")) }).ToArray()
            }).ToArray();
            AudioList audio = game.GetComponent<AudioList>();
            audio.clips = kinds.Select((k, q) => Blank<AudioClip>("q" + q)).ToArray();
            audio.effect = new[] { Blank<AudioClip>("right"), Blank<AudioClip>("wrong") };

            GameObject layout = Child(game, "dynamic_object", typeof(TypeLayoutSelection), typeof(TextureManager), typeof(MultiSelect));
            TypeLayoutSelection tls = layout.GetComponent<TypeLayoutSelection>();
            TextureManager tm = layout.GetComponent<TextureManager>();
            layout.GetComponent<MultiSelect>().source.AddComponent<SpriteRenderer>();
            Inactive(layout, "source");
            tls.types = new[] { Child(layout, "choice"), Child(layout, "choice3"), Child(layout, "upDown") };
            tls.special_types = new[] { Child(layout, "unused"), Child(layout, "multi"), Child(layout, "lines", typeof(LinePools)), null };
            // Buttons: the answer pictures (object_N) tapped through their TriggerButtonComponent.
            Func<GameObject, int, UnityAction<GameObject>, GameObject> pick = (parent, n, touch) =>
            {
                GameObject o = Child(parent, "object_" + n, typeof(BoxCollider), typeof(SpriteRenderer));
                o.transform.localPosition = new Vector3(n * 3 - 6, 0, 0);
                new TriggerButton(o, TriggerButtonComponent.ColliderType._Collider).AddClickListener(() => touch(o));
                return o;
            };
            tm.sprites = new[] { 1, 2 }.Select(n => pick(tls.types[0], n, tm.Touch).GetComponent<SpriteRenderer>()).ToArray();
            for (int n = 1; n <= 2; n++) pick(tls.types[2], n, tm.Touch);
            for (int n = 1; n <= 3; n++) pick(tls.special_types[1], n, tm.MultiTouch);
            // Draw line (child 3 of dynamic_object): pressing object_N (children 0-4) starts line_N; its "tip" touching
            // object-N (children 5-9) ends it. The line and the drag parts are plain objects (not auto): the code probes
            // them with GetComponent for what they lack.
            LinePools lines = tls.special_types[2].GetComponent<LinePools>();
            lines.transform.SetSiblingIndex(3);
            UnityEngine.Object.DestroyImmediate(lines.line_obj);
            foreach (string end in new[] { "_", "-" })
                for (int n = 1; n <= 5; n++)
                    Child(lines.gameObject, "object" + end + n, end == "_" ? typeof(BoxCollider) : typeof(BoxCollider2D)).transform.localPosition = new Vector3(n * 2.5f - 7.5f, end == "_" ? 2 : -2, 0);
            lines.line_obj = Plain(lines.gameObject, "line_obj", typeof(DrawLine));
            lines.line_obj.SetActive(false);
            lines.line_obj.GetComponent<DrawLine>().line = Plain(lines.line_obj, "line");
            Plain(lines.line_obj, "tip", typeof(BoxCollider2D), typeof(TriggerListener)).GetComponent<BoxCollider2D>().isTrigger = true;
            // Drag: six items (…1 belong left, …2 right) with their trigger, then the two targets.
            GameObject drag = tls.special_types[3] = Plain(layout, "drag");
            drag.SetActive(false);
            foreach (string n in new[] { "11", "21", "31", "12", "22", "32" })
                Plain(drag, "object_" + n, typeof(BoxCollider2D), typeof(TriggerListener)).GetComponent<BoxCollider2D>().isTrigger = true;
            Plain(drag, "left", typeof(BoxCollider2D)).transform.localPosition = new Vector3(-4, -3, 0);
            Plain(drag, "right", typeof(BoxCollider2D)).transform.localPosition = new Vector3(4, -3, 0);
            drag.AddComponent<DragListener>();
            foreach (GameObject t in tls.special_types) t.SetActive(false);

            GameObject ui = Child(game, "ui", typeof(SelectionIron));
            ui.GetComponent<SelectionIron>().irons = Enumerable.Range(0, 4).Select(i => Blank<Sprite>("iron" + i)).ToArray();
            ButtonIron submit = Child(ui, "buttonIron", typeof(ButtonIron)).GetComponent<ButtonIron>();
            submit.irons = new[] { Blank<Sprite>("submit_off"), Blank<Sprite>("submit_on") };
            new TriggerButton(submit.button.gameObject, TriggerButtonComponent.ColliderType._Collider).AddClickListener(submit.Touch);
            Child(ui, "textManager", typeof(TextManager));

            // Results page (child 2: the button to the feedback pages) and the feedback pages (child 1: back to the results).
            GameObject over = Root("overPage", typeof(OverPageManager));
            Child(over, "title", typeof(TitleContentSerialized));
            Child(over, "btnWrong", typeof(BoxCollider));
            GameObject fb = Root("feedback", typeof(Feedback));
            Child(fb, "btnReturn", typeof(BoxCollider)).transform.SetSiblingIndex(1);
            // One review entry per question (content child q + 1 on both pages), of the kind that question's grader
            // fills in, its marks hidden until then; the marks' pictures come from the StaticImageList.
            Root("imageList", typeof(StaticImageList));
            foreach (GameObject content in new[] { over.GetComponent<OverPageManager>().content, fb.GetComponent<Feedback>().content })
            {
                Child(content, "0");
                for (int q = 0; q < kinds.Length; q++)
                {
                    GameObject entry = Child(content, "" + (q + 1));
                    if (kinds[q] == 0 && content == fb.GetComponent<Feedback>().content) Child(entry, "panel", typeof(_2or3setPicture));
                    if (kinds[q] == 0 || kinds[q] == 5) continue;
                    if (kinds[q] == 6)
                    {
                        foreach (string part in new[] { "pictures", "targets", "title" }) Child(entry, part);
                        for (int from = 0; from < 5; from++)
                            for (int to = 1; to <= 5; to++) Inactive(entry, "lines/" + from + "/line_" + to);
                    }
                    Component review = entry.AddComponent(kinds[q] == 4 ? typeof(_multiselectSerialized) : kinds[q] == 6 ? typeof(_lineContentSerialized) : typeof(_dragContentSerialized));
                    if (review is _dragContentSerialized moved)
                        for (int n = 1; n <= 6; n++)
                            typeof(_dragContentSerialized).GetField("item" + n).SetValue(moved, new[] { "left", "right" }.Select(side => Child(entry, "item" + n + side, typeof(Image)).GetComponent<Image>()).ToArray());
                    foreach (Transform shown in entry.transform) if (shown.name.StartsWith("mark") || shown.name.StartsWith("select") || shown.name.StartsWith("item")) shown.gameObject.SetActive(false);
                }
            }
            Root("MathGameManager", typeof(MathGameManager)).GetComponent<MathGameManager>().id = ExamSceneHelper.ItemId;
            return true;
        }

        static GameObject Plain(GameObject parent, string name, params Type[] components)
        {
            GameObject go = new GameObject(name, components);
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        static T Blank<T>(string name) where T : UnityEngine.Object { return (T)Resources.Blank(typeof(T), name); }
    }
}
