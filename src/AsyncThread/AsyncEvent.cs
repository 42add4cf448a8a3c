/*
 * Runs an action after a delay through coroutines on a single component that is added to the main
 * camera's object the first time it is needed. Each Create or Creates call starts its own delayed
 * coroutine. When auto_dispose is set, the call also replaces one shared disposal timer, which
 * destroys the component about 20 seconds after the latest pending action. The shared state is the
 * static self plus the time and current fields. OnDestroy clears self, so the next access adds a
 * fresh component.
 */
using System;
using System.Collections;
using UnityEngine;

namespace AsyncThread {
	public class AsyncEvent : MonoBehaviour {
		/// <summary>
		/// Static handle to the live component. Awake sets it and OnDestroy clears it, so the
		/// getters rebuild the component after each disposal.
		/// </summary>
		static AsyncEvent self;

		public static AsyncEvent _instance {
			get {
				// When no component exists, one is added to the main camera's object, so
				// Camera.main must exist. On an active object, Awake runs during AddComponent and
				// fills self, so the return below sees the new instance.
				if (self == null) {
					Camera.main.gameObject.AddComponent<AsyncEvent>();
				}

				return self;
			}
		}

		public static AsyncEvent reference {
			get { return _instance; }
		}

		/// <summary>
		/// Latest Time.time at which a pending action is due. It only grows, and a new component
		/// created after disposal starts again from zero.
		/// </summary>
		float time;

		/// <summary>
		/// The disposal timer that is running now; each auto-disposing call stops it and replaces
		/// it.
		/// </summary>
		Coroutine current;

		IEnumerator IAsync(Action customer, float delay, string feedback = "") {
			yield return new WaitForSeconds(delay);
			customer.Invoke();
		}

		/// <summary>
		/// Waits delay seconds and runs the action, then logs feedback when it is not empty, then
		/// always reports true to result.
		/// </summary>
		IEnumerator IAsync(Action customer, float delay, Action<bool> result, string feedback = "") {
			yield return new WaitForSeconds(delay);

			customer.Invoke();

			if (feedback != "") {
				Debug.Log(feedback);
			}

			bool  success = true;
			result.Invoke(success);
		}

		void Awake() {
			self = this;
		}

		public Coroutine Create(Action customer, float delay, bool auto_dispose = true) {
			// Each call resets one shared timer that destroys this component. The timer waits 20
			// seconds, or the time until the last pending action (held in time) plus 20 when that
			// is longer, so pending actions finish first.
			Coroutine temp_coro = StartCoroutine(IAsync(customer, delay, "Invoke customer method over thank you to use"));
			if (auto_dispose) {
				// Example: at Time.time 100, a delay of 30 sets time to 130, and with no timer
				// running, disposal waits 50 seconds. A later call at 105 with delay 5 keeps time
				// at 130; 25 seconds remain, so the new timer waits 45 and disposal lands at 150.
				time = Mathf.Max(time, Time.time + delay);
				if (current != null) {
					// The previous disposal timer is stopped and a new one waits for the last
					// pending action, not only for this one.
					StopCoroutine(current);
					current = StartCoroutine(IAsync(Dispose, 20f < time - Time.time ? time - Time.time + 20f : 20f));
					return temp_coro;
				}
				else {
					current = StartCoroutine(IAsync(Dispose, 20f < delay ? delay + 20f : 20f));
				}
			}

			return temp_coro;
		}

		/// <summary>
		/// Same scheduling as Create, but it returns nothing and logs each request.
		/// </summary>
		public void Creates(Action customer, float delay, bool auto_dispose = true) {
			StartCoroutine(IAsync(customer, delay, "Invoke customer method over thank you to use"));
			Debug.Log("Create AsyncEvent after " + delay + " second to Invoke customer method");
			if (auto_dispose) {
				time = Mathf.Max(time, Time.time + delay);
				if (current != null) {
					StopCoroutine(current);
					current = StartCoroutine(IAsync(Dispose, 20f < time - Time.time ? time - Time.time + 20f : 20f));
				}
				else {
					current = StartCoroutine(IAsync(Dispose, 20f < delay ? delay + 20f : 20f));
				}
			}
		}

		/// <summary>
		/// Variant whose result callback receives true once the action has run; the disposal timer
		/// works as in Create.
		/// </summary>
		public void Create(Action customer, float delay, Action<bool> result, bool auto_dispose = true) {
			StartCoroutine(IAsync(customer, delay, result, "Invoke customer method over thank you to use"));
			Debug.Log("Create AsyncEvent after " + delay + " second to Invoke customer method");
			if (auto_dispose) {
				time = Mathf.Max(time, Time.time + delay);
				if (current != null) {
					StopCoroutine(current);
					current = StartCoroutine(IAsync(Dispose, 20f < time - Time.time ? time - Time.time + 20f : 20f));
				}
				else {
					current = StartCoroutine(IAsync(Dispose, 20f < delay ? delay + 20f : 20f));
				}
			}
		}

		/// <summary>
		/// Removes only this component, not the camera object; OnDestroy then clears self.
		/// </summary>
		public void Dispose() {
			Destroy(gameObject.GetComponent<AsyncEvent>());
		}

		void OnDestroy() {
			self = null;
			// Each disposal also asks Unity to unload assets that nothing references any more.
			Resources.UnloadUnusedAssets();
		}
	}
}
