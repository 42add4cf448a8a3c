/*
 * Stretches and rotates the line object from this object's position toward the pointer while the
 * mouse is held, and hides and resets it on release. TriggerEvent, called when the line's tip
 * collides, stores the hit object and reports to the parent LinePools. It then disables this
 * component so the line stops following, and sets right_end when the hit number equals this line's
 * number.
 */
using UnityEngine;

namespace MathTest
{
    public class DrawLine : MonoBehaviour
    {
        public GameObject line;

        public bool isTrigger { get; set; }
        public Vector3 triggerPoint { get; set; }

        public GameObject temp_object { get; private set; }

        public int Mode { get; set; }

        public void SetLineStartPos(Vector3 value)
        {
            line.transform.position = new Vector3(value.x, value.y, line.transform.position.z);

            line.transform.localScale = Vector3.one;
        }

        public void UpdateScale(Vector3 value)
        {
            line.transform.localScale = value;
        }

        public int id;
        public bool right_end { get; set; }

        /// <summary>
        /// 计算角度
        /// </summary>
        public float CalculateAngle(Vector2 vector, Vector2 center)
        {
            // Vector2.Angle gives 0–180 from up, and the sign marks the side: center (0,0) with
            // pointer (1,1) gives 45, pointer (−1,1) gives −45. Update negates it because a
            // positive z angle turns counterclockwise.
            float angle = Vector2.Angle(vector-center, Vector2.up);

            if (center.x > vector.x)
            {
                angle = -angle;
            }
            return angle;
        }

        private void Update()
        {
            if (Input.GetMouseButton(0))
            {
                Vector3 v3 = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                v3.z = 0f;

                line.transform.eulerAngles = new Vector3(0, 0, -CalculateAngle(v3, transform.position));

                // The y scale is ten times the pointer's distance from the line's start, so the
                // line grows as the pointer moves away.
                float dx = Mathf.Abs(v3.x - line.transform.position.x);
                float dy = Mathf.Abs(v3.y - line.transform.position.y);

                float distant = Mathf.Sqrt(dx * dx + dy * dy);

                UpdateScale(new Vector3(1,distant * 10f, 1f));
            }

            if (Input.GetMouseButtonUp(0))
            {
                line.transform.localScale = Vector3.one;

                line.SetActive(false);

                isTrigger = false;
            }
        }

        //触发方法
        public void TriggerEvent(GameObject o)
        {
            // E.g. line_3 hitting object-3 compares "3" with "3" and sets right_end to true.
            string targetNumber = o.name.Replace("object-", "");

            Debug.Log("trigger: " + targetNumber);

            //记录挡墙的对象
            temp_object = o;

            transform.parent.GetComponent<LinePools>().IsLast(this.gameObject.name.Replace("line_",""), (bool value) => {

                if (value)
                {
                    Debug.Log("last");
                    FindObjectOfType<ButtonIron>().OnSelect();
                }

                });

            //时间屏蔽
            this.enabled = false;

            //是否配对成功
            if (targetNumber == this.gameObject.name.Replace("line_", ""))
            {
                right_end = true;
            }
            else
            {
                right_end = false;
            }
        }

    }
}
