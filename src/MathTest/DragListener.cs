/*
 * Lets the player drag the first indexDeep children of this object with the mouse. Each item snaps
 * into a free slot when it enters a zone, three slots for the zone named "left" and three for any
 * other zone. Item state is keyed by child name (ori, right, reach) and slot state by index 0–5
 * (hasObject, slotOffset, slotItemName). Leaving a zone sends the item home and frees its slot.
 * Once pools holds indexDeep items, ButtonIron.OnSelect runs after the move ends; Submit detaches
 * the trigger handlers, then scores and reports through GetResult.
 */
using AsyncThread;
using System.Collections.Generic;
using UnityEngine;

namespace MathTest
{
    public class DragListener : MonoBehaviour
    {
        /// <summary>
        /// While true, Update ignores all mouse input.
        /// </summary>
        public bool isPlayAudio { get; set; }

        /// <summary>
        /// Slot index each item occupies, or -1 when it is in no slot; BackTo reads it to free the
        /// slot.
        /// </summary>
        private Dictionary<string, int> reach = new Dictionary<string, int>();
        /// <summary>
        /// Items currently sitting in a slot, in placement order; a count equal to indexDeep means
        /// every item is placed.
        /// </summary>
        private List<GameObject> pools = new List<GameObject>();
        /// <summary>
        /// True during the 0.6 s snap tween, so a mouse release in that window does not send the
        /// item home.
        /// </summary>
        private bool isPeekTarget = false;
        /// <summary>
        /// Home position per item name, used to return an item on release or when it leaves a zone.
        /// </summary>
        private Dictionary<string, Vector3> ori = new Dictionary<string, Vector3>();

        public int indexDeep = 6;
        /// <summary>
        /// Per item, whether it last landed on its matching side; an item ending in "1" belongs
        /// left, one ending in "2" belongs right. Landing on the other side sets it back to false.
        /// </summary>
        private Dictionary<string, bool> right = new Dictionary<string, bool>();

        /// <summary>
        /// Horizontal offset in world units added to the zone's x per slot: slots 0–2 belong to the
        /// "left" zone, 3–5 to the other zone.
        /// </summary>
        private Dictionary<int, int> slotOffset = new Dictionary<int, int>();
        private Dictionary<int, bool> hasObject = new Dictionary<int, bool>();
        private Dictionary<int, string> slotItemName = new Dictionary<int, string>(); 

        /// <summary>
        /// Children are keyed by name, so two children with the same name among the first indexDeep
        /// make Add throw. TriggerEvent reads slots 0 to 5, so indexDeep must be at least 6 and the
        /// object needs at least that many children.
        /// </summary>
        void Start()
        {
            for (int i = 0; i < indexDeep; i++)
            {
                ori.Add(transform.GetChild(i).name, transform.GetChild(i).transform.position);
                right.Add(transform.GetChild(i).name, false);
                reach.Add(transform.GetChild(i).name, -1);
                slotItemName.Add(i, "");
            }

            for (int i = 0; i < indexDeep; i++)
            {
                slotOffset.Add(i, 0);
                hasObject.Add(i, false);
            }

            // Within each zone the three slots sit at x−1, x and x+1; e.g. a zone at x = 2 puts
            // slot 0 at 1 and slot 2 at 3.
            slotOffset[0] = -1;
            slotOffset[1] = 0;
            slotOffset[2] = 1;

            slotOffset[3] = -1;
            slotOffset[4] = 0;
            slotOffset[5] = 1;
        }

        /// <summary>
        /// Re-captures each item's current position as its new home; call it after the items have
        /// been laid out again.
        /// </summary>
        public void ResetData()
        {
            Debug.Log("reset");
            for (int i = 0; i < indexDeep; i++)
            {
                ori[transform.GetChild(i).name] = transform.GetChild(i).transform.position;
            }
        }

        void OnEnable()
        {
            Debug.Log("添加事件: " + this.gameObject.name);
            // Handlers are removed in OnDisable and in Submit.
            TriggerEventSystem.OnTriggerEnter2D += TriggerEventSystem_OnTriggerEnter;
            TriggerEventSystem.OnTriggerExit2D += TriggerEventSystem_OnTriggerExit;
        }

