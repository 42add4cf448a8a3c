/*
 * Moves and animates one object that particles from the "Player" particle system push around. Each
 * frame it counts this frame's particle hits on itself. While hits keep coming it plays a sound
 * and the StartArm poses, and once they stop it plays the EndArm poses. Start_arm and End_arm hold
 * the running coroutines so that each kind starts once and each cancels the other. Entering an
 * "inPos" trigger takes a slot in the shared Gm.ya_order counter and starts a chain of tweens.
 * iTweenOncomplete ends that chain: it parks the object at (20, 20, 20), bumps Gm.finish_time and
 * frees the slot.
 */
using System.Collections;
using System.Collections.Generic;
using DragonBones;
using ObraLio;
using UnityEngine;

public class DarkControl : MonoBehaviour
{
	private Scene1 Gm;

	public IEnumerator Start_arm;

	public IEnumerator End_arm;

	public ParticleSystem part;

	public List<ParticleCollisionEvent> collisionEvents;

	private bool AnimSwitch;

	private bool isUnAttack;

	private bool Hit;

	private int numCollisionEvents;

	private int ya_order;

	private AudioClip _game_audio;

	private AudioSource audioPlayer;

	private void Start()
	{
		Gm = GameObject.Find("Main Camera").GetComponent<Scene1>();
		part = GameObject.Find("Player").GetComponent<ParticleSystem>();
		collisionEvents = new List<ParticleCollisionEvent>();
	}

	private void Update()
	{
		// Fills collisionEvents with this frame's contacts between part's particles and this
		// object. A count of zero means the object is not being hit.
		numCollisionEvents = part.GetCollisionEvents(base.gameObject, collisionEvents);
		// Turns the capsule collider back on only inside the walls, with a one-unit margin, and
		// below y = 1. For example, with posWall.x = 5, x must lie between -4 and 4.
		if (base.gameObject.transform.position.x < Gm.posWall.x - 1f && base.gameObject.transform.position.x > -Gm.posWall.x + 1f && !GetComponent<CapsuleCollider2D>().enabled && base.gameObject.transform.position.y < 1f)
		{
			GetComponent<CapsuleCollider2D>().enabled = true;
		}
		// Nothing below runs while the capsule is off, which is the case during the "inPos" tween,
		// or while there is no Rigidbody2D.
		if (!GetComponent<CapsuleCollider2D>().enabled || GetComponent<Rigidbody2D>() == null)
		{
			return;
		}
		// Faces the pose the way the object moves. Only the resting names "1" and "4" are swapped,
		// so a running arm pose is left alone.
		if (GetComponent<Rigidbody2D>().velocity.x > 0f && GetComponent<UnityArmatureComponent>().animation.lastAnimationName.Equals("1"))
		{
			GetComponent<UnityArmatureComponent>().animation.Play("4");
		}
		if (GetComponent<Rigidbody2D>().velocity.x < 0f && GetComponent<UnityArmatureComponent>().animation.lastAnimationName.Equals("4"))
		{
			GetComponent<UnityArmatureComponent>().animation.Play("1");
		}
		// End_arm stays non-null after EndArm finishes, so it is not started again until a new hit
		// clears it at the step below.
		if (numCollisionEvents == 0)
		{
			if (Start_arm != null)
			{
				StopCoroutine(Start_arm);
				Start_arm = null;
			}
			if (End_arm == null)
			{
				End_arm = EndArm();
				StartCoroutine(End_arm);
			}
		}
		if (numCollisionEvents == 0)
		{
			return;
		}
		if (End_arm != null)
		{
			StopCoroutine(End_arm);
			End_arm = null;
		}
		// Start_arm likewise stays set for the whole run of hits, so the sound plays once per run
		// and not once per frame.
		if (Start_arm == null)
		{
			if (audioPlayer == null)
			{
				// The audio source is found by name and cached: "ya3" becomes "Ad3".
				audioPlayer = GameObject.Find("Ad" + base.gameObject.name.Replace("ya", "")).GetComponent<AudioSource>();
			}
			if (Gm.Scene_num < 2)
			{
				_game_audio = ResourcesUtil.Load<AudioClip>("audios/Effect/1/ya1.mp3");
			}
			else
			{
				_game_audio = ResourcesUtil.Load<AudioClip>("audios/Effect/1/te1.mp3");
			}
			audioPlayer.clip = _game_audio;
			audioPlayer.Play();
			Start_arm = StartArm();
			StartCoroutine(Start_arm);
		}
	}

	private void OnCollisionEnter2D(Collision2D collision)
	{
		if (collision.gameObject.name.Contains("wall"))
		{
			Debug.Log("collision");
			// Pushes the object off the wall along the first contact normal at speed 0.8.
			base.gameObject.GetComponent<Rigidbody2D>().velocity = collision.contacts[0].normal * 0.8f;
		}
	}

