/*
 * Shows a selection icon: UpdateIron picks one of the irons sprites by index, UpdatePosition moves
 * the icon onto an object, and ResetStaus clears it, which MathGameManager.NextStep calls.
 */
using UnityEngine;

namespace MathTest
{
    public class SelectionIron : MonoBehaviour
    {
        public Sprite[] irons = new Sprite[3];

        public SpriteRenderer selection;

        public void UpdateIron(int index)
        {
            selection.sprite = irons[index];
        }

        public void UpdatePosition(GameObject o)
        {
            selection.transform.position = o.transform.position;
        }

        public void ResetStaus()
        {
            selection.sprite = null;
        }
    }
}
