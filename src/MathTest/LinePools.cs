/*
 * Creates one DrawLine per clicked object named "object_N", naming it line_N, and reuses it when
 * the same object is clicked again. check records per line number whether the line has landed:
 * DrawLine.TriggerEvent sets it through IsLast, and a new click on that object clears it through
 * UnLast. Once check holds maxCount entries and all are true, the callback passed to IsLast fires
 * ButtonIron.OnSelect. Submit scores through GetResult, which reports each line to the pages and
 * passes only if every pooled line ended on its own number.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MathTest
{
    /// <summary>
    /// 线条对象池
    /// </summary>
    public class LinePools : MonoBehaviour
    {
        public GameObject line_obj;

        //容许最大数量
        public int maxCount = 5;

        //创建对象池的所有对象
        private List<DrawLine> pools = new List<DrawLine>();

        private Dictionary<string, bool> check = new Dictionary<string, bool>();
        /// <summary>
        /// The callback runs only when check has exactly maxCount entries, receiving false if any
        /// line is still unlanded; e.g. with maxCount 5 and four lines drawn, nothing is called.
        /// </summary>
        internal void IsLast(string name, System.Action<bool> endEvents)
        {
            check[name] = true;

            bool valid = true;
            foreach (var v in check)
            {
                if (!v.Value)
                {
                    valid = false;
                    break;
                }
            }

            if (check.Count == maxCount)
            {
                endEvents(valid);
            }
        }

        private void UnLast(string name)
        {
            check[name] = false;
            FindObjectOfType<ButtonIron>().ResetStatus();
        }


        /// <summary>
        /// A first click creates an active line_N clone under this object and adds check[N] as
        /// false; a later click reuses line_N and clears its check. Either way the line is
        /// re-enabled and its start set 0.52 units below the object.
        /// </summary>
        public void Touch(GameObject o)
        {
            GameObject result_temp_line = null;

            var number = o.name.Replace("object_", "");

            if (!HasLine(number))
            {
                //产生新的线条
                result_temp_line = Instantiate(line_obj, transform);
            
                result_temp_line.name = "line_";

                result_temp_line.name += number;
            
                result_temp_line.SetActive(true);

                //检查是否已经存在这个check
                if (!check.ContainsKey(number))
                {
                    check.Add(number, false);
                }

                pools.Add(result_temp_line.GetComponent<DrawLine>());

            }
            else
            {
                UnLast(number);

                result_temp_line = GetDrawLineItem(number).gameObject;

                result_temp_line.SetActive(true);
            }

            DrawLine line = result_temp_line.GetComponent<DrawLine>();

            line.enabled = true;

            line.SetLineStartPos(new Vector3(o.transform.position.x, o.transform.position.y - 0.52f, 0));
        }

        /// <summary>
        /// Matches by name with "line_" removed, returning the first match or null.
        /// </summary>
        private DrawLine GetDrawLineItem(string name)
        {
            DrawLine line = null;

            foreach (var v in pools)
            {
                if (v.name.Replace("line_", "") == name)
                {
                    line = v;
                    break;
                }
            }

            return line;
        }

        private bool HasLine(string name)
        {
            bool has = false;

            foreach (var v in pools)
            {
                if (v.name.Replace("line_", "") == name)
                {
                    has = true;
                    break;
                }
            }

            return has;
        }

        private void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                RaycastHit hit;
                // This is a 3D physics ray, so clickable objects need 3D colliders with names
                // starting with "object_".
                if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit) && hit.collider.gameObject.name.StartsWith("object_"))
                {
                    Touch(hit.collider.gameObject);
                }
            }

        }

        /// <summary>
        /// Each pooled line must have hit something, since temp_object's name is parsed as an
        /// integer after removing "object-".
        /// </summary>
        public void GetResult(out bool value)
        {
            bool passed = true;

            for (int i = 0; i < pools.Count; i++)
            {
                if (OverPageManager.ProxyFace.Has_lineContent())
                {
                    int value_id = int.Parse(pools[i].temp_object.name.Replace("object-", ""));

                    Debug.Log(pools[i].name + ", " + pools[i].temp_object + ", " + pools[i].right_end);

                    //找到标记对象的过程
                    var dynamic_object = GameObject.Find("dynamic_object").transform.GetChild(3).gameObject;

                    // The children at indices 5–9 of the fourth child of "dynamic_object" are read
                    // as numbers; markIndex is the position of the hit number among them, or 0
                    // when none matches. E.g. numbers 4, 2, 5, 1, 3 with a hit on 5 give markIndex
                    // 2.
                    int[] temp_obj_index = new int[5];

                    temp_obj_index[0] = int.Parse((dynamic_object.transform.GetChild(5)).name.Replace("object-", ""));
                    temp_obj_index[1] = int.Parse((dynamic_object.transform.GetChild(6)).name.Replace("object-", ""));
                    temp_obj_index[2] = int.Parse((dynamic_object.transform.GetChild(7)).name.Replace("object-", ""));
                    temp_obj_index[3] = int.Parse((dynamic_object.transform.GetChild(8)).name.Replace("object-", ""));
                    temp_obj_index[4] = int.Parse((dynamic_object.transform.GetChild(9)).name.Replace("object-", ""));

                    int markIndex = 0;
                    for (int l = 0; l < temp_obj_index.Length; l++)
                    {
                        if (temp_obj_index[l] == value_id)
                        {
                            markIndex = l;
                            break;
                        }
                    }

                    // Lines are reported 0-based by their own number (line_3 → 2), together with
                    // the number they hit.
                    OverPageManager.ProxyFace.Get_lineContent(MathGameManager.ProxyFace.step + 1).UpdateMark(markIndex,pools[i].right_end);

                    OverPageManager.ProxyFace.Get_lineContent(MathGameManager.ProxyFace.step + 1).UpdateLine(int.Parse(pools[i].name.Replace("line_", "")) - 1, int.Parse(pools[i].temp_object.name.Replace("object-", "")));

                    Feedback.ProxyFace.Get_lineContent(MathGameManager.ProxyFace.step + 1).UpdateLine(int.Parse(pools[i].name.Replace("line_", "")) - 1, int.Parse(pools[i].temp_object.name.Replace("object-", "")));

                }
            }

            // An empty pool leaves passed true.
            foreach (var v in pools)
            {
                if (!v.right_end)
                {
                    passed = false;
                    break;
                }
            }

            value = passed;
        }

        public void Submit(System.Action<bool> callback)
        {
            bool value = false;

            GetResult(out value);

            callback(value);
        }
    }
}
