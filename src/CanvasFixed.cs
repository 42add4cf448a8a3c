/*
 * On start, takes the screen's width-to-height ratio and trims its text to four characters. When
 * it equals a listed ratio, this RectTransform is sized to that entry's width by 768. The
 * component then removes itself, so this runs once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CanvasFixed : MonoBehaviour 
{

	private readonly DeviceSpecs[] specs = new DeviceSpecs[]
	{
		new DeviceSpecs() { resolution = new Vector2(2.16f, 1), setToValue = new Vector2(1660, 768) },
		new DeviceSpecs() { resolution = new Vector2(1.77f, 1), setToValue = new Vector2(1366, 768) },
		new DeviceSpecs() { resolution = new Vector2(1.33f, 1), setToValue = new Vector2(1024, 768) },
		new DeviceSpecs() { resolution = new Vector2(2.05f, 1), setToValue = new Vector2(1578, 768) },
		new DeviceSpecs() { resolution = new Vector2(2f, 1), setToValue = new Vector2(1536, 768) },
		new DeviceSpecs() { resolution = new Vector2(1.66f, 1), setToValue = new Vector2(1280, 768) }
	};

	void Start () 
	{
		Vector2 screenResolution = new Vector2(Screen.width, Screen.height);
		Debug.Log((screenResolution.x / screenResolution.y).ToString());
		// E.g. 1920x1080 gives "1.777778", cut to "1.77", which matches the 1366x768 entry;
		// 1536x768 gives "2", left whole, which matches the 2f entry.
		string res = ((screenResolution.x / screenResolution.y).ToString().Length > 3) ? (screenResolution.x / screenResolution.y).ToString().Remove(4) : (screenResolution.x / screenResolution.y).ToString();
		Debug.Log(res);
		SetResolution(float.Parse(res));
	}

	void SetResolution(float value)
	{
		for (int i = 0; i < specs.Length; i++)
		{
			if (specs[i].resolution.x == value)
			{
				gameObject.GetComponent<RectTransform>().sizeDelta = specs[i].setToValue;
			}
		}
		Destroy(gameObject.GetComponent<CanvasFixed>());
	}

	public class DeviceSpecs
	{
		public Vector2 resolution;
		public Vector2 setToValue;
	}
}
