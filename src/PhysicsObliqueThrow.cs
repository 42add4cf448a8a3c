/*
 * Moves one spawned coin along the iTween path named by the collector's describe value over 1 s
 * while spinning it 5 degrees per frame. After that second, the coin named coin_0 plays the
 * prepared landing sound; then every coin reports to the pool and destroys itself.
 */
using UnityEngine;
using AsyncThread;
using System;

//斜抛轨迹
public class PhysicsObliqueThrow : MonoBehaviour
{
    //速度
    readonly float          gravity = -9.8f;
    float                   velocity = 6;
    readonly float          angle = 45;

    public UnityEngine.GameObject Target_Object;
    Vector2                 target_point;
    float                   timer;
    float                   cos;
    float                   sin;
    float height
    {
        get
        {
            return this.transform.position.y;
        }
    }
    Vector2 start_point;

    Action<GameObject> collect;

    private void Start()
    {
        collect = ObliqueThrowPool.ProxyFace.CollectItem;
        iTween.MoveTo(this.gameObject, iTween.Hash("path", iTweenPath.GetPath(FindObjectOfType<GoldCollectAnimation>().describe), "time", 1, "loopType", "none", "easeType", "linear")); 
        AsyncEvent._instance.Create(() => {
            GoldCollectAnimation _parent = ObliqueThrowPool.ProxyFace.transform.parent.GetComponent<GoldCollectAnimation>();

            //做播放
            if (int.Parse(this.gameObject.name.Replace("coin_", "")) == 0)
            {
                // The name, set by ObliqueThrowPool just after instantiation and before Start,
                // ends in the spawn index, so only the first coin of a throw plays the sound.
                _parent.play_clip();
            }
            collect(this.gameObject);
            Destroy(this.gameObject);
        }, 1);
    }

    private void Update()
    {
        transform.Rotate(Vector3.forward * 5);
    }
}
