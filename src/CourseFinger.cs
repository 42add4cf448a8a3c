/*
 * Shows a looping finger hint from one scene-wide instance exposed through ProxyFace. The hint
 * stays hidden until ShowFinger places it 0.2 units left of the given point and starts an intro
 * clip, which then hands over to a looping clip.
 */
using UnityEngine;
using DragonBones;
using AsyncThread;

//手指动画主要是 课程进入 先让动画进入车内 后播放循环动画
public class CourseFinger : MonoBehaviour
{
    public static CourseFinger ProxyFace { get; private set; }

    public UnityArmatureComponent anim;
    private void Awake()
    {
        ProxyFace = this;
    }

    private void OnDestroy()
    {
        ProxyFace = null;
    }

    private void Start()
    {
        anim.gameObject.SetActive(false);
    }

    public void ShowFinger(Vector3 pos) {
        anim.gameObject.SetActive(true);
        transform.position = new Vector3(pos.x-0.2f,pos.y, pos.z);
        AsyncEvent._instance.Create(() =>
        {
            LoopPlay();
        }, 0.02f);
    }
    public void Dispose() {
        Destroy(this.gameObject);
    }

    void LoopPlay() {

        if (anim == null)
        {
            return;
        }

        // Clip 1 plays once. The follow-up waits exactly its duration, then plays clip 2 with a
        // play count of 0, which DragonBones treats as endless looping.
        anim.animation.Play("1", 1);

        AsyncEvent._instance.Create(() =>
        {
            if (anim == null)
                return;
            anim.animation.Play("2", 0);
        }, anim.animation.GetState("1")._duration);
    }

}
