/*
 * One results row for a drag question, with six slots and two marks. Each slot is a pair of images
 * of which one is shown, and both marks always show the same right or wrong sprite. UpdateItem
 * picks the slot by its one-based item number, and value chooses which image of the pair is shown.
 * UpdateMark sets both marks together.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MathTest
{
    public class _dragContentSerialized : MonoBehaviour
    {

        /// <summary>
        /// Each slot array holds two images: element 0 is shown when value is 1 and element 1
        /// otherwise.
        /// </summary>
        public Image[] item1 = new Image[2];

        public Image[] item2 = new Image[2];

        public Image[] item3 = new Image[2];

        public Image[] item4 = new Image[2];

        public Image[] item5 = new Image[2];

        public Image[] item6 = new Image[2];

        public Image mark1;

        public Image mark2;

        public void UpdateItem(int value, int item)
        {
            // Each branch shows one image of the pair and hides the other, so repeated calls
            // switch cleanly. For example, UpdateItem(2, 4) shows item4[1] and hides item4[0].
            // item values outside 1 to 6 change nothing.
            if (item == 1)
            {
                if (value == 1)
                {
                    item1[0].gameObject.SetActive(true);
                    item1[1].gameObject.SetActive(false);
                }
                else
                {
                    item1[1].gameObject.SetActive(true);
                    item1[0].gameObject.SetActive(false);
                }
                // Returning after the match skips the remaining checks.
                return;
            }
            if (item == 2)
            {
                if (value == 1)
                {
                    item2[0].gameObject.SetActive(true);
                    item2[1].gameObject.SetActive(false);
                }
                else
                {
                    item2[1].gameObject.SetActive(true);
                    item2[0].gameObject.SetActive(false);
                }
                return;
            }
            if (item == 3)
            {
                if (value == 1)
                {
                    item3[0].gameObject.SetActive(true);
                    item3[1].gameObject.SetActive(false);
                }
                else
                {
                    item3[1].gameObject.SetActive(true);
                    item3[0].gameObject.SetActive(false);
                }
                return;
            }
            if (item == 4)
            {
                if (value == 1)
                {
                    item4[0].gameObject.SetActive(true);
                    item4[1].gameObject.SetActive(false);
                }
                else
                {
                    item4[1].gameObject.SetActive(true);
                    item4[0].gameObject.SetActive(false);
                }
                return;
            }
            if (item == 5)
            {
                if (value == 1)
                {
                    item5[0].gameObject.SetActive(true);
                    item5[1].gameObject.SetActive(false);
                }
                else
                {
                    item5[1].gameObject.SetActive(true);
                    item5[0].gameObject.SetActive(false);
                }
                return;
            }
            if (item == 6)
            {
                if (value == 1)
                {
                    item6[0].gameObject.SetActive(true);
                    item6[1].gameObject.SetActive(false);
                }
                else
                {
                    item6[1].gameObject.SetActive(true);
                    item6[0].gameObject.SetActive(false);
                }
            }
        }

        public void UpdateMark(bool right)
        {
            // Both marks get the same sprite: images[0] when right and images[1] when wrong.
            mark1.gameObject.SetActive(true);
            mark1.sprite = right ? StaticImageList.ProxyFace.images[0] : StaticImageList.ProxyFace.images[1];
            mark2.gameObject.SetActive(true);
            mark2.sprite = right ? StaticImageList.ProxyFace.images[0] : StaticImageList.ProxyFace.images[1];
        }
    }
}
