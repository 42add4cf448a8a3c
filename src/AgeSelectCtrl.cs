/*
 * Age picker dialog: Start hands the audio source to the picker; confirm reports the picker's age
 * index as an int, close calls OnClose, and both destroy the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class AgeSelectCtrl : MonoBehaviour
{
	public Image DialogAge;
	public pickView PickCusView;
	[HideInInspector]
	public AudioSource audio;

	public System.Action OnClose;
	public System.Action<int> OnConfirm;

	void Awake()
	{

	}

	void Start()
	{
		PickCusView.audioPlayer = audio;
		
	}

	public void OnConfirmBtn()
	{
		if (OnConfirm != null)
		{
			OnConfirm(System.Convert.ToInt32(PickCusView.ageIndex));
		}

		Destroy(this.gameObject);
	}

	public void OnCloseBtn()
	{
		if (OnClose != null)
		{
			OnClose();
		}

		Destroy(this.gameObject);
	}

	void Update()
	{

	}
}
