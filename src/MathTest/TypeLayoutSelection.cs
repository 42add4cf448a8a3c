/*
 * Switches between alternative button layouts by activating one object from types or special_types
 * and remembering it as current. Every other method acts on current, so one of the three Selection
 * methods must run first; before that, current is null. SelectionLayout also shuffles the buttons
 * of the chosen layout. DisableButton and EnableButton switch its box colliders off and on to
 * block or allow touches.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MathTest {
	public class TypeLayoutSelection : MonoBehaviour {
		public GameObject[]    types = new GameObject[2];
		public GameObject[] special_types = new GameObject[2];

		GameObject          current { set; get; }
		/// <summary>
		/// Index of the next special layout to show. It grows on each SelectionOtherLayout call and
		/// is never reset here.
		/// </summary>
		int awake_special_count { set; get; }

		public void SelectionLayout(int count) {
			for (var f = 0; f < special_types.Length; f++) {
				if (special_types[f] != null) {
					special_types[f].SetActive(false);
				}
			}

			// A count of 2 picks types[0], and any other count picks types[1]. The third layout is
			// hidden only when the array has exactly three entries.
			if (count == 2) {
				types[0].SetActive(true);
				current = types[0];
				types[1].SetActive(false);
				if (types.Length == 3) {
					types[2].SetActive(false);
				}
			}
			else {
				types[0].SetActive(false);
				types[1].SetActive(true);
				current = types[1];
				if (types.Length == 3) {
					types[2].SetActive(false);
				}
			}

			RandomPosition();
		}

		public void SelectionOtherLayout() {
			for (int i = 0; i < types.Length; i++) {
				types[i].SetActive(false);
			}

			for (var j = 0; j < special_types.Length; j++) {
				// The first call shows special_types[0], the second special_types[1], and so on.
				// Once the count passes the array's end, no index matches, so all are hidden and
				// current keeps its previous value.
				if (j == awake_special_count) {
					special_types[j].SetActive(true);
					current = special_types[j];
				}
				else {
					special_types[j]?.SetActive(false);
				}
			}

			awake_special_count++;
		}

		public void SelectionUpAndDownLayout() {
			for (int u = 0; u < special_types.Length; u++) {
				if (special_types[u] != null) {
					special_types[u].SetActive(false);
				}
			}

			for (int i = 0; i < types.Length; i++) {
				types[i].SetActive(false);
			}

			// Needs at least three entries in types; otherwise the indexing throws.
			types[2].SetActive(true);
			current = types[2];
		}

		public void SetPosition(Vector3 pos) {
			current.transform.position = pos;
		}

		public void RandomPosition() {
			TriggerButtonComponent[] components = current.GetComponentsInChildren<TriggerButtonComponent>();
			List<Vector3>    temp_positions = new List<Vector3>();
			List<Vector3>    random_position = new List<Vector3>();

			foreach (TriggerButtonComponent f in components) {
				temp_positions.Add(f.transform.position);
			}

			var temp_length = temp_positions.Count;
			// Draws positions without replacement, which shuffles them. Each pass picks a random
			// remaining index (Range's upper bound is exclusive) and removes it. With buttons at
			// A, B and C, draws of 1, 0 and 0 give B, A and C.
			for (int i = 0; i < temp_length; i++) {
				int random_value = UnityEngine.Random.Range(0, temp_positions.Count);
				random_position.Add(temp_positions[random_value]);
				temp_positions.RemoveAt(random_value);
			}

			int j = 0;
			// The loop walks the same components array, so the j-th button takes the j-th drawn
			// position.
			foreach (var f in components) {
				f.transform.position = random_position[j];
				j++;
			}
		}

		public void Dispose() {
			current.SetActive(false);
		}

		public void DisableButton() {
			// GetComponentsInChildren skips inactive children by default, so colliders under
			// hidden objects are left as they are.
			BoxCollider[] cache = current.GetComponentsInChildren<BoxCollider>();
			foreach (BoxCollider collider in cache) {
				collider.enabled = false;
			}
		}

		public void EnableButton() {
			BoxCollider[] cache = current.GetComponentsInChildren<BoxCollider>();
			foreach (BoxCollider collider in cache) {
				collider.enabled = true;
			}
		}
	}
}
