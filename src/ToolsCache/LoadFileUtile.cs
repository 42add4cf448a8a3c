/*
 * Fetches textures, sprites or MP3 audio clips and keeps their bytes on disk, so later requests
 * read the local copy. A caller gets the shared component from GetCache, then calls DownLoad with
 * a url, an id and a typed callback. DownLoad parks the callback in a static slot and starts Load.
 * Load looks for cachePath/<extension>/<id>.<extension>. It either fetches from the network and
 * writes the bytes there, or requests the cached file through a file URL.
 * DownLoadByUnityWebRequest performs the request, builds the asset for whichever slot was set and
 * hands it to the callback.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using System.IO;
using UnityEngine.Events;
using System;

namespace ToolsCache {
	public class LoadFileUtile : MonoBehaviour {
		private static LoadFileUtile cache;
		/// <summary>
		/// Root of the cache folders. Awake sets it, and Awake runs when GetCache adds the
		/// component.
		/// </summary>
		string cachePath = "";

		/// <summary>
		/// The callbacks are static and single-slot: a DownLoad call sets one, and its request takes
		/// it over and clears the slots when it starts, so each request answers its own caller only.
		/// </summary>
		static UnityAction<Texture2D> textureCacheEvent;
		static UnityAction<Sprite>    spriteCacheEvent;
		static UnityAction<AudioClip> clipCacheEvent;

		void Awake() {
			if (Application.platform == RuntimePlatform.WindowsEditor
			    || Application.platform == RuntimePlatform.OSXEditor) {
				// In the editor, dataPath is the project's Assets folder, so the cache goes to a
				// Temps folder beside it. Builds use the persistent data folder instead.
				cachePath = Application.dataPath + "/../Temps";
			}
			else {
				cachePath = Application.persistentDataPath;
			}
		}

		public static LoadFileUtile GetCache() {
			if (cache == null) {
				// The component is created on first use, on a new object named CacheManager. Once
				// that object is destroyed, this check makes a fresh one.
				cache = new GameObject("CacheManager").AddComponent<LoadFileUtile>();
			}

			return cache;
		}

		public void DownLoad(string url, string identifyId, UnityAction<Texture2D> callback) {
			textureCacheEvent = callback;
			StartCoroutine(Load(url, identifyId));
		}

		public void DownLoad(string url, string identifyId, UnityAction<Sprite> callback) {
			spriteCacheEvent = callback;
			StartCoroutine(Load(url, identifyId));
		}

		public void DownLoad(string url, string identifyId, UnityAction<AudioClip> callback) {
			clipCacheEvent = callback;
			StartCoroutine(Load(url, identifyId));
		}

		public bool isDownLoad(string url, string identifyId) {
			// The extension is the text after the last dot. A url ending in pic.png gives png, so
			// the check looks for png/<id>.png under cachePath.
			string _suffix = url.Split('.')[url.Split('.').Length - 1];
			string _name   = "{0}." + _suffix;

			if (!File.Exists(Path.Combine(Path.Combine(cachePath, _suffix), string.Format(_name, identifyId)))) {
				return false;
			}

			return true;
		}

		/// <summary>
		/// Same check as isDownLoad, for a caller that already knows the extension.
		/// </summary>
		public bool isDownLoadCheck(string _suffix, string identifyId) {
			string _name = "{0}." + _suffix;

			if (!File.Exists(Path.Combine(Path.Combine(cachePath, _suffix), string.Format(_name, identifyId)))) {
				return false;
			}

			return true;
		}

		IEnumerator Load(string url, string identifyId) {
			// On a null or empty url nothing is loaded and no callback runs.
			if (!string.IsNullOrEmpty(url)) {
				string _suffix = url.Split('.')[url.Split('.').Length - 1];
				string _name   = "{0}." + _suffix;

				if (!File.Exists(Path.Combine(Path.Combine(cachePath, _suffix), string.Format(_name, identifyId)))) {
					// AbsoluteUri gives the escaped form of the url. A string that is not an
					// absolute URI makes the Uri constructor throw.
					yield return DownLoadByUnityWebRequest((new Uri(url)).AbsoluteUri, (data) => {
						// The extension folder is made on first write, so each file type gets its
						// own folder.
						if (!Directory.Exists(Path.Combine(cachePath, _suffix))) {
							Directory.CreateDirectory(Path.Combine(cachePath, _suffix));
						}

						Debug.Log("Path >>>" + Path.Combine(cachePath, _suffix));

						if (data != null) {
							File.WriteAllBytes(Path.Combine(Path.Combine(cachePath, _suffix), string.Format(_name, identifyId)), data);
						}
					});
				}
				else {
					Debug.Log("Path >>>" + Path.Combine(cachePath, _suffix));
					// On a cache hit the file is read back through the same request path, so
					// callers receive the asset the same way as from the network.
					string cacheUrl = "file:///" + Path.Combine(Path.Combine(cachePath, _suffix), String.Format(_name, identifyId));
					yield return DownLoadByUnityWebRequest(cacheUrl);
				}
			}
		}

		IEnumerator DownLoadByUnityWebRequest(string url, System.Action<byte[]> callback = null) {
			Debug.Log("url >>>" + url);
			UnityWebRequest uwr = new UnityWebRequest(url);
			UnityAction<Texture2D> textureEvent = textureCacheEvent;
			UnityAction<Sprite>    spriteEvent  = spriteCacheEvent;
			UnityAction<AudioClip> clipEvent    = clipCacheEvent;
			textureCacheEvent = null;
			spriteCacheEvent  = null;
			clipCacheEvent    = null;

			if (textureEvent != null) {
				// Passing true keeps the texture readable from script.
				DownloadHandlerTexture downloadTexture = new DownloadHandlerTexture(true);
				uwr.downloadHandler = downloadTexture;
				yield return uwr.SendWebRequest();

				Texture2D _read_texture = null;
				// An HTTP error response counts as a failure too, so its body never reaches the
				// handler.
				if (!uwr.isNetworkError && !uwr.isHttpError) {
					_read_texture = downloadTexture.texture;
				}

				textureEvent(_read_texture);
			}


			if (spriteEvent != null) {
				DownloadHandlerTexture downloadTexture = new DownloadHandlerTexture(true);
				uwr.downloadHandler = downloadTexture;
				yield return uwr.SendWebRequest();

				Texture2D _read_texture = null;
				if (!uwr.isNetworkError && !uwr.isHttpError) {
					_read_texture = downloadTexture.texture;
				}

				Sprite _read_sprite = null;
				if (_read_texture != null) {
					// The sprite covers the whole texture, with its pivot in the centre.
					_read_sprite = Sprite.Create(_read_texture, new Rect(0f, 0f, _read_texture.width, _read_texture.height), Vector2.one * 0.5f);
				}

				spriteEvent(_read_sprite);
			}


			if (clipEvent != null) {
				// The clip is always decoded as MPEG, whatever the file extension is.
				DownloadHandlerAudioClip downloadAudioClip = new DownloadHandlerAudioClip(url, AudioType.MPEG);
				uwr.downloadHandler = downloadAudioClip;
				yield return uwr.SendWebRequest();
				AudioClip _read_clip = null;
				if (!uwr.isNetworkError && !uwr.isHttpError) {
					_read_clip = downloadAudioClip.audioClip;
					clipEvent(_read_clip);
				}
				else {
					clipEvent(null);
				}
			}

			if (callback != null) {
				// The raw bytes of a good answer go to the cache writer; a failed one passes null,
				// so nothing is cached.
				callback(uwr.isNetworkError || uwr.isHttpError ? null : uwr.downloadHandler.data);
			}

			// Releases the request and its handler after the callbacks have run.
			uwr.Dispose();
		}

		/// <summary>
		/// Older route using the WWW class with the same steps. Unlike the request above, it reads
		/// the static slots without clearing them.
		/// </summary>
		IEnumerator DownLoadByWWW(string url, System.Action<byte[]> callback = null) {
			WWW www = new WWW(url);

			yield return www;

			if (textureCacheEvent != null) {
				textureCacheEvent(www.texture);
			}

			if (spriteCacheEvent != null) {
				Sprite sprite = Sprite.Create(www.texture, new Rect(0f, 0f, www.texture.width, www.texture.height), Vector2.one * 0.5f);
				spriteCacheEvent(sprite);
			}

			if (clipCacheEvent != null) {
				clipCacheEvent(www.GetAudioClip(true, true, AudioType.MPEG));
			}

			if (callback != null) {
				callback(www.bytes);
			}
		}
	}
}
