/*
 * Slides the question panel out to the left and back in from the right. MoveLeft starts the exit
 * tween and then calls SetRight, which runs onMovedOut, jumps the panel to the right edge and
 * calls MoveCenter. MoveCenter slides the panel back to x 0, then re-enables the colliders, fades
 * the audio and runs onMovedIn. Every BoxCollider under the panel stays disabled for the whole
 * move, so taps are ignored mid-slide.
 */
using UnityEngine;
using System;

namespace MathTest
{
    public class SliderController : MonoBehaviour
    {

        public static SliderController ProxyFace { get; private set; }

        void Awake()
        {
            ProxyFace = this;
        }
        void OnDestroy()
        {
            ProxyFace = null;
        }
        /// <summary>
        /// onMovedOut被调用，onMovedIn开始
        /// </summary>
        /// <param name="onMovedOut"></param>
        /// <param name="onMovedIn"></param>
        public void MoveLeft(System.Action onMovedOut, System.Action onMovedIn)
        {
            iTween.MoveTo(this.gameObject, new Vector3(-12.64f, 0, 1), 0.5f);
            DisableAllButton();
            // The 0.62 handed to AsyncEvent is slightly longer than the 0.5-second tween.
            AsyncThread.AsyncEvent._instance.Create(delegate
            {
                SetRight(onMovedOut, onMovedIn);
            }, 0.62f, true);
        }

        void MoveCenter(System.Action onMovedIn)
        {
            iTween.MoveTo(this.gameObject, new Vector3(0, 0, 1), 0.5f);
            AsyncThread.AsyncEvent._instance.Create(delegate
            {
                EnableAllButton();
                AudioList.ProxyFace.FadeAudio(1f);
                onMovedIn.Invoke();
            }, 0.62f, true);
        }

        void SetRight(System.Action onMovedOut, System.Action onMovedIn)
        {
            onMovedOut.Invoke();
            DisableAllButton();
            // Keeps the current z, while MoveCenter moves the panel to z 1.
            this.gameObject.transform.position = new Vector3(12.64f, 0, this.gameObject.transform.position.z);
            MoveCenter(onMovedIn);
        }

        void DisableAllButton()
        {
            foreach (var item in this.gameObject.GetComponentsInChildren<BoxCollider>())
            {
                item.enabled = false;
            }
        }

        void EnableAllButton()
        {
            foreach (var item in this.gameObject.GetComponentsInChildren<BoxCollider>())
            {
                item.enabled = true;
            }
        }
    }
}
