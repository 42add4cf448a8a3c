/*
 * Sits on the particle system. When its particles hit an object whose name contains "ya", it turns
 * on that object's box collider and knocks the object away from each contact point. DarkControl
 * relies on that box collider for its "inPos" trigger. StartArm and EndArm act on HitObj, the last
 * object that was hit.
 */
using System.Collections;
using System.Collections.Generic;
using DragonBones;
using UnityEngine;

public class ParticleControl : MonoBehaviour
{
	public IEnumerator Start_arm;

	public IEnumerator End_arm;

	public ParticleSystem part;

	public List<ParticleCollisionEvent> collisionEvents;

	private bool AnimSwitch;

	private int numCollisionEvents;

	private GameObject HitObj;

	private void Start()
	{
		part = GetComponent<ParticleSystem>();
		collisionEvents = new List<ParticleCollisionEvent>();
	}

	private void Update()
	{
	}

	private void OnParticleCollision(GameObject other)
	{
		if (!other.name.Contains("ya"))
		{
			return;
		}
		HitObj = other;
		Rigidbody2D body = HitObj.GetComponent<Rigidbody2D>();
		// One call returns every contact with this object. The loop below sets the velocity once
		// per contact, and the last contact wins.
		numCollisionEvents = part.GetCollisionEvents(other, collisionEvents);
		for (int i = 0; i < numCollisionEvents; i++)
		{
			if (body)
			{
				HitObj.GetComponent<BoxCollider2D>().enabled = true;
				Vector3 intersection = collisionEvents[i].intersection;
				// The push is always upward at speed 2. With the object at x = 1 and a contact at
				// x = 0.8, (1, 1) normalised and doubled gives about (1.41, 1.41).
				HitObj.GetComponent<Rigidbody2D>().velocity = new Vector2((HitObj.transform.position.x - intersection.x) * 5f, 1f).normalized * 2f;
			}
		}
	}

	private IEnumerator StartArm()
	{
		// Names below 4 play "2" then "3", names 4 to 6 play "5" then "6", and 7 or above play
		// nothing.
		int animationNumber = System.Convert.ToInt32(HitObj.GetComponent<UnityArmatureComponent>().animation.lastAnimationName);
		Debug.Log(animationNumber);
		if (animationNumber < 4)
		{
			HitObj.GetComponent<UnityArmatureComponent>().animation.Play("2");
			yield return new WaitForSeconds(0.28f);
			HitObj.GetComponent<UnityArmatureComponent>().animation.Play("3");
		}
		else if (animationNumber < 7)
		{
			HitObj.GetComponent<UnityArmatureComponent>().animation.Play("5");
			yield return new WaitForSeconds(0.28f);
			HitObj.GetComponent<UnityArmatureComponent>().animation.Play("6");
		}
	}

	private IEnumerator EndArm()
	{
		int animationNumber = System.Convert.ToInt32(HitObj.GetComponent<UnityArmatureComponent>().animation.lastAnimationName);
		Debug.Log(animationNumber);
		if (animationNumber < 4)
		{
			HitObj.GetComponent<UnityArmatureComponent>().animation.Play("7");
			yield return new WaitForSeconds(0.28f);
			HitObj.GetComponent<UnityArmatureComponent>().animation.Play("1");
		}
		else if (animationNumber < 7)
		{
			HitObj.GetComponent<UnityArmatureComponent>().animation.Play("8");
			yield return new WaitForSeconds(0.28f);
			HitObj.GetComponent<UnityArmatureComponent>().animation.Play("4");
		}
		// Clears HitObj after the pose change, whichever branch ran.
		HitObj = null;
	}
}
