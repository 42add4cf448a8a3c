/*
 * Fills one special item with an icon sprite and its two question texts in a single UpdateData
 * call.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MathTest
{
    public class SpecialItem : MonoBehaviour
    {
        public Image iron;

        public Text question_1;

        public Text question_2;

        public GameObject special_obj;

        public void UpdateData(string t1, string t2, Sprite sprite)
        {
            iron.sprite = sprite;
            question_1.text = t1;
            question_2.text = t2;
        }
    }
}
