/*
 * Both public methods build the same iTween hashtable through Args and differ only in the tweened
 * key ("position" or "alpha") and the iTween call they make. The tween's name is passed as the
 * oncomplete parameter, so an object that gets callbacks from several tweens can tell which one
 * ended.
 */
using UnityEngine;

/// <summary>
/// iTween calls by plain arguments. When a tween ends, iTweenOncomplete(name) is sent to the
/// callback object (a receiver is not required).
/// </summary>
public class iTweenUtil
{
    public static void MoveTo(GameObject target, GameObject callbackTarget, Vector3 position, float time, float delay, string name,
        iTween.EaseType easeType = iTween.EaseType.easeOutExpo, iTween.LoopType loopType = iTween.LoopType.none)
    {
        iTween.MoveTo(target, Args(callbackTarget, time, delay, name, easeType, loopType, "position", position));
    }

    public static void FadeTo(GameObject target, GameObject callbackTarget, float alpha, float time, float delay = 0f, string name = "",
        iTween.EaseType easeType = iTween.EaseType.easeOutExpo, iTween.LoopType loopType = iTween.LoopType.none)
    {
        iTween.FadeTo(target, Args(callbackTarget, time, delay, name, easeType, loopType, "alpha", alpha));
    }

    private static System.Collections.Hashtable Args(GameObject callbackTarget, float time, float delay, string name,
        iTween.EaseType easeType, iTween.LoopType loopType, string key, object value)
    {
        // The ease and loop defaults (easeOutExpo, none) come from the public methods; FadeTo's
        // name defaults to an empty string, which is still sent as the parameter.
        return iTween.Hash(key, value, "time", time, "delay", delay, "easetype", easeType, "looptype", loopType,
            "oncomplete", "iTweenOncomplete", "oncompletetarget", callbackTarget, "oncompleteparams", name);
    }
}
