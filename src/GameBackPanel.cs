/*
 * A pause panel that plays the return audio on Start. Each button restores Time.timeScale to 1 and
 * destroys the panel, then runs back or reset, or resumes the video.
 */
using UnityEngine;

public class GameBackPanel : MonoBehaviour
{
	public System.Action ActionBack;
	public System.Action ActionReset;
	public AudioSource audioDub;

	private void Start()
	{
		AudioHelper.PlayAudio(audioDub, "Common/return");
	}

	public void ClickReturn()
	{
		Time.timeScale = 1;
		Destroy(gameObject);
		if (ActionBack != null)
		{
			// The back button is hidden before ActionBack runs.
			GameManager.Instance.HideBtnBack();
			ActionBack();
		}
	}

	public void ClickReset()
	{
		Time.timeScale = 1;
		Destroy(gameObject);
		if (ActionReset != null)
		{
			ActionReset();
		}
	}
	public void ClickContinue()
    {
		Time.timeScale = 1;
		Messenger.Broadcast(MsgConst.ResetVideo);
		Destroy(gameObject);
	}

}