	private void OnTriggerEnter2D(Collider2D collision)
	{
		// The box collider is switched on by ParticleControl when particles hit. Hit blocks a
		// second entry until the "finish" step clears it.
		if (collision.gameObject.name.Contains("inPos") && GetComponent<BoxCollider2D>().enabled && !Hit)
		{
			Hit = true;
			Gm.ya_order++;
			// The copy taken here sets the draw order later as 4 - ya_order, so the first arrival
			// gets 3 and the second gets 2.
			ya_order = Gm.ya_order;
			GetComponent<CapsuleCollider2D>().enabled = false;
			// lastAnimationName must parse as an integer, or Convert throws. Names below 4 and "7"
			// rest on "1"; the rest rest on "4".
			int animationNumber = System.Convert.ToInt32(base.gameObject.GetComponent<UnityArmatureComponent>().animation.lastAnimationName);
			if (animationNumber < 4 || animationNumber == 7)
			{
				base.gameObject.GetComponent<UnityArmatureComponent>().animation.Play("1");
			}
			else
			{
				base.gameObject.GetComponent<UnityArmatureComponent>().animation.Play("4");
			}
			// "ya10" shrinks to zero while it flies to (-2, 2, 1) over 1.5 s and ends in
			// "finish_Single". The others first stop at (0.06, 1.224, 1) after 1 s.
			if (base.gameObject.name == "ya10")
			{
				iTween.ScaleTo(base.gameObject, iTween.Hash("scale", new Vector3(0f, 0f, 0f), "time", 1.5f, "easetype", iTween.EaseType.easeInQuint));
				iTweenUtil.MoveTo(base.gameObject, base.gameObject, new Vector3(-2f, 2f, 1f), 1.5f, 0f, "finish_Single", iTween.EaseType.linear);
			}
			else
			{
				iTweenUtil.MoveTo(base.gameObject, base.gameObject, new Vector3(0.06f, 1.224f, 1f), 1f, 0f, "finish1", iTween.EaseType.linear);
			}
		}
		if (collision.gameObject.name.Contains("wall"))
		{
			// Sets the velocity to speed 0.8, pointing from this object toward the wall's
			// position.
			base.gameObject.GetComponent<Rigidbody2D>().velocity = (collision.gameObject.transform.position - base.gameObject.transform.position).normalized * 0.8f;
		}
	}

	private void iTweenOncomplete(string param)
	{
		if (param == "finish1")
		{
			base.gameObject.GetComponent<UnityArmatureComponent>().sortingOrder = 4 - ya_order;
			// The new name no longer contains "ya", so ParticleControl ignores the object from now
			// on.
			base.gameObject.name = "finish";
			iTweenUtil.MoveTo(base.gameObject, base.gameObject, new Vector3(-2f, 2f, 1f), 1.5f, 0f, "finish", iTween.EaseType.linear);
		}
		if (param == "finish")
		{
			Hit = false;
			GetComponent<CapsuleCollider2D>().enabled = true;
			// Turning the box collider off stops "inPos" from firing again until particles hit the
			// object once more.
			GetComponent<BoxCollider2D>().enabled = false;
			base.gameObject.transform.position = new Vector3(20f, 20f, 20f);
			base.gameObject.transform.localScale = Vector3.one;
			if (Gm.Scene_num > 1)
			{
				base.gameObject.transform.parent = GameObject.Find("Finish2").transform;
			}
			else
			{
				base.gameObject.transform.parent = GameObject.Find("Finish").transform;
			}
			base.gameObject.GetComponent<UnityArmatureComponent>().sortingOrder = 6;
			Gm.finish_time++;
			// Frees the arrival slot taken on entering "inPos"; the "finish_Single" path frees its
			// own.
			Gm.ya_order--;
		}
		if (param == "finish_Single")
		{
			base.gameObject.transform.position = new Vector3(20f, 20f, 20f);
			base.gameObject.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
			base.gameObject.GetComponent<UnityArmatureComponent>().sortingOrder = 6;
			Gm.finish_time++;
			Gm.ya_order--;
		}
	}

	private IEnumerator StartArm()
	{
		// Names below 4 and "7" play "2" and then "3"; any other name plays "5" and then "6", with
		// 0.28 s between the two.
		int animationNumber = System.Convert.ToInt32(GetComponent<UnityArmatureComponent>().animation.lastAnimationName);
		Debug.Log(animationNumber);
		if (animationNumber < 4 || animationNumber == 7)
		{
			GetComponent<UnityArmatureComponent>().animation.Play("2");
			yield return new WaitForSeconds(0.28f);
			GetComponent<UnityArmatureComponent>().animation.Play("3");
		}
		else
		{
			GetComponent<UnityArmatureComponent>().animation.Play("5");
			yield return new WaitForSeconds(0.28f);
			GetComponent<UnityArmatureComponent>().animation.Play("6");
		}
	}

	private IEnumerator EndArm()
	{
		int animationNumber = System.Convert.ToInt32(GetComponent<UnityArmatureComponent>().animation.lastAnimationName);
		Debug.Log(animationNumber);
		// Names 2, 3 and 7 return to "1" through "7"; names 5, 6 and 8 return to "4" through "8";
		// name 1 or 4 plays nothing.
		if ((animationNumber < 4 && animationNumber > 1) || animationNumber == 7)
		{
			GetComponent<UnityArmatureComponent>().animation.Play("7");
			yield return new WaitForSeconds(0.28f);
			GetComponent<UnityArmatureComponent>().animation.Play("1");
		}
		else if ((animationNumber < 8 && animationNumber > 4) || animationNumber == 8)
		{
			GetComponent<UnityArmatureComponent>().animation.Play("8");
			yield return new WaitForSeconds(0.28f);
			GetComponent<UnityArmatureComponent>().animation.Play("4");
		}
	}
}
