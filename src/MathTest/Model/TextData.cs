/*
 * Plain data holders for the math test: tip and label text, lists of text entries for questions
 * and textures, and per-question sprite sets. Each sprite entry carries a right flag, a type
 * number and a sprite, which the answer buttons read by index.
 */
using System;
using UnityEngine;

namespace MathTest.Model {
	[Serializable]
	public class TextData {
		public string tips;
		public string label;
	}

	public class QuestionData {
		public System.Collections.Generic.List<DataInfo> questions;
	}

	[Serializable]
	public class TextureData {
		public System.Collections.Generic.List<TextureInfo> textures;
	}

	[Serializable]
	public class DataInfo {
		public string text;
	}

	[Serializable]
	public class TextureInfo {
		public System.Collections.Generic.List<DataInfo> name;
	}

	[Serializable]
	public class QuestionField {
		/// <summary>
		/// Starts with one empty slot, so Length is 1 until the array is filled or replaced.
		/// </summary>
		public SpriteField[] sprites = new SpriteField[1];

		/// <summary>
		/// Returns the entry at index; an index outside 0 to Length-1 throws.
		/// </summary>
		public SpriteField getSprite(int index) {
			return sprites[index];
		}

		public int Length {
			get { return sprites.Length; }
		}
	}

	[Serializable]
	public class SpriteField {
		public bool    right;
		public int     type;
		public Sprite sprite;
	}
}
