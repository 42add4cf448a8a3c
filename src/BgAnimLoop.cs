/*
 * On start, plays the armature's "1" animation, waits 1.28 seconds, then switches to "2" with play
 * count 0, which DragonBones loops indefinitely.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BgAnimLoop : MonoBehaviour
{
	void Start()
	{
		StartCoroutine(AnimLoop());
	}

	// Update is called once per frame
	void Update()
	{
	}

	IEnumerator AnimLoop()
	{
		gameObject.GetComponent<DragonBones.UnityArmatureComponent>().animation.Play("1", -1);
		yield return new WaitForSeconds(1.28f);
		gameObject.GetComponent<DragonBones.UnityArmatureComponent>().animation.Play("2", 0);
	}
}
