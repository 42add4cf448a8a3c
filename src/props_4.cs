/*
 * Runs a click sequence on the prop: armature animation 2 plays once and the collider is disabled
 * so the click cannot repeat. Then animation 1 loops and Animator state an4 starts, and 1.1
 * seconds later DestroyProps is broadcast and the object is destroyed.
 */
using AsyncThread;
using DragonBonesDORSAVIK;
using UnityEngine;
using UnityEngine.UI;

public class props_4 : MonoBehaviour
{

	// Use this for initialization
	void Start ()
    {

    }

    public void onMoveClick()
    {
        UnityArmatureComponent uac = gameObject.GetComponent<UnityArmatureComponent>();
        uac.animation.Play("2", 1);
        gameObject.GetComponent<BoxCollider>().enabled = false;


        AsyncEvent._instance.Create(() => {

            uac.animation.Play("1", 0);
            var animator = gameObject.GetComponent<Animator>();
            animator.enabled = true;
            animator.Play("an4");
            AsyncEvent._instance.Create(() => {

                Messenger.Broadcast("DestroyProps");
                // Runs right after the broadcast, so DestroyProps listeners still see this object.
                DestroyImmediate(this.gameObject);

            }, 1.1f);

        }, uac.animation.GetState("2")._duration);

    }

    void ITweenMoveTo(string path, float time)
    {
        iTween.MoveTo(gameObject,
            iTween.Hash("path", iTweenPath.GetPath(path),
            "time", time,
            "loopType", "none",
            "easeType", "linear"
        ));
    }

    // Update is called once per frame
    void Update () {
		
	}
}
