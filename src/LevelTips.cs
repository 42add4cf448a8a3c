/*
 * Drives a tips armature that enters at a screen edge, idles and speaks tips. Show places it and
 * plays the entrance, and HandleLanbetro advances named clips on each completion. A repeating
 * once-per-second invoke counts idle seconds in waitTime and plays clip "6" once enough time has
 * passed. Speaking starts from PlayAudioPath, PlayAudioClip or a click on its button: clip "2"
 * leads to Play, the end of the audio triggers "4", and the completion of "4" runs the stored
 * callback and clears playingAudio. While playingAudio is set, clicks and the idle clip are
 * blocked.
 */
using DragonBonesDORSAVIK;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LevelTips : MonoBehaviour
{
	private UnityArmatureComponent armatureLanbetro;

	public enum PositionType
	{
		Left,
		Right,
		Bottom
	}

	public PositionType positionType;
	private AudioSource audioSource;
	private string audioPath;
	/// <summary>
	/// Runs once, when clip "4" completes after speaking.
	/// </summary>
	private Action actionPlayEnd;
	private AudioClip audioClip;
	private GameObject tipsLanbetro;
	private bool playingAudio;
	/// <summary>
	/// Counts ticks since the armature settled. -10000 keeps it far below the threshold of 5, so
	/// the idle clip cannot fire until a completion resets it to 0.
	/// </summary>
	private int waitTime;

	void Awake()
	{
		waitTime = -10000;
		tipsLanbetro = transform.Find("TipsAnim").gameObject;
		armatureLanbetro = tipsLanbetro.GetComponent<UnityArmatureComponent>();
		armatureLanbetro.AddEventListener(EventObject.COMPLETE, HandleLanbetro);
		var btnOver = tipsLanbetro.transform.Find("Button").GetComponent<Button>();
		btnOver.onClick.AddListener(OnClick);
	}

	void Start()
	{
		InvokeRepeating("InvokeMethod1", 1.0f, 1.0f);
	}

	void OnDestroy()
	{
		Debug.Log ("LevelTips OnDestroy");
	}

	/// <summary>
	/// After a reset to 0, the check first passes on the seventh tick, about seven seconds later.
	/// While playingAudio is set, it returns before incrementing, so waitTime stays at -10000 until
	/// a completion re-arms it.
	/// </summary>
	void InvokeMethod1()
	{
		if (waitTime>5)
		{
			waitTime=-10000;
			if (playingAudio)
			{
				return;
			}
			armatureLanbetro.animation.Play("6", -1);
		}
		waitTime++;
	}

	void OnClick()
	{
		if (playingAudio)
		{
			return;
		}
		playingAudio = true;
		// Clearing the callback keeps a click-started replay from re-running the caller's end
		// action.
		actionPlayEnd = null;
		waitTime=-10000;
		armatureLanbetro.animation.Play("2");
	}

	void HandleLanbetro(string type, EventObject eventObject)
	{
		if (type == EventObject.COMPLETE)
		{
			var animationName = eventObject.animationState.name;
			if (animationName == "1")
			{
				armatureLanbetro.animation.Play("5", 0);
				waitTime=0;
			} else if (animationName == "2")
			{
				armatureLanbetro.animation.Play("3", 0);
				// Play starts the audio while clip "3" runs.
				Play();
			} else if (animationName == "4")
			{
				armatureLanbetro.animation.Play("5", 0);
				if (actionPlayEnd != null)
				{
					actionPlayEnd();
				}
				playingAudio=false;
				waitTime=0;
			} else if (animationName == "6")
			{
				armatureLanbetro.animation.Play("5", 0);
				waitTime=0;
			}
		}
	}

	/// <summary>
	/// Example: an orthographicSize of 3.6 on a 1559x720 screen gives a height of 7.2 and a width
	/// of 15.59. Left then puts x at -8.5545, Right at 8.165 and Bottom puts y at -2.95, each plus
	/// the camera offset. The incoming coordinates are divided by 100.
	/// </summary>
	public void Show(float positionX, float positionY)
	{
		playingAudio = false;
		switch (positionType)
		{
			case PositionType.Left:
				var leftX = -GetFrustumWidth() / 2 - 0.7595f + Camera.main.gameObject.transform.position.x;

				tipsLanbetro.transform.position = new Vector3(leftX, positionY / 100, 0);

				StartCoroutine(PlayBeginAnim());
				break;
			case PositionType.Right:
				var rightX = GetFrustumWidth() / 2 + 0.37f + Camera.main.gameObject.transform.position.x;
				tipsLanbetro.transform.position = new Vector3(rightX, positionY / 100, 0);
				StartCoroutine(PlayBeginAnim());
				break;
			case PositionType.Bottom:
				var bottomY = -GetFrustumHeight() / 2 + 0.65f + Camera.main.gameObject.transform.position.y;
				tipsLanbetro.transform.position = new Vector3(positionX / 100, bottomY, 0);
				StartCoroutine(PlayBeginAnim());
				break;
		}
	}

	/// <summary>
	/// Playing is deferred by one frame through yield return null.
	/// </summary>
	IEnumerator PlayBeginAnim()
	{
		yield return null;
		armatureLanbetro.animation.Play("1", -1);
	}

	IEnumerator PlayAnimSpeek()
	{
		playingAudio = true;
		yield return null;
		armatureLanbetro.animation.Play("2", -1);
	}

	public void HideLanbetro()
	{
		waitTime=-10000;
		armatureLanbetro.animation.Play("7", -1);
		// Setting playingAudio after hiding keeps clicks ignored until Show clears it.
		playingAudio = true;
	}

	public void Play()
	{
		// The path wins when set; each setter nulls the other source, so only one of the two is
		// set.
		if (!string.IsNullOrEmpty(audioPath))
		{
			var clip= ResourcesUtil.Load<AudioClip>(audioPath);
			PlayAudio(audioSource,clip, (() => {
				armatureLanbetro.animation.Play("4", -1);
			}));
		}
		else if (audioClip != null)
		{
			PlayAudio(audioSource, audioClip, (() => {
				armatureLanbetro.animation.Play("4", -1);
			}));
		}
		else
		{
			armatureLanbetro.animation.Play("4", -1);
		}
	}

	public void PlayAudioPath(AudioSource audioSource,string audioPath, Action actionPlayEnd)
	{
		this.audioSource = audioSource;
		this.actionPlayEnd = actionPlayEnd;
		this.audioPath = audioPath;
		this.audioClip = null;
		StartCoroutine(PlayAnimSpeek());
	}

	public void PlayAudioClip(AudioSource audioSource, AudioClip audioClip, Action actionPlayEnd=null)
	{
		this.audioSource = audioSource;
		this.actionPlayEnd = actionPlayEnd;
		this.audioClip = audioClip;
		this.audioPath = null;
		StartCoroutine(PlayAnimSpeek());
	}

	void PlayAudio(AudioSource audioSource, AudioClip audioClip, Action callback=null)
	{
		audioSource.Stop();
		audioSource.clip = audioClip;
		audioSource.Play();
		if (callback != null)
		{
			// The callback waits the clip length in scaled time, so a timeScale of 0 delays it.
			StartCoroutine(AudioEffectCallback(audioSource.clip.length, callback));
		}
	}

	IEnumerator AudioEffectCallback(float time, Action callback)
	{
		yield return new WaitForSeconds(time);
		callback();
	}

	public Vector2 GetDesignSize()
	{
		return new Vector2(1559, 720);
	}

	/// <summary>
	/// A static cache shared by every instance; 0 means it has not been computed yet.
	/// </summary>
	private static float frustumHeight;

	public float GetFrustumHeight()
	{
		if (frustumHeight > 0)
		{
			return frustumHeight;
		}
		frustumHeight = Camera.main.GetComponent<Camera>().orthographicSize * 2;
		return frustumHeight;
	}

	private static float frustumWidth;

	public float GetFrustumWidth()
	{
		if (frustumWidth > 0)
		{
			return frustumWidth;
		}
		// Width is height times the screen aspect: 7.2 / 720 * 1559 = 15.59.
		frustumWidth = GetFrustumHeight() / Screen.height * Screen.width;
		return frustumWidth;
	}
}
