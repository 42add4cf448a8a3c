/*
 * Static counterpart of CanvasFixed that sizes a given canvas's RectTransform from the same ratio
 * table and destroys nothing, so it can be called any number of times.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CanvasFixedUtil
{
    private readonly CanvasFixed.DeviceSpecs[] specs = new CanvasFixed.DeviceSpecs[]
    {
        new CanvasFixed.DeviceSpecs() {resolution = new Vector2(2.16f, 1), setToValue = new Vector2(1660, 768)},
        new CanvasFixed.DeviceSpecs() {resolution = new Vector2(1.77f, 1), setToValue = new Vector2(1366, 768)},
        new CanvasFixed.DeviceSpecs() {resolution = new Vector2(1.33f, 1), setToValue = new Vector2(1024, 768)},
        new CanvasFixed.DeviceSpecs() {resolution = new Vector2(2.05f, 1), setToValue = new Vector2(1578, 768)},
        new CanvasFixed.DeviceSpecs() {resolution = new Vector2(2f, 1), setToValue = new Vector2(1536, 768)},
        new CanvasFixed.DeviceSpecs() {resolution = new Vector2(1.66f, 1), setToValue = new Vector2(1280, 768)}
    };

    /// <summary>
    /// Created on the first call only to reach the instance-level specs array.
    /// </summary>
    private static CanvasFixedUtil instance;
    
    
    public static void SetResolution(GameObject canvas)
    {
        if (instance == null)
        {
            instance = new CanvasFixedUtil();
        }
        Vector2 screenResolution = new Vector2(Screen.width, Screen.height);
        // Same trimming as CanvasFixed: 2560x1440 gives "1.777778", then "1.77", then 1366x768; a
        // ratio such as 2.2222 becomes "2.22", matches nothing, and the size is left unchanged.
        string res = ((screenResolution.x / screenResolution.y).ToString().Length > 3)
            ? (screenResolution.x / screenResolution.y).ToString().Remove(4)
            : (screenResolution.x / screenResolution.y).ToString();
        Debug.Log(res);

        // Every matching entry is applied in order, so a later match would overwrite an earlier
        // one; the table holds no repeated ratio.
        for (int i = 0; i < instance.specs.Length; i++)
        {
            if (instance.specs[i].resolution.x == float.Parse(res))
            {
                canvas.GetComponent<RectTransform>().sizeDelta = instance.specs[i].setToValue;
            }
        }
    }
}