        void OnDisable()
        {
            Debug.Log("释放: " + this.gameObject.name);
            TriggerEventSystem.OnTriggerEnter2D -= TriggerEventSystem_OnTriggerEnter;
            TriggerEventSystem.OnTriggerExit2D -= TriggerEventSystem_OnTriggerExit;
        }


        private void TriggerEventSystem_OnTriggerExit(GameObject sender, UniversalEventArgs eventArgs)
        {
            BackTo(eventArgs.target, sender);
        }

        private void TriggerEventSystem_OnTriggerEnter(GameObject sender, UniversalEventArgs eventArgs)
        {
            Debug.Log("invoke");
            TriggerEvent(eventArgs.target, sender);
        }

        /// <summary>
        /// 进行拖拽
        /// </summary>
        public void OnDragEvent(GameObject o)
        {
            // Records o as the item being dragged, then puts it at the pointer's world position
            // with z forced to 0 so it stays on the 2D plane.
            temp_obj = o;

            Vector3 v3 = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            v3.z = 0f;

            o.transform.position = v3;
        }

        /// <summary>
        /// 在连接处触发
        /// </summary>
        public void TriggerEvent(GameObject o, GameObject self)
        {
            //检查当前是哪一个物体
            if (self.name.EndsWith("1") && o.name == "left")
            {
                right[self.name] = true;
            }
            else if (self.name.EndsWith("2") && o.name == "right")
            {
                right[self.name] = true;
            }
            else
            {
                right[self.name] = false;
            }

            // The first free slot in the zone's range is taken; when all three are full the method
            // returns with correctness already updated but the item neither moved nor recorded.
            // E.g. "left" with slots 0 and 1 filled picks slot 2, offset +1.
            int object_index = -1;

            int offset = 0;
            if (o.name == "left")
            {
                for (int i = 0; i < 3; i++)
                {
                    if (!hasObject[i])
                    {
                        object_index = i;
                        break;
                    }
                }

                if (object_index == -1)
                {
                    return;
                }

                hasObject[object_index] = true;

                offset = slotOffset[object_index];
            }
            else
            {
                for (int i = 3; i < 6; i++)
                {
                    if (!hasObject[i])
                    {
                        object_index = i;
                        break;
                    }
                }

                if (object_index == -1)
                {
                    return;
                }

                hasObject[object_index] = true;

                offset = slotOffset[object_index];
            }

            // Storing the slot per item and the item per slot lets BackTo free the slot and
            // GetResult read which side each slot holds.
            reach[self.name] = object_index;

            slotItemName[object_index] = self.name;

            //先位移到合适的地方, 并设置不可拖动
            PeekTarget(o, self, offset);
        }

        /// <summary>
        /// 带触发的对象,移动到触发点
        /// </summary>
        void PeekTarget(GameObject target, GameObject self, int offset)
        {
            // The item tweens over 0.6 s to the zone's position shifted in x by the slot offset.
            Vector3 pos = target.transform.position;

            pos = new Vector3(pos.x + offset, pos.y, pos.z);
            //移动
            iTween.MoveTo(self, pos, 0.6f);

            // Clearing temp_obj stops Update from dragging the item further; isPeekTarget is
            // cleared by a callback after the same 0.6 s the tween takes.
            pools.Add(self);
            isPeekTarget = true;
            temp_obj = null;

            //结束后
            AsyncEvent._instance.Create(() =>
            {
                isPeekTarget = false;
            }, 0.6f, true);

            // When the last item lands, the completion call waits for the tween to finish, then
            // logs each item's correctness.
            if (pools.Count == indexDeep)
            {
                AsyncEvent._instance.Create(() =>
                {
                    FindObjectOfType<ButtonIron>().OnSelect();

                    foreach (var v in right)
                    {
                        Debug.Log(v.Key + "--" + v.Value);
                    }
                }, 0.6f, true);
            }
        }

