/*
 * One results row for a matching-lines question. UpdateMark shows a right or wrong mark for an
 * answer index, and UpdateLine switches on a drawn line. Neither method hides anything, so marks
 * and lines from earlier calls stay visible.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MathTest
{
    public class _lineContentSerialized : MonoBehaviour
    {

        public Image mark1;

        public Image mark2;

        public Image mark3;

        public Image mark4;

        public Image mark5;

        public void UpdateMark(int value, bool right)
        {
            // Indices 0 to 3 pick mark1 to mark4; any other value, including negative ones, lands
            // on mark5.
            if (value == 0)
            {
                mark1.gameObject.SetActive(true);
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
            else if (value == 3)
            {
                mark4.gameObject.SetActive(true);
                mark4.sprite = right ? StaticImageList.ProxyFace.images[0] : StaticImageList.ProxyFace.images[1];
            }
            else
            {
                mark5.gameObject.SetActive(true);
                mark5.sprite = right ? StaticImageList.ProxyFace.images[0] : StaticImageList.ProxyFace.images[1];
            }
        }

        public void UpdateLine(int value, int to)
        {
            // Walks to child 3 of the row, then child value under it, then the object named line_
            // plus to. For example, UpdateLine(1, 2) turns on child 3 / child 1 / line_2.
            transform.GetChild(3).gameObject.transform.GetChild(value).gameObject.transform.Find("line_" + to).gameObject.SetActive(true);
        }
    }
}
