/*
 * Fills content with count copies of a template, laid out in a row when horizontal is set and in a
 * column when vertical is set, and resizes content along those axes to fit. Each copy is sized
 * width by height and stepped by that size plus spacing. Dispose destroys all of content's
 * children. Update places the handle along the scrollbar's track from scrollbar.value, using the
 * track size that Start reads.
 */
using UnityEngine;

namespace MathTest
{
    /// <summary>
    /// 列表生成
    /// </summary>
    public class ListView : MonoBehaviour
    {
        /// <summary>
        /// 参考对象宽
        /// </summary>
        public float width = 100f;

        /// <summary>
        /// 参考对象高
        /// </summary>
        public float height = 100f;

        /// <summary>
        /// 句柄图片
        /// </summary>
        public RectTransform handle;

        /// <summary>
        /// 视图界
        /// </summary>
        public RectTransform viewport;

        /// <summary>
        /// 内容区
        /// </summary>
        public RectTransform content;

        /// <summary>
        /// 滚动条,滚动条
        /// </summary>
        public UnityEngine.UI.Scrollbar scrollbar;

        /// <summary>
        /// 参考的对象
        /// </summary>
        public GameObject item;

        //下面是控制是水平排列，还是垂直排列
        public bool horizontal;

        public bool vertical;

        /// <summary>
        /// 第一个对象的坐标
        /// </summary>
        public float posX;
        public float posY;

        /// <summary>
        /// 偏移
        /// </summary>
        public float spacing;

        /// <summary>
        /// Scrollbar track size cached once in Start; Update uses it as the handle's travel range.
        /// </summary>
        private float MaxY
        {
            get;
            set;
        }

        private float MaxX
        {
            get;
            set;
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        public void InitData(int count, int _spacing = -1)
        {
            // A _spacing of -1 keeps the current spacing; any other value replaces it for later
            // calls too.
            if (_spacing != -1)
            {
                spacing = _spacing;
            }

            // Each enabled axis gets the length (size + spacing) × count; a disabled axis keeps
            // its current size.
            content.sizeDelta = new Vector2(horizontal ? (width + spacing) * count : content.sizeDelta.x, vertical ? (height + spacing) * count : content.sizeDelta.y);

            // The first item sits at half the content length and each next one a full step lower:
            // horizontal with width 100, spacing 10 and count 3 gives content width 330 and x
            // positions 165, 55, −55.
            Vector2 pos = new Vector2(horizontal ? content.sizeDelta.x / 2 : 0, vertical ? content.sizeDelta.y / 2 : 0);

            for (int i = 1; i < count + 1; i++)
            {
                GameObject o = Instantiate(item, content.transform);
                // Copies are named after the template plus a 1-based index, e.g. item1, item2.
                o.name = o.name.Replace("(Clone)", "");
                o.name = o.name + i;
                o.SetActive(true);
                RectTransform r = o.GetComponent<RectTransform>();
                r.sizeDelta = new Vector2(width, height);
                r.anchoredPosition = pos;
                pos = new Vector2(horizontal ? r.anchoredPosition.x - width - spacing : r.anchoredPosition.x, vertical ? r.anchoredPosition.y - height - spacing : r.anchoredPosition.y);
            }
        }

        /// <summary>
        /// Uses the same layout as the other overload, but clones reference instead of item.
        /// </summary>
        public void InitData(GameObject reference, int count, int _spacing = -1)
        {
            if (_spacing != -1)
            {
                spacing = _spacing;
            }

            content.sizeDelta = new Vector2(horizontal ? (width + spacing) * count : content.sizeDelta.x, vertical ? (height + spacing) * count : content.sizeDelta.y);

            Vector2 pos = new Vector2(horizontal ? content.sizeDelta.x / 2 : 0, vertical ? content.sizeDelta.y / 2 : 0);

            for (int i = 1; i < count + 1; i++)
            {
                GameObject o = Instantiate(reference, content.transform);
                o.name = o.name.Replace("(Clone)", "");
                o.name = o.name + i;
                o.SetActive(true);
                RectTransform r = o.GetComponent<RectTransform>();
                r.sizeDelta = new Vector2(width, height);
                r.anchoredPosition = pos;
                pos = new Vector2(horizontal ? r.anchoredPosition.x - width - spacing : r.anchoredPosition.x, vertical ? r.anchoredPosition.y - height - spacing : r.anchoredPosition.y);
            }
        }


        /// <summary>
        /// 释放数据
        /// </summary>
        public void Dispose()
        {
            int count = content.transform.childCount;
            for (int i = 0; i < count; i++)
            {
                // Child 0 is taken each time because DestroyImmediate removes it from the
                // hierarchy at once and the rest shift down; the count is read beforehand.
                DestroyImmediate(content.transform.GetChild(0).gameObject);
            }
        }

        private void Start()
        {
            MaxY = scrollbar.GetComponent<RectTransform>().sizeDelta.y;//custome
            MaxX = scrollbar.GetComponent<RectTransform>().sizeDelta.x;//custome
            content.anchoredPosition = Vector2.zero;
        }

        private void Update()
        {
            // The position is max × value − max/2, so value 0 puts the handle at −max/2 and value
            // 1 at +max/2; e.g. MaxY 200 and value 0.25 give −50.
            handle.anchoredPosition = new Vector2(horizontal ? MaxX * scrollbar.value - MaxX / 2 : 0, vertical ? MaxY * scrollbar.value - MaxY / 2 : 0);
        }
    } 
}
