/*
 * Drives a DragonBones rocket's animations and horizontal position across a scrolling strip. Start
 * runs a chain of delayed callbacks that places the rocket from the scroll content offset. When
 * that chain ends it clears isFirstFly, which lets UpdateDirection and rsetStatus start acting.
 * UpdateDirection maps a normalized position to a world x, and ChangeDirectionStatus plays a
 * one-shot turn clip before the looping clip for the chosen direction. Each frame, Update plays a
 * blink every three seconds while the rocket is not flying, and rsetStatus restores the idle clip
 * after half a second without the object moving.
 */
using UnityEngine;
using DragonBonesQPX;
public class RocketFlyControl : MonoBehaviour
{
	//火箭
	public UnityArmatureComponent lanbetroRocket;

	//方向（正1，负2）
	int direction = 1;

	//飞船偏移路径
	public RectTransform rectScrollContent;
    /// <summary>
    /// Accumulates frame time and resets only when a blink fires, so after a long flight the blink
    /// plays on the first frame that isFlying is false.
    /// </summary>
    private float curientTime;
    private bool isFlying;
    /// <summary>
    /// While set, Update skips rsetStatus so the 0.5 s blink clip is not replaced by the idle clip.
    /// </summary>
    private bool isBlinking;
    /// <summary>
    /// Blocks UpdateDirection and the idle reset until the intro chain in Start finishes.
    /// </summary>
    private bool isFirstFly;

	// Use this for initialization
	void Start () {
        isFlying = true;
        isFirstFly = true;
		lanbetroRocket.animation.Play("8",0);
		// Each stage runs 0.5 s after the previous one, and the last stage waits for the full
		// length of clip "10" before setting the idle loop.
		AsyncThread.AsyncEvent._instance.Create(()=>{
			float rscPosX = rectScrollContent.anchoredPosition.x;Debug.Log("rsc1  >>>"+rscPosX);
			// Example: an anchoredPosition.x of -368 gives (368+570)/9380 = 0.1.
			rscPosX = (Mathf.Abs(rscPosX)+570)/9380f;Debug.Log("rsc2  >>>"+rscPosX);
			if(rscPosX>0.07){
				// With 0.1, x = (9330*0.1/10 - 570)/100 = -4.767, which is the same mapping
				// UpdateDirection uses. Ratios at or below 0.07 instead shift the rocket 4.5 units
				// right.
				iTweenUtil.MoveTo(lanbetroRocket.gameObject, gameObject, new Vector3((9330f*rscPosX/10f-570)/100f,lanbetroRocket.transform.position.y,0),0.5f,0,"lanbetroRocket");
			}else{
				iTweenUtil.MoveTo(lanbetroRocket.gameObject, gameObject, new Vector3(lanbetroRocket.transform.position.x+4.5f,lanbetroRocket.transform.position.y,0),0.5f,0,"lanbetroRocket");
			}
			lanbetroRocket.animation.Play("9",0);

			AsyncThread.AsyncEvent._instance.Create(()=>{ 
				lanbetroRocket.animation.Play("10",1);
				AsyncThread.AsyncEvent._instance.Create(()=>{
					lanbetroRocket.animation.Play("1",0);
                    isFlying = false;
                    isFirstFly = false;
				},lanbetroRocket.animation.GetState("10")._duration);
			},0.5f);
		},0.5f);
	}
	
	//向右侧移动
	public void MoveLanbetroGoNext(Vector2 targetPos, System.Action callback){
		if(direction == 1){
			lanbetroRocket.animation.Play("6",0);
		}else{
			lanbetroRocket.animation.Play("6",0);
		}
		iTween.MoveTo(gameObject, targetPos, 1.5f);
		// The 1.52 s delay is slightly longer than the 1.5 s tween, so the callback runs after the
		// move has finished.
		AsyncThread.AsyncEvent._instance.Create(callback,1.52f);
	}
    private float lastPosX;
    private float stillTime;
    private Vector3 objPos;

