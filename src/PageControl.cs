/*
 * Builds one dot Image per page as children of this object, spaced 30 units apart around the
 * centre, and pageChanged lights the dot at the given index while dimming the rest to 40% alpha.
 * BindingPage destroys the dots of an earlier call before making new ones and then lights the
 * first dot, so an index outside the range leaves every dot dim.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The page dots under a PageView: one child Image per page, the current page's dot lit.
/// </summary>
public class PageControl : MonoBehaviour
{
    private List<Image> dots = new List<Image>();

    public void BindingPage(int count)
    {
        foreach (Image dot in dots)
        {
            if (dot != null)
            {
                Destroy(dot.gameObject);
            }
        }
        dots.Clear();
        for (int i = 0; i < count; i++)
        {
            GameObject go = new GameObject("page" + i);
            go.transform.SetParent(transform, false);
            // Centres the row on this object: for count 3 the offsets are (0-1)*30 = -30, 0 and
            // 30; for count 4 they are -45, -15, 15 and 45.
            go.transform.localPosition = new Vector3((i - (count - 1) / 2f) * 30f, 0f, 0f);
            dots.Add(go.AddComponent<Image>());
        }
        pageChanged(0);
    }

    public void pageChanged(int index)
    {
        for (int i = 0; i < dots.Count; i++)
        {
            if (dots[i] != null)
            {
                dots[i].color = i == index ? Color.white : new Color(1f, 1f, 1f, 0.4f);
            }
        }
    }
}
