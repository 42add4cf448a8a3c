using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Turns the ScrollRect on this object into a paged view: each child of its content is one page;
/// a drag snaps to the nearest page and reports the page index through OnPageChanged.
/// </summary>
public class PageView : MonoBehaviour, IEndDragHandler
{
    public Action<int> OnPageChanged;

    private ScrollRect rect;

    private int pageCount;

    /// <summary>Counts the pages now under the content and shows the first one.</summary>
    public void BindingData()
    {
        rect = GetComponent<ScrollRect>();
        Transform content = rect.content != null ? rect.content : transform.Find("Viewport/Content");
        pageCount = content.childCount;
        pageTo(0);
    }

    public void pageTo(int index)
    {
        if (rect == null)
        {
            rect = GetComponent<ScrollRect>();
        }
        index = Mathf.Clamp(index, 0, Mathf.Max(0, pageCount - 1));
        rect.horizontalNormalizedPosition = pageCount > 1 ? (float)index / (pageCount - 1) : 0f;
        if (OnPageChanged != null)
        {
            OnPageChanged(index);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (rect != null && pageCount > 0)
        {
            pageTo(Mathf.RoundToInt(rect.horizontalNormalizedPosition * (pageCount - 1)));
        }
    }
}