	/// <summary>
	/// 坐标变化影响当前动画
	/// </summary>
	/// <param name="pos"></param>
	public void UpdateDirection(Vector2 pos){
        if (!isFirstFly)
        {
            // pos.x is treated as 0..1. For example, 0.5 gives (466.5-570)/100 = -1.035.
            lanbetroRocket.transform.position = new Vector3((9330f * pos.x / 10f-570f)/100f, lanbetroRocket.transform.position.y,0);
            isFlying = true;
            //到左侧边界
            if (pos.x <= 0.00001f)
            {
                // Both edge branches return before lastPosX is updated, so the next in-range call
                // compares against the last interior position.
                direction = 1;
                isFlying = false;
                lanbetroRocket.animation.Play("1", 0);
                return;
            }
            if (pos.x >= 0.99999f)
            {
                //到右侧边界
                direction = 2;
                isFlying = false;
                lanbetroRocket.animation.Play("12", 0);
                return;
            }
            // lastPosX starts at 0, and an unchanged position falls into the else branch, so it
            // sets direction 2.
            if (lastPosX < pos.x)
            {
                direction = 1;
                ChangeDirectionStatus();
            }
            else
            {
                direction = 2;
                ChangeDirectionStatus();
            }
            lastPosX = pos.x;
        }
	}

    /// <summary>
    /// 改变火箭方向状态;
    /// </summary>
    void ChangeDirectionStatus()
    {
        var lastAnimation = lanbetroRocket.animation.lastAnimationName;
        if (direction == 1)
        {
            // Skipping when the turn clip or its loop is already playing keeps repeated calls in
            // the same direction from restarting the transition.
            if (lastAnimation != "5" && lastAnimation != "6")
            {
                lanbetroRocket.animation.Play("5", 1);
                AsyncThread.AsyncEvent._instance.Create(() =>
                {
                    // Checking again after the delay keeps the loop from overriding a clip that
                    // another call started in the meantime.
                    if (lanbetroRocket.animation.lastAnimationName == "5")
                    {
                        lanbetroRocket.animation.Play("6", 0);
                    }
                }, lanbetroRocket.animation.GetState("5")._duration);
            }
        }
        else
        {
            if (lastAnimation != "16" && lastAnimation != "17")
            {
                lanbetroRocket.animation.Play("16", 1);
                AsyncThread.AsyncEvent._instance.Create(() =>
                {
                    if (lanbetroRocket.animation.lastAnimationName == "16")
                    {
                        lanbetroRocket.animation.Play("17", 0);
                    }
                }, lanbetroRocket.animation.GetState("16")._duration);
            }
        }
    }

    private void Update()
    {
        curientTime += Time.deltaTime;

        if (curientTime > 3 && !isFlying)
        {
            isBlinking = true;
            curientTime = 0;
            if (direction == 1)
            {
                lanbetroRocket.animation.Play("11",1);
            }
            else
            {
                lanbetroRocket.animation.Play("19", 1);
            }
            AsyncThread.AsyncEvent._instance.Create(() =>
            {
                if (direction == 1)
                {
                    lanbetroRocket.animation.Play("1", 0);
                }
                else
                {
                    lanbetroRocket.animation.Play("12", 0);
                }
                isBlinking = false;
            }, 0.5f);
        }
        if (!isBlinking)
        {
            rsetStatus();
        }
    }

    void rsetStatus()
    {
        if (!isFirstFly)
        {
            // objPos is compared before it is refreshed below, so stillTime measures how long the
            // object has stayed at one position.
            if (stillTime >= 0.5 && objPos == gameObject.transform.position)
            {
                var lastAnimation = lanbetroRocket.animation.lastAnimationName;
                if (lastAnimation != "1" && lastAnimation != "12")
                {
                    Debug.Log("原地~~~");
                    stillTime = 0;
                    if (direction == 1)
                    {
                        lanbetroRocket.animation.Play("1", 0);
                    }
                    else
                    {
                        lanbetroRocket.animation.Play("12", 0);
                    }
                    isFlying = false;
                }
            }
        }
        // Any movement restarts the stillness timer from this frame's position.
        if (objPos != gameObject.transform.position)
        {
            stillTime = 0;
            objPos = gameObject.transform.position;
        }

        stillTime += Time.deltaTime;
    }

}
