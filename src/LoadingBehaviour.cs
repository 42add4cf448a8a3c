/*
 * Full-screen loading panel with a title and a spinning image; showing and hiding switch the panel
 * object and the flag GameManager reads to tell whether a popup is up.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class LoadingBehaviour : MonoBehaviour
{
    public Text textTitle;
    public GameObject goLoading;

    private bool isShowLoading;

    void Awake()
    {
        isShowLoading = false;
    }

    public bool IsShowLoading
    {
        get
        {
            return isShowLoading;
        }
    }


    public void ShowLoading(String title)
    {
        textTitle.text = title;
        this.gameObject.SetActive(true);
        isShowLoading = true;
    }

    public void HideLoading()
    {
        this.gameObject.SetActive(false);
        isShowLoading = false;
    }

	// Update is called once per frame
	void Update ()
    {
        if (this.gameObject.activeInHierarchy == true)
        {
            // Turns goLoading 200 degrees per second about z.
            goLoading.transform.Rotate(0f, 0f, -200f * Time.deltaTime);
        }
	}

    /// <summary>
    /// Hides without running any callback, so nothing is told that the loading panel was dismissed.
    /// </summary>
    public void OnClickCancel()
    {
        HideLoading();
    }
}
