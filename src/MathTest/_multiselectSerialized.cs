/*
 * One results row for a multiple-choice question, with eight selectable images and one mark.
 * UpdateSelect shows the image for a zero-based option and gives it the selected sprite when
 * right. UpdateMark sets the overall mark to the right or wrong sprite.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MathTest
{
    public class _multiselectSerialized : MonoBehaviour
    {

        public Image select1;
        public Image select2;
        public Image select3;
        public Image select4;
        public Image select5;
        public Image select6;
        public Image select7;
        public Image select8;

        public Image mark;


        public void UpdateSelect(int value, bool right)
        {
            // Values 0 to 7 map to select1 to select8; anything else changes nothing.
            if (value == 0)
            {
                select1.gameObject.SetActive(true);
                // When right is false, the image is still activated but has no sprite.
                select1.sprite = right ? StaticImageList.ProxyFace.images[2] : null;
            }
            else if (value == 1)
            {
                select2.gameObject.SetActive(true);
                select2.sprite = right ? StaticImageList.ProxyFace.images[2] : null;
            }
            else if (value == 2)
            {
                select3.gameObject.SetActive(true);
                select3.sprite = right ? StaticImageList.ProxyFace.images[2] : null;
            }
            else if (value == 3)
            {
                select4.gameObject.SetActive(true);
                select4.sprite = right ? StaticImageList.ProxyFace.images[2] : null;
            }
            else if (value == 4)
            {
                select5.gameObject.SetActive(true);
                select5.sprite = right ? StaticImageList.ProxyFace.images[2] : null;
            }
            else if (value == 5)
            {
                select6.gameObject.SetActive(true);
                select6.sprite = right ? StaticImageList.ProxyFace.images[2] : null;
            }
            else if (value == 6)
            {
                select7.gameObject.SetActive(true);
                select7.sprite = right ? StaticImageList.ProxyFace.images[2] : null;
            }
            else if (value == 7)
            {
                select8.gameObject.SetActive(true);
                select8.sprite = right ? StaticImageList.ProxyFace.images[2] : null;
            }
        }

        public void UpdateMark(bool right)
        {
            // images[0] when right and images[1] when wrong, as in the other result rows.
            mark.gameObject.SetActive(true);
            mark.sprite = right ? StaticImageList.ProxyFace.images[0] : StaticImageList.ProxyFace.images[1];
        }
    }
}
