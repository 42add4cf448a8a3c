/*
 * Swaps every loaded Text component's font to font or back to ori when SetFont or SetOriginal is
 * called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class FontReplace : MonoBehaviour
{
    public Font font;

    public Font ori;
	// Use this for initialization
	void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    public void SetFont()
    {
        // Includes inactive objects and loaded assets, not only active scene Text.
        foreach (Text t in Resources.FindObjectsOfTypeAll<Text>())
        {
            t.font = this.font;
        }
    }

    public void SetOriginal()
    {
        foreach (Text t in Resources.FindObjectsOfTypeAll<Text>())
        {
            t.font = this.ori;
        }
    }

}
