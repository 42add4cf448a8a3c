/*
 * Drives the results page, whose singleton is set in Awake. ShowOverPage moves the main camera up
 * 9.5 units to the page and lifts the shared back button by the same amount. Start fills in the
 * user's nickname and wires child 2 as the button that opens the feedback page.
 * MathGameManager.GameSet shows or hides that button through HideWrongButton. The Has and Get
 * methods let callers check for and fetch per-question result rows of each kind under content.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MathTest
{
    public class OverPageManager : MonoBehaviour
    {

        public static OverPageManager ProxyFace { get; private set; }
        /// <summary>
        /// 错题组件
        /// </summary>
        public GameObject content;

        /// <summary>
        /// Holds the back button's first-seen position. Vector3.zero doubles as not yet stored, so
        /// the offset is always applied to this position and repeated calls do not stack.
        /// </summary>
        private Vector3 oriBack;
        void Awake()
        {
            ProxyFace = this;
        }

        void OnDestroy()
        {
            ProxyFace = null;
        }


        public void ShowOverPage()
        {
            Camera.main.transform.position = new Vector3(0f, 9.5f, -10f);

            GameObject back = GameObject.Find("static_object/back");
            if (oriBack == Vector3.zero)
            {
                oriBack = back != null ? back.transform.position : Vector3.zero;
            }
            if (back != null)
            {
                back.transform.position = new Vector3(oriBack.x, oriBack.y + 9.5f, oriBack.z);
            }
        }

        void Start()
        {
            FindObjectOfType<TitleContentSerialized>().UpdateUserName(Membership.Instance.Nickname);
            // Child 2 is the same object that HideWrongButton toggles.
            TriggerButton feedbackButton = new TriggerButton(transform.GetChild(2).gameObject, TriggerButtonComponent.ColliderType._Collider);
            feedbackButton.AddStaticClickListener(delegate
            {
                Feedback.ProxyFace.ShowFeedbackPage();
            });
        }

        public void HideWrongButton(bool value)
        {
            // True shows the button and false hides it.
            transform.GetChild(2).gameObject.SetActive(value);
        }

        public void UpdateScore(int value)
        {
            FindObjectOfType<TitleContentSerialized>().UpdateUserScore(value.ToString());
        }

        public bool Has_3squareContent()
        {
            // Searches the whole scene, not only content.
            return GameObject.FindObjectOfType<_3squareContentSerialized>() != null;
        }

        public _3squareContentSerialized Get_3squareContent(int index)
        {
            // index is a child position under content. If that child lacks this component, null is
            // returned.
            return content.transform.GetChild(index).GetComponent<_3squareContentSerialized>();
        }

        public bool Has_lineContent() { return GameObject.FindObjectOfType<_lineContentSerialized>() != null; }

        public _lineContentSerialized Get_lineContent(int index)
        {
            return content.transform.GetChild(index).GetComponent<_lineContentSerialized>();
        }

        public bool Has_multiselectContent() { return GameObject.FindObjectOfType<_multiselectSerialized>() != null; }

        public _multiselectSerialized Get_multiselectContent(int index)
        {
            return content.transform.GetChild(index).GetComponent<_multiselectSerialized>();
        }

        public bool Has_dragContent() { return GameObject.FindObjectOfType<_dragContentSerialized>() != null; }

        public _dragContentSerialized Get_dragtContent(int index)
        {
            return content.transform.GetChild(index).GetComponent<_dragContentSerialized>();
        }
    }
}
