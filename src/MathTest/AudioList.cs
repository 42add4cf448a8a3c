/*
 * Holds the narration (clips) and effect (effect) clip arrays and publishes the live instance
 * through the static ProxyFace. It also runs the tap-to-replay speaker animation. Touch locks the
 * layout, submit and drag inputs and plays the clip for the game manager's current step. It then
 * schedules a callback, delayed by that clip's length, that restores the idle animation and
 * unlocks those inputs.
 */
using DragonBones;
using MathTest.Model;
using UnityEngine;

namespace MathTest
{
    public class AudioList : MonoBehaviour
    {
        public AudioClip[] clips = new AudioClip[1];
        public AudioClip[] effect = new AudioClip[1];
        public AudioClip[] enter = new AudioClip[1];
        /// <summary>
        /// Assigned in Awake and cleared in OnDestroy, so it is null before any instance wakes and
        /// after it is destroyed; a later instance replaces an earlier one.
        /// </summary>
        public static AudioList ProxyFace { get; private set; }
        public GameObject audio;
        private void Awake()
        {
            ProxyFace = this;
        }
        private void OnDestroy()
        {
            ProxyFace = null;
        }
        /// <summary>
        /// 取得音频
        /// </summary>
        public UnityEngine.AudioClip GetAudio(int id)
        {
            return clips[id];
        }
        /// <summary>
        /// 取得音频物件
        /// </summary>
        public MathTest.Model.AudioInfos GetAudioInfos(int id)
        {
            // No bounds check: an out-of-range id throws IndexOutOfRangeException, and the length
            // read fails on an empty slot.
            return new AudioInfos()
            {
                clip = clips[id],
                length = clips[id].length
            };
        }
        /// <summary>
        /// 取得音频物件
        /// </summary>
        public void GetAudioInfos(int id, out AudioInfos audioInfos)
        {
            audioInfos = new AudioInfos()
            {
                clip = clips[id],
                length = clips[id].length
            };
        }

        /// <summary>
        /// 取得音频
        /// </summary>
        public UnityEngine.AudioClip GetEffectAudio(int id)
        {
            return effect[id];
        }
        /// <summary>
        /// 取得音频物件
        /// </summary>
        public MathTest.Model.AudioInfos GetEffectAudioInfos(int id)
        {
            return new AudioInfos()
            {
                clip = effect[id],
                length = effect[id].length
            };
        }
        /// <summary>
        /// 取得音频物件
        /// </summary>
        public void GetEffectAudioInfos(int id, out AudioInfos audioInfos)
        {
            audioInfos = new AudioInfos()
            {
                clip = effect[id],
                length = effect[id].length
            };
        }
        public void Touch(GameObject o)
        {
            var anim = o.GetComponent<UnityArmatureComponent>();
            FindObjectOfType<TypeLayoutSelection>().DisableButton();
            FindObjectOfType<ButtonIron>().EnableButton(false);
            if(FindObjectOfType<DragListener>())
            {
                FindObjectOfType<DragListener>().isPlayAudio = true;
            }
            anim.animation.Play("2", 0);
            // The collider stays off until the delayed callback turns it back on, so the speaker
            // cannot be tapped again mid-playback.
            anim.GetComponent<BoxCollider>().enabled = false;
            // Both the clip and the restore delay are indexed by step. For example, at step 2 with
            // a 3.5 s clip, the inputs unlock 3.5 s later. If clips is null, nothing plays and the
            // delay is 2 s.
            MathGameManager.ProxyFace.PlayPlayer2(clips != null ? clips[MathGameManager.ProxyFace.step] : null);
            AsyncThread.AsyncEvent._instance.Create(() => {
                anim.animation.Play("1", -1);
                anim.GetComponent<BoxCollider>().enabled = true;
                FindObjectOfType<TypeLayoutSelection>().EnableButton();
                FindObjectOfType<ButtonIron>().EnableButton(true);
                if (FindObjectOfType<DragListener>())
                {
                    FindObjectOfType<DragListener>().isPlayAudio = false;
                }
            }, clips != null ? clips[MathGameManager.ProxyFace.step].length : 2f, true);
        }
        /// <summary>
        /// 按鈕致能
        /// </summary>
        public void EnableAudioTouch(bool value, bool play = false)
        {
            // Only the first child's collider is toggled; with play true the tap sequence starts
            // at once, as if the child had been touched.
            audio.transform.GetChild(0).GetComponent<BoxCollider>().enabled = value;
            if (play) Touch(audio.transform.GetChild(0).gameObject);
        }
        public void DisposeAudioAnimation()
        {
            this.audio.SetActive(false);
        }

        public void FadeAudio(float value)
        {
            // iTween fades the audio object to the given alpha over 0.2 s; ButtonIron passes 0 to
            // hide the speaker while an answer is checked.
            iTween.FadeTo(this.audio, value, 0.2f);
        }
    }
}
