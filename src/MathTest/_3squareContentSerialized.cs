/*
 * One results row for a three-picture question, holding a number, a description, four mark images
 * and three icons. UpdateMark clears all four marks and then shows a single one with the right or
 * wrong sprite from StaticImageList. UpdateIcon copies the three sprites of a question from
 * StaticConfig.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MathTest
{
    public class _3squareContentSerialized : MonoBehaviour
    {

        public Text number;

        public Text describe;

        public Image mark1;

        public Image mark2;

        public Image mark3;

        public Image mark4;

        public Image icon1;

        public Image icon2;

        public Image icon3;

        public void UpdateNumber(string value)
        {
            number.text = value;
        }

        public void UpdateDescribe(string value)
        {
            describe.text = value;
        }

        public void UpdateMark(int value, bool right)
        {
            // Clearing first means a repeated call moves the mark instead of adding a second one.
            mark1.gameObject.SetActive(false);
            mark2.gameObject.SetActive(false);
            mark3.gameObject.SetActive(false);
            mark4.gameObject.SetActive(false);
            mark1.sprite = null;
            mark2.sprite = null;
            mark3.sprite = null;
            mark4.sprite = null;
            // 0 to 2 pick marks one to three; any other value goes to mark4.
            if (value == 0)
            {
                mark1.gameObject.SetActive(true);
                // images[0] stands for right and images[1] for wrong in every result row.
                mark1.sprite = right ? StaticImageList.ProxyFace.images[0] : StaticImageList.ProxyFace.images[1];
            }
            else if (value == 1)
            {
                mark2.gameObject.SetActive(true);
                mark2.sprite = right ? StaticImageList.ProxyFace.images[0] : StaticImageList.ProxyFace.images[1];
            }
            else if (value == 2)
            {
                mark3.gameObject.SetActive(true);
                mark3.sprite = right ? StaticImageList.ProxyFace.images[0] : StaticImageList.ProxyFace.images[1];
            }
            else
            {
                mark4.gameObject.SetActive(true);
                mark4.sprite = right ? StaticImageList.ProxyFace.images[0] : StaticImageList.ProxyFace.images[1];
            }
        }

        public void UpdateIcon(int value)
        {
            // Questions without exactly three sprites leave the icons as they were.
            if (StaticConfig.ProxyFace.getQuestion(value).Length == 3)
            {
                icon1.sprite = StaticConfig.ProxyFace.getQuestion(value).getSprite(0).sprite;
                icon2.sprite = StaticConfig.ProxyFace.getQuestion(value).getSprite(1).sprite;
                icon3.sprite = StaticConfig.ProxyFace.getQuestion(value).getSprite(2).sprite;
            }
        }

        public void UpdatePosition(int index, int[] randSeed)
        {

        }

        void Start()
        {

        }
    }
}
