/*
 * Pages through the player's wrong answers one at a time, showing the content child that matches
 * each wrong step. Awake publishes the instance as ProxyFace, and OnDestroy clears it. Other code
 * calls ShowFeedbackPage to open the current error, then UpdateTitle with +1 or -1 to page; both
 * read and share the counter current. Child 1 of this object is wired as a button back to the over
 * page.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MathTest
{
    public class Feedback : MonoBehaviour
    {
        //正确做法
        public Text title; //标题
        /// <summary>
        /// The 1-based index of the error on screen. It starts at 1 and is not reset here, so
        /// reopening the page shows the error last paged to.
        /// </summary>
        int current = 1;
        public GameObject content;
        /// <summary>
        /// Zero means not yet recorded. It is captured once so repeated calls do not stack the 9.5
        /// offset on the back object.
        /// </summary>
        private Vector3 oriBack;
        public static Feedback ProxyFace
        {
            get;
            private set;
        }

        private void Awake()
        {
            ProxyFace = this;
        }
        void OnDestroy()
        {
            ProxyFace = null;
        }
        void Start()
        {
            Debug.Log(current);
            TriggerButton returnbtn = new TriggerButton(transform.GetChild(1).gameObject, TriggerButtonComponent.ColliderType._Collider);
            returnbtn.AddStaticClickListener(() =>
            {
                //返回重复阶段
                OverPageManager.ProxyFace.ShowOverPage();
            });
        }
        /// <summary>
        /// 展示正确做法画面
        /// </summary>
        public void ShowFeedbackPage()
        {
            if (MathGameManager.ProxyFace.WrongCount > 0)  //假如存在错误
            {
                //摄像机复位
                Camera.main.transform.position = new Vector3(0, 19, -10);
                //获取当前错误对应的步骤
                int wrongStep = MathGameManager.ProxyFace.GetWrongStep(current - 1);

                // Wrong steps are 0-based and content children are offset by one. For example,
                // GetWrongStep returning 2 shows child 3.
                UpdateItem(wrongStep + 1); //对应画面是错误+1
            }


            GameObject back = GameObject.Find("static_object/back"); //返回按钮
            if (oriBack == Vector3.zero)
            {
                oriBack = back != null ? back.transform.position : Vector3.zero;
            }
            if (back != null)
            {
                back.transform.position = new Vector3(oriBack.x, oriBack.y + 9.5f, oriBack.z);
            }
        }
        /// <summary>
        /// 设置标题
        /// </summary>
        /// <param name="value"></param>
        public void SetTitle(int value)
        {
            title.text = "错误1/" + value; //一定会有错误
        }

        /// <summary>
        /// 更新显示内容
        /// value : 1 下一个；-1：上一个
        /// </summary>
        public void UpdateTitle(int value)
        {
            // Keeps current within 1..WrongCount. For example, with WrongCount 3 and current 3, a
            // +1 returns with nothing changed.
            if ((current == 1 && value == -1) || (current == MathGameManager.ProxyFace.WrongCount && value == 1))
            {
                return;
            }

            current += value;
            title.text = "错误"+current+"/"+MathGameManager.ProxyFace.WrongCount;

            //获取用户错误做法对应的下标
            int wrongStep = MathGameManager.ProxyFace.GetWrongStep(current-1);
            UpdateItem(wrongStep+1);
        }

        /// <summary>
        /// 更新内容
        /// </summary>
        /// <param name="value"></param>
        void UpdateItem(int value)
        {
            //从1开始隐藏所有节点
            for (int i = 1; i < content.transform.childCount; i++)
            {
                // The loop starts at 1, so child 0 is never hidden or shown by UpdateItem.
                content.transform.GetChild(i).gameObject.SetActive(false);
            }
            //打开对应节点
            content.transform.GetChild(value).gameObject.SetActive(true);
        }

        public Transform GetPanel(int value)
        {
            // Transform.Find with a plain name looks only at direct children, so this yields null
            // if the step child has no child named panel.
            return content.transform.GetChild(value).Find("panel");
        }

        /// <summary>
        /// 获取指定对象节点内容(连线题)
        /// </summary>
        public _lineContentSerialized Get_lineContent(int index)
        {
            // GetComponent yields null when the chosen child lacks this component.
            return content.transform.GetChild(index).GetComponent<_lineContentSerialized>();
        }
        /// <summary>
        /// 获取指定对象节点内容(多选题)
        /// </summary>
        public _multiselectSerialized Get_multiselectContent(int index)
        {
            return content.transform.GetChild(index).GetComponent<_multiselectSerialized>();
        }

        /// <summary>
        /// 获取指定对象节点内容(拖拽题)
        /// </summary>
        public _dragContentSerialized Get_dragtContent(int index)
        {
            return content.transform.GetChild(index).GetComponent<_dragContentSerialized>();
        }

    }
}