        /// <summary>
        /// 退回初始点位置
        /// </summary>
        public void BackTo(GameObject target, GameObject self)
        {
            // The item always tweens home; slot bookkeeping follows only if it was in a slot.
            iTween.MoveTo(self, ori[self.name], 0.6f);

            if (reach[self.name] == -1)
            {
                return;
            }

            // Frees the slot and marks the item slotless, so a second exit finds reach at -1 and
            // stops above.
            hasObject[reach[self.name]] = false;

            reach[self.name] = -1;

            //删除, 防止console报错
            int remove_index = 0;
            foreach (var o in pools)
            {
                if (o.name == self.name)
                {
                    break;
                }
                remove_index++;
            }
            FindObjectOfType<ButtonIron>().ResetStatus();
            pools.RemoveAt(remove_index);
        }

        private GameObject temp_obj;
        private bool isTouched = false;

        /// <summary>
        /// A press over a collider whose name starts with "object_" makes it the drag target; while
        /// the button is held it follows the pointer each frame.
        /// </summary>
        private void Update()
        {
            if (isPlayAudio)
            {
                return;
            }

            if (Input.GetMouseButtonDown(0))
            {
                // A zero-length ray at the pointer point picks the "object_" collider under it; only
                // this item becomes the drag candidate.
                RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
                {
                    if (hit.collider != null && hit.collider.gameObject.name.StartsWith("object_"))
                    {
                        temp_obj = hit.collider.gameObject;
                    }
                }
            }

            // GetMouseButton is also true on the press frame, so dragging starts at once; the
            // release branch runs on the frame the button comes up.
            if (Input.GetMouseButton(0))
            {
                isTouched = true;
            }
            else if (Input.GetMouseButtonUp(0))
            {
                isTouched = false;

                //回归初始位置
                if (!isPeekTarget)
                {
                    if (temp_obj == null)
                    {
                        return;
                    }

                    iTween.MoveTo(temp_obj, ori[temp_obj.name], 0.6f);
                }

                temp_obj = null;
            }

            if (isTouched)
            {
                if (temp_obj == null)
                {
                    return;
                }

                OnDragEvent(temp_obj);
            }
        }

        /// <summary>
        /// Passes only if every item's entry in right is true; items never placed keep false, so a
        /// single unplaced item fails the result.
        /// </summary>
        public void GetResult(out bool value)
        {
            bool passed = true;

            // Loops slots 0 to pools.Count−1, not items: e.g. with 4 placed items slots 0–3 are
            // reported as side 1 or 2 from their item's name suffix, with slot number i+1; an
            // empty slot name counts as side 2.
            for (int i = 0; i < pools.Count; i++)
            {
                if (OverPageManager.ProxyFace.Has_dragContent())
                {
                    int side = slotItemName[i].EndsWith("1") ? 1 : 2;

                    OverPageManager.ProxyFace.Get_dragtContent(MathGameManager.ProxyFace.step + 1).UpdateItem(side, i + 1);

                    Feedback.ProxyFace.Get_dragtContent(MathGameManager.ProxyFace.step + 1).UpdateItem(side, i + 1);
                }
            }

            foreach (var kv in right)
            {
                if (!kv.Value)
                {
                    passed = false;
                    break;
                }
            }

            value = passed;
        }

        /// <summary>
        /// Handlers are detached first, so triggers after submission no longer change slots or
        /// correctness; the page mark and the callback receive the same result.
        /// </summary>
        public void Submit(System.Action<bool> callback)
        {
            temp_obj = null;

            TriggerEventSystem.OnTriggerEnter2D -= TriggerEventSystem_OnTriggerEnter;
            TriggerEventSystem.OnTriggerExit2D -= TriggerEventSystem_OnTriggerExit;

            bool passed = false;

            GetResult(out passed);

            if (OverPageManager.ProxyFace.Has_dragContent())
            {
                OverPageManager.ProxyFace.Get_dragtContent(MathGameManager.ProxyFace.step + 1).UpdateMark(passed);
            }

            callback(passed);
        }
    }

}
