using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Slides the title to y=2.1 and this object to y=0 in 0.5 s each, linear and with no loop, keeping
/// each one's own z.
/// </summary>
public class BindingInputMove : MonoBehaviour
{
	public GameObject titleImg;
	// Use this for initialization
	void Start()
	{
		iTweenUtil.MoveTo(this.titleImg, gameObject, new Vector3(0f, 2.1f, titleImg.transform.position.z), 0.5f, 0f, "", iTween.EaseType.linear, iTween.LoopType.none);
		iTweenUtil.MoveTo(gameObject, gameObject, new Vector3(0f, 0, gameObject.transform.position.z), 0.5f, 0f, "", iTween.EaseType.linear, iTween.LoopType.none);
	}

	// Update is called once per frame
	void Update()
	{

	}
}
