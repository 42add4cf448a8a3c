/*
 * Sets the sprite of the wrong renderer and switches on its child at a given index as a mark;
 * marks are never switched off here.
 */
using UnityEngine;

namespace MathTest
{
    public class _2or3setPicture : MonoBehaviour
    {
        public SpriteRenderer wrong;

        public void UpdateSprite(Sprite sprite)
        {

            wrong.sprite = sprite;
        }

        public void UpdateMark(int value)
        {
            wrong.transform.GetChild(value).gameObject.SetActive(true);
        }
    }
}
