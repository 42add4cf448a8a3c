/*
 * Lays out ActivityItem prefabs from left to right under content at a pitch of itemWidth plus
 * spacing, wires each item's Button to onClick with its index, and widens content to fit. Items
 * are kept in creation order, so SetItemThumb gives list[i]'s image to item i. InitActivityList
 * does not remove earlier items, so a second call without InitData leaves the old items under the
 * new ones at the same positions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A horizontal row of tappable items (the activity list): InitActivityList makes the items under
/// content, SetItemThumb loads each item's image.
/// </summary>
public class UIHorizontal : MonoBehaviour
{
    public RectTransform content;

    public float itemWidth = 400f;

    public float spacing = 30f;

    private List<GameObject> items = new List<GameObject>();

    /// <summary>Removes the items of an earlier list.</summary>
    public void InitData()
    {
        foreach (GameObject item in items)
        {
            Destroy(item);
        }
        items.Clear();
    }

    public void InitActivityList(int count, Action<int> onClick, Action<GameObject, int> onInitItem)
    {
        GameObject prefab = Resources.Load<GameObject>("Prefabs/Activity/ActivityItem");
        for (int i = 0; i < count; i++)
        {
            // Copies the loop index so that each listener keeps its own value; a lambda that
            // captured i would pass count to every handler.
            int index = i;
            GameObject item = Instantiate(prefab);
            item.transform.SetParent(content, false);
            item.GetComponent<RectTransform>().anchoredPosition = new Vector2(i * (itemWidth + spacing), 0f);
            item.GetComponent<Button>().onClick.AddListener(() => onClick(index));
            items.Add(item);
            if (onInitItem != null)
            {
                onInitItem(item, index);
            }
        }
        // The width is count times the pitch, trailing spacing included: with the defaults, 3
        // items give 3 * 430 = 1290.
        content.sizeDelta = new Vector2(count * (itemWidth + spacing), content.sizeDelta.y);
    }

    public void SetItemThumb(IList<ActivityListInfo> list)
    {
        // This stops at the shorter of the two lists, so extra items keep their image and extra
        // entries are skipped.
        for (int i = 0; i < items.Count && i < list.Count; i++)
        {
            AsyncImageBehaviour.GetInstance().SetImage(list[i].image, items[i].GetComponent<Image>());
        }
    }
}
