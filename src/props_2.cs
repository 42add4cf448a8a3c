/*
 * Moves the prop along the iTween path props2_path_0 for 0.5 seconds on start, then resets its
 * local z to 0. A click plays armature animation 2 once, then loops 1 and starts Animator state
 * an2. About 3.5 seconds later it broadcasts DestroyProps and destroys the object.
 */
using AsyncThread;
using DragonBonesDORSAVIK;
using UnityEngine;
using UnityEngine.UI;

public class props_2 : MonoBehaviour
{

	// Use this for initialization
	void Start ()
    {
        ITweenMoveTo("props2_path_0", 0.5f);

        AsyncEvent._instance.Create(() => {

            gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y, 0f);

        }, 0.5f);
    }

    public void onMoveClick()
    {
        UnityArmatureComponent uac = gameObject.GetComponent<UnityArmatureComponent>();
        uac.animation.Play("2", 1);
        // Disabling the collider blocks a second click while the sequence runs.
        gameObject.GetComponent<BoxCollider>().enabled = false;
        

        // The delay is the length of animation 2, read at click time.
        AsyncEvent._instance.Create(() => {

            uac.animation.Play("1", 0);
            var animator = gameObject.GetComponent<Animator>();
            animator.enabled = true;
            animator.Play("an2");
            AsyncEvent._instance.Create(() => {

                Messenger.Broadcast("DestroyProps");
                DestroyImmediate(this.gameObject);

            }, 3.5f);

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
