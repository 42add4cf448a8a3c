/*
 * Shakes an object around the local position it had at Start. While isEnable is set, timeCount
 * grows with frame time, capped at addDegreeTime. Each frame the object is placed at a random
 * offset of up to timeCount times shakedegree per axis, so the shake widens over time. Once
 * timeCount passes duration, the shake turns itself off and the object returns to its start
 * position.
 */
using UnityEngine;


/// <summary>
/// 物体抖动
/// </summary>
public class ObjectShake : MonoBehaviour {

    /// <summary>
    /// 抖动程度(如果为0，则会越抖越剧烈)
    /// </summary>
    public Vector3 shakedegree = Vector3.one * 0.1f;

    /// <summary>
    /// 是否开启抖动
    /// </summary>
    public bool isEnable = false;

    /// <summary>
    /// 抖动程度随时间增加的等级[从0增加至1]
    /// </summary>
    public float addDegreeTime = 2.0f;

    /// <summary>
    /// 单次抖动持续的时间
    /// </summary>
    public float duration = 0.2f;

    private Vector3 originPosition;
    private float timeCount = 0;

    Vector3 originPos;

    void Start () {
        originPosition = transform.localPosition;	
	}
	
	// Update is called once per frame
	void Update () {
	    if(isEnable)
        {
            if(timeCount < addDegreeTime)
            {
                timeCount += Time.deltaTime;
            }
            else
            {
                timeCount = addDegreeTime;
            }

            transform.localPosition = new Vector3(GetX(),GetY(),GetZ());

            // With the defaults, duration 0.2 is reached long before the 2-second cap, so the
            // largest offset is about 0.2 × 0.1 = 0.02 per axis.
            if(timeCount > duration)
            {
                isEnable = false;
                timeCount = 0;
            }
        }
        else
        {
            // timeCount is only above zero here when isEnable was cleared from outside mid-shake;
            // the object holds its last offset until the count runs out.
            if (timeCount > 0)
            {
                timeCount -= Time.deltaTime;
            }
            else
            {
                transform.localPosition = originPosition;
            }
        }
	}

    private float GetX()
    {
        return this.originPosition.x + Random.Range(-1 * timeCount * shakedegree.x, timeCount * shakedegree.x);
    }

    private float GetY()
    {
        return this.originPosition.y + Random.Range(-1 * timeCount * shakedegree.y, timeCount * shakedegree.y);
    }
    private float GetZ()
    {
        return this.originPosition.z + Random.Range(-1 * timeCount * shakedegree.z, timeCount * shakedegree.z);
    }



}
