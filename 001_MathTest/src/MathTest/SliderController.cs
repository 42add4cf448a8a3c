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
        /// sender1被调用，sender2开始
        /// </summary>
        /// <param name="sender1"></param>
        /// <param name="sender2"></param>
        public void MoveLeft(System.Action sender1, System.Action sender2)
        {
            iTween.MoveTo(this.gameObject, new Vector3(-12.64f, 0, 1), 0.5f);
            DisableAllButton();
            AsyncThread.AsyncEvent._instance.Create(delegate
            {
                SetRight(sender1, sender2);
            }, 0.62f, true);
        }

        void MoveCenter(System.Action sender)
        {
            iTween.MoveTo(this.gameObject, new Vector3(0, 0, 1), 0.5f);
            AsyncThread.AsyncEvent._instance.Create(delegate
            {
                EnableAllButton();
                AudioList.ProxyFace.FadeAudio(1f);
                sender.Invoke();
            }, 0.62f, true);
        }

        void SetRight(System.Action sender1, System.Action sender2)
        {
            sender1.Invoke();
            DisableAllButton();
            // Jumps off-screen right while keeping z, so the next move enters from the right.
            this.gameObject.transform.position = new Vector3(12.64f, 0, this.gameObject.transform.position.z);
            MoveCenter(sender2);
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
