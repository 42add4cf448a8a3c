/*
 * Drives a set of sprite renderers that act as answer buttons: it swaps their sprites, marks the
 * touched one, and passes the chosen answer on. Touch reads the question at MathGameManager's
 * current step and finds the chosen sprite from the number in the object's name. It then updates
 * SelectionIron and ButtonIron in that order. MultiTouch hands the selection to a MultiSelect on
 * the same object.
 */
using UnityEngine;

namespace MathTest {
	public class TextureManager : MonoBehaviour {
		public SpriteRenderer[] sprites;

		public void UpdateSprite(Sprite[] sprite) {
			// The sprite array must be at least as long as sprites, because entries are matched by
			// index.
			for (int index = 0; index < sprites.Length; index++) {
				sprites[index].sprite = sprite[index];
				// DestroyImmediate drops the old box at once. A BoxCollider added to an object
				// with a renderer sizes itself to the new sprite's bounds. Objects that have a 2D
				// collider get no box.
				DestroyImmediate(sprites[index].gameObject.GetComponent<BoxCollider>());
				if (!sprites[index].gameObject.GetComponent<Collider2D>()) {
					sprites[index].gameObject.AddComponent<BoxCollider>();
				}
			}
		}

		public void Touch(GameObject o) {
			foreach (TriggerButtonComponent button in o.transform.parent.GetComponentsInChildren<TriggerButtonComponent>()) {
				// The touched button gets full scale, and every sibling shrinks to 0.9.
				if (button.name == o.name) {
					button.transform.localScale = Vector3.one;
				}
				else {
					button.transform.localScale = new Vector3(0.9f, 0.9f, 1f);
				}
			}

			MathGameManager.ProxyFace.temp_object = o;
			// The number after object_ counts from 1, so object_3 selects sprite index 2 of the
			// current question. Any other name form makes int.Parse throw.
			int temp_type_value = StaticConfig.ProxyFace.getQuestion(MathGameManager.ProxyFace.step)
			                                    .getSprite(int.Parse(MathGameManager.ProxyFace.temp_object.name.Replace("object_", "")) - 1)
			                                    .type;
			temp_type_value = FixedType(temp_type_value);

			SelectionIron control_iron = FindObjectOfType<SelectionIron>();
			control_iron.UpdateIron(temp_type_value);
			control_iron.UpdatePosition(o);
			FindObjectOfType<ButtonIron>().OnSelect();
		}

		/// <summary>
		/// Maps type 5 to 3 before the value reaches the indicator; other values pass through
		/// unchanged.
		/// </summary>
		int FixedType(int value) {
			if (value == 5) {
				return 3;
			}

			return value;
		}

		public void MultiTouch(GameObject o) {
			GetComponent<MultiSelect>().OnSelect(o);
			FindObjectOfType<ButtonIron>().OnSelect();
		}

		public void ResetStatus() {
			// Shrinks every button under this object to 0.9, so none looks selected.
			foreach (TriggerButtonComponent button in transform.GetComponentsInChildren<TriggerButtonComponent>()) {
				button.transform.localScale = new Vector3(0.9f, 0.9f, 1f);
			}
		}
	}
}
