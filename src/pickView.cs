/*
 * Turns a vertical ScrollRect into a snapping age picker whose snap points come from the content's
 * child count. While dragging, OnDrag maps each tenth of the scroll position to one of the texts
 * via ChangeColor, which highlights it and plays that age's voice clip. On release, OnEndDrag
 * carries the position further along the drag, snaps to the nearest point and reports a changed
 * page through OnPageChanged. It also stores the age in ageIndex and lets Update ease the scroll
 * onto the snap point.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class pickView : MonoBehaviour,IBeginDragHandler,IDragHandler,IEndDragHandler
{
    private ScrollRect rect;
    private List<float> posList = new List<float>();

    private float targetVertical;

    /// <summary>
    /// Starts at 4 while Start pages to 5, so the first pageTo differs and OnPageChanged fires if a
    /// listener is already attached.
    /// </summary>
    private int currentPageIndex = 4;

    private bool isDrag;

    public System.Action<int> OnPageChanged;

    public AudioSource audioPlayer; 
    public float sensitivity;
    private bool stopMove = true;

    public float smooting = 4;
    public string ageIndex = "5";
    float startTime;
    float startDragVertical;

    public List<Text> textList;
    void Awake()
    {
        rect = transform.GetComponent<ScrollRect>();
        // Points are 30 units apart over the content height less 90, one per child, with the first
        // and last pinned to 0 and 1; e.g. a content height of 390 gives inner points 0.1, 0.2,
        // 0.3 and so on.
        float contentHeight = rect.content.rect.height-90;
        posList.Add(0);
        for (int i = 1; i < rect.content.transform.childCount-1; i++)
        {
            posList.Add(30 * i / contentHeight);
        }
        posList.Add(1);
    }

    void Update()
    {
        if (!isDrag && !stopMove)
        {
            startTime += Time.deltaTime;
            float t = startTime * smooting;
            // t grows by smooting each second, so the ease ends after 1/smooting seconds (0.25 s
            // at 4), when Lerp lands exactly on targetVertical.
            rect.verticalNormalizedPosition = Mathf.Lerp(rect.verticalNormalizedPosition, targetVertical, t);
            if (t >= 1)
            {
                stopMove = true;
            }
        }
    }

    void Start()
    {
        ChangeColor(currentPageIndex);
        pageTo(currentPageIndex+1);
    }

    public void pageTo(int index)
    {
        // An out-of-range page only logs a warning; the scroll position and page index stay as
        // they were.
        if (index >= 0 && index < posList.Count)
        {
            rect.verticalNormalizedPosition = posList[index];
            SetPageIndex(index);
        }
        else
        {
            Debug.LogWarning("页码不存在");
        }
    }

    private void SetPageIndex(int index)
    {
        if (currentPageIndex != index)
        {
            currentPageIndex = index;
            if (OnPageChanged != null)
            {
                OnPageChanged(index);
                
            }
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        isDrag = true;
        startDragVertical = rect.verticalNormalizedPosition;
        
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        float posY = rect.verticalNormalizedPosition;
        // Sensitivity extends the drag past where it stopped: starting at 0.5 and releasing at 0.6
        // with sensitivity 2 gives 0.8, before clamping to 0..1.
        posY += (posY - startDragVertical) * sensitivity;
        posY = posY < 1 ? posY : 1;
        posY = posY >0 ? posY : 0;
        int index = 0;
        float nearestDistance = Mathf.Abs(posList[index] - posY);

        // Ties keep the lower index, since only a strictly smaller distance replaces the best.
        for (int i = 1; i < posList.Count; i++)
        {
            float distance = Mathf.Abs(posList[i] - posY);
            if (distance < nearestDistance)
            {
                index = i;
                nearestDistance = distance;
            }
        }

        ArrayList ages=new ArrayList();
        // Builds the list from 10 down to 1, so ages[index] is 10 - index: snap point 0 is age 10
        // and point 9 is age 1, and index must stay below ten.
        for (int i = 10; i >0; i--)
        {
            Debug.Log("index->"+i);
            ages.Add(i);
        }
        
        SetPageIndex(index);
        
        // 9 - index selects the text for the same age, since ChangeColor sets ageIndex to its
        // index plus one; isDrag is still true here, so the voice plays only if the drag has not
        // already announced this age.
        ChangeColor(9-index);
        targetVertical = posList[index];
        isDrag = false;
        startTime = 0;
        stopMove = false;
        Debug.Log("index->"+index);
        Debug.Log("arraylist[index]->"+ages[index]);

        ageIndex = ages[index].ToString();
    }

    /// <summary>
    /// Highlights one text, sets ageIndex and plays that age's voice clip (while dragging, only when
    /// the age changes); an index outside the list greys everything and changes nothing else.
    /// </summary>
    public void ChangeColor(int index)
    {

        for (int i = 0; i < textList.Count; i++)
        {
            if (i != index)
            {
                textList[i].color=Color.gray;
            }
            else
            {
                textList[i].color=Color.black;
                if (isDrag && ageIndex == (i + 1).ToString()) continue;
                ageIndex = (i + 1).ToString();
                MusicManager.Play("Audios/Main/age/age"+(i+1),audioPlayer);
            }
            
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Each tenth of the position selects a text from the bottom up, e.g. 0.35 calls
        // ChangeColor(6) for age 7; positions of 0.99 and above or below 0 call nothing and leave
        // the last highlight.
        if (rect.verticalNormalizedPosition >= 0 && rect.verticalNormalizedPosition < 0.1)
        {
            ChangeColor(9);
        }

        if (rect.verticalNormalizedPosition >= 0.1 && rect.verticalNormalizedPosition < 0.2)
        {
            ChangeColor(8);
        }
        
        if (rect.verticalNormalizedPosition >= 0.2 && rect.verticalNormalizedPosition < 0.3)
        {
            ChangeColor(7);
        }
        
        if (rect.verticalNormalizedPosition >= 0.3 && rect.verticalNormalizedPosition < 0.4)
        {
            ChangeColor(6);
        }
        
        if (rect.verticalNormalizedPosition >= 0.4 && rect.verticalNormalizedPosition < 0.5)
        {
            ChangeColor(5);
        }
        
        if (rect.verticalNormalizedPosition >= 0.5 && rect.verticalNormalizedPosition < 0.6)
        {
            ChangeColor(4);
        }
        
        
        if (rect.verticalNormalizedPosition >= 0.6 && rect.verticalNormalizedPosition < 0.7)
        {
            ChangeColor(3);
        }
        
        if (rect.verticalNormalizedPosition >= 0.7 && rect.verticalNormalizedPosition < 0.8)
        {
            ChangeColor(2);
        }

        if (rect.verticalNormalizedPosition >= 0.8 && rect.verticalNormalizedPosition < 0.9)
        {
            ChangeColor(1);
        }
        
        if (rect.verticalNormalizedPosition >= 0.9 && rect.verticalNormalizedPosition < 0.99)
        {
            ChangeColor(0);
        }
    }


}
