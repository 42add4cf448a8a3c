/*
 * Shows the current question's text and page label. InitQuestionData either writes plain text or,
 * for text of the form 特殊 followed by a number, shows the matching special panel and clears the
 * text. Dispose clears both.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using MathTest.Model;

namespace MathTest
{
    public class TextManager : MonoBehaviour
    {

        public Text tips;



        public Text label;

        /// <summary>
        /// 当前的题目
        /// </summary>
        public Text question;

        public GameObject[] specials;

        public GameObject special { get; private set; }
        /// <summary>
        /// 初始化题目描述
        /// </summary>
        /// <param name="text">the text of special.id</param>
        public void InitQuestionData(string text)
        {
            question.text = text;

            if (text.StartsWith("特殊"))
            {
                // The number after the prefix is one-based, so 特殊2 shows specials[1]. Anything
                // non-numeric after the prefix makes int.Parse throw.
                int index = int.Parse(text.Replace("特殊", "")) - 1;
                if (special != null)
                    special.SetActive(false);
                special = specials[index];

                specials[index].SetActive(true);
                question.text = "";
                return;
            }

            // Plain text hides every special panel, though special keeps pointing at the last
            // panel shown.
            for (int i = 0; i < specials.Length; i++)
            {
                specials[i].SetActive(false);
            }
        }

        public void InitData(TextData data)
        {
            tips.text = data.tips;
            label.text = data.label;
        }

        public void UpdateLabel(string text)
        {
            label.text = text + "/" + MathGameManager.ProxyFace.max_step;
        }

        public void Dispose()
        {
            question.text = "";
            if (special != null)
                special.SetActive(false);
        }
    }
}
