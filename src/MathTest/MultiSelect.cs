/*
 * Toggles the selection of clicked objects, keeping the selected ones in
 * MathGameManager.ProxyFace.temp_multiObject and their state by name in select. The first click on
 * an object spawns a copy of source at its position as a highlight; later toggles only switch that
 * highlight's sortingOrder between 4 and 0. Submit compares the selection with the sprites the
 * current question marks right, reports each selected item and the mark to the pages, and passes
 * the outcome to the callback.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MathTest
{
    /// <summary>
    /// 多选控制
    /// </summary>
    public class MultiSelect : MonoBehaviour
    {
        public GameObject source;

        /// <summary>
        /// Selection state per object name; once added, an entry stays and only flips between true
        /// and false.
        /// </summary>
        private Dictionary<string, bool> select = new Dictionary<string, bool>();
        /// <summary>
        /// Highlight copies, named after source plus "_" and the object's name.
        /// </summary>
        private List<GameObject> pools = new List<GameObject>();

        //触发进行选择
        public void OnSelect(GameObject o)
        {
            //判断Key是否已经存在
            if (!select.ContainsKey(o.name))
            {
                select.Add(o.name, true);

                MathGameManager.ProxyFace.temp_multiObject.Add(o);

                GameObject _source = Instantiate(source,gameObject.transform);
                _source.name = _source.name.Replace("(Clone)","") + "_" + o.name;
                _source.transform.position = o.transform.position;

                pools.Add(_source);

                _source.GetComponent<SpriteRenderer>().sortingOrder = 4;
            }
            else
            {
                // A known name toggles: true removes the last list entry with that name, false
                // appends the object again.
                if (select[o.name])
                {
                    Debug.Log("反选");

                    select[o.name] = false;

                    GameObject remove_temp_object = null;

                    foreach (var v in MathGameManager.ProxyFace.temp_multiObject)
                    {
                        if (v.name == o.name)
                        {
                            remove_temp_object = v;
                        }
                    }

                    MathGameManager.ProxyFace.temp_multiObject.Remove(remove_temp_object);
                }
                else
                {
                    Debug.Log("选中");

                    MathGameManager.ProxyFace.temp_multiObject.Add(o);
                    select[o.name] = true;
                }
            }

            // The highlight is found by name suffix, taking the last match, and dropped to order 0
            // or raised to 4 to follow the new state.
            if (!select[o.name])
            {
                //反选前选中状态
                GameObject temp_current_active_obj = null;
                foreach(var v in pools)
                {
                    if (v.name.EndsWith(o.name))
                    {
                        temp_current_active_obj = v;
                    }
                }
                temp_current_active_obj.GetComponent<SpriteRenderer>().sortingOrder = 0;
            }
            else
            {
                //反选后的选中状态
                GameObject temp_current_active_obj = null;
                foreach (var v in pools)
                {
                    if (v.name.EndsWith(o.name))
                    {
                        temp_current_active_obj = v;
                    }
                }
                temp_current_active_obj.GetComponent<SpriteRenderer>().sortingOrder = 4;
            }
        }

        //清空
        public void CleanSelect()
        {
            foreach (var v in pools)
            {
                v.GetComponent<SpriteRenderer>().sortingOrder = 0;
            }
            // Keys are copied to a list so values can be set while enumerating; highlights remain
            // but drop to order 0.
            foreach (var key in new List<string>(select.Keys))
            {
                select[key] = false;
            }
            MathGameManager.ProxyFace.temp_multiObject.Clear();
        }

        public void Submit(System.Action<bool> callback)
        {
            //这是获取对应题的数据，然后查询选择中的数据是否和期待的数据一致
            bool value = false;

            // sprite_count is how many of the current question's sprites are marked right.
            int sprite_count = 0;
            for (int i = 0; i < StaticConfig.ProxyFace.getQuestion(MathGameManager.ProxyFace.step).Length; i++)
            {
                if (StaticConfig.ProxyFace.getQuestion(MathGameManager.ProxyFace.step).getSprite(i).right)
                {
                    sprite_count++;
                }
            }

            int right_count = 0;


            for (int i = 0; i < MathGameManager.ProxyFace.temp_multiObject.Count; i++)
            {
                if (OverPageManager.ProxyFace.Has_multiselectContent())
                {
                    // Object names "object_N" map to sprite index N−1; e.g. object_3 is reported
                    // as index 2.
                    int index = int.Parse(MathGameManager.ProxyFace.temp_multiObject[i].name.Replace("object_",""));

                    OverPageManager.ProxyFace.Get_multiselectContent(MathGameManager.ProxyFace.step + 1).UpdateSelect(index - 1,MathGameManager.ProxyFace.temp_multiObject[i].activeSelf);
                    
                    Feedback.ProxyFace.Get_multiselectContent(MathGameManager.ProxyFace.step + 1).UpdateSelect(index - 1, MathGameManager.ProxyFace.temp_multiObject[i].activeSelf);
                }
            }

            // Any selected sprite not marked right fails at once, and right_count counts only the
            // right ones before that. E.g. 3 right sprites with 2 of them selected give
            // right_count 2, which the check below turns into failure. An empty selection leaves
            // value false.
            foreach (var v in MathGameManager.ProxyFace.temp_multiObject)
            {
                if (StaticConfig.ProxyFace.getQuestion(MathGameManager.ProxyFace.step).getSprite(int.Parse(v.name.Replace("object_", "")) - 1).right)
                {
                    value = true;
                }
                else
                {
                    value = false;
                    break;
                }

                right_count++;
            }

            if (right_count != sprite_count)
            {
                value = false;
            }

            if (OverPageManager.ProxyFace.Has_multiselectContent())
            {
                OverPageManager.ProxyFace.Get_multiselectContent(MathGameManager.ProxyFace.step + 1).UpdateMark(value);


            }


            if (value)
            {
                callback(true);
            }
            else
            {
                callback(false);
            }
        }
    } 
}
