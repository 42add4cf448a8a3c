/*
 * Forwards trigger contacts of this child object to its parent. On 2D enter, a parent DrawLine
 * gets isTrigger, the child's position as triggerPoint and a TriggerEvent call. On 2D or 3D enter,
 * a parent DragListener gets TriggerEvent with this child as the item. On 2D or 3D exit, the
 * parent DragListener's BackTo returns the child home.
 */
using UnityEngine;

namespace MathTest
{
    public class TriggerListener : MonoBehaviour
    {
        private void OnTriggerEnter2D(Collider2D collision)
        {
            if (transform.parent?.GetComponent<DrawLine>())
            {
                this.transform.parent.GetComponent<DrawLine>().isTrigger = true;
                this.transform.parent.GetComponent<DrawLine>().triggerPoint = transform.position;

            }

            this.transform.parent?.GetComponent<DrawLine>()?.TriggerEvent(collision.gameObject);

            this.transform.parent?.GetComponent<DragListener>()?.TriggerEvent(collision.gameObject, gameObject);

        }

        private void OnTriggerEnter(Collider other)
        {
            this.transform.parent?.GetComponent<DragListener>()?.TriggerEvent(other.gameObject,gameObject);
        }

        private void OnTriggerExit(Collider other)
        {
            this.transform.parent?.GetComponent<DragListener>()?.BackTo(other.gameObject, gameObject);
        }

        private void OnTriggerExit2D(Collider2D collision)
        {
            this.transform.parent?.GetComponent<DragListener>()?.BackTo(collision.gameObject, gameObject);
        }
    }
}
