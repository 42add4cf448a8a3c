/*
 * A DragonBones-driven transition. It plays animation "1" once and then loops "2". The first
 * completed loop loads TransitionScene and finishes the show. HideTransition plays "3", and its
 * completion destroys the overlay. animStep records the stage: 1 means looping, 2 means the scene
 * load has started and 3 means hiding is done.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DragonBonesQPX;

public class TransitionMath : TransitionBehaviour
{
    const string animationNameFadeIn = "1";
    const string animationNameLoop = "2";
    const string animationNameFadeOut = "3";

    UnityArmatureComponent armatureAnim;

    protected override void TransitionInit()
    {
        armatureAnim = gameObject.transform.Find("transitionAnim").GetComponent<UnityArmatureComponent>();
        // Both event types go to one handler, which tells them apart by event type and animation
        // name.
        armatureAnim.AddEventListener(EventObject.COMPLETE, EventAnim);
        armatureAnim.AddEventListener(EventObject.LOOP_COMPLETE, EventAnim);
        armatureAnim.animation.Play(animationNameFadeIn, -1);
    }

    void EventAnim(string type, EventObject eventObject)
    {
        string playAnimationName = eventObject.animationState.name;
        switch (type)
        {
            case EventObject.COMPLETE:
                if (playAnimationName == animationNameFadeIn)
                {
                    animStep = 1;
                    // Play count 0 repeats the loop animation, so LOOP_COMPLETE fires on every
                    // cycle.
                    armatureAnim.animation.Play(animationNameLoop, 0);
                }
                else if (playAnimationName == animationNameFadeOut)
                {
                    animStep = 3;
                    FinishHideTransition();
                }
                break;
            case EventObject.LOOP_COMPLETE:
                if (playAnimationName == animationNameLoop)
                {
                    // Only the first loop completion loads the scene. Later cycles keep animating
                    // until HideTransition switches to the fade-out.
                    if (animStep != 2)
                    {
                        animStep = 2;
                        SceneManager.LoadScene("TransitionScene");
                        FinishShowTransition();
                    }
                }
                break;
            default:
                break;
        }
    }

    public override void HideTransition()
    {
        // The base call clears IsShowTransition and hides the tips before the fade-out animation
        // begins.
        base.HideTransition();
        armatureAnim.animation.Play(animationNameFadeOut, -1);
    }
}
