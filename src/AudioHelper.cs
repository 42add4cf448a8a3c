/*
 * Plays clips on a given AudioSource, taken from Resources, from a ready clip, or from a URL
 * cached as an .mp3 file in a save folder, and can call back once the clip's length has passed.
 * Coroutines run on GameManager.Instance because this class is not a MonoBehaviour.
 * PlayNetworkAudio picks a path by whether the cache file exists. DownloadAudio fetches the URL
 * and writes the raw bytes to the cache, while LoadLocalAudio reads the cached file through a file
 * URL. Both decode the audio as MPEG.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public class AudioHelper
{
    public static void PlayAudio(AudioSource audioSource, string audioPath, Action callback = null)
    {
        // Stopping first makes a new request cut off whatever the source was already playing.
        audioSource.Stop();
        audioSource.clip = Resources.Load<AudioClip>("Audios/" + audioPath);
        audioSource.Play();
        if (callback != null)
        {
            // The timer starts at playback and counts the clip's length, not the source's real
            // progress, so stopping or pausing the source neither delays nor cancels the callback.
            GameManager.Instance.StartCoroutine(AudioEffectCallback(audioSource.clip.length, callback));
        }
    }

    public static void PlayAudioClip(AudioSource audioSource, AudioClip audioClip, Action callback = null)
    {
        audioSource.Stop();
        audioSource.clip = audioClip;
        audioSource.Play();
        if (callback != null)
        {
            GameManager.Instance.StartCoroutine(AudioEffectCallback(audioSource.clip.length, callback));
        }
    }

    /// <summary>
    /// Waits in scaled time, so with Time.timeScale at 0.5 a 3-second clip calls back after 6 real
    /// seconds.
    /// </summary>
    static IEnumerator AudioEffectCallback(float time, Action callback)
    {
        yield return new WaitForSeconds(time);
        callback();
    }

    /// <summary>
    /// 播放网络的音频文件
    /// </summary>
    /// <param name="audioSource">播放器</param>
    /// <param name="audioUrl">地址</param>
    /// <param name="savePath">本地存储路径</param>
    /// <param name="callback">回调</param>
    public static void PlayNetworkAudio(AudioSource audioSource, string audioUrl, string savePath = null,
        Action callback = null)
    {
        string path = string.Empty;
        if (!string.IsNullOrEmpty(savePath))
        {
            path = savePath;
        }
        else
        {
            // Without savePath the cache goes to AudioCache under PathHelper's save directory; a
            // given savePath is used as is and needs its own trailing separator, since file names
            // are appended directly.
            path = PathHelper.GetSaveDirectory() + "AudioCache/";
        }

        if (!System.IO.Directory.Exists(path))
        {
            System.IO.Directory.CreateDirectory(path);
        }

        // Only the cached file's existence picks the path; its contents are not checked.
        if (!System.IO.File.Exists(path + GetFileName(audioUrl)))
        {
            GameManager.Instance.StartCoroutine(DownloadAudio(audioSource, audioUrl, path,callback));
        }
        else
        {
            GameManager.Instance.StartCoroutine(LoadLocalAudio(audioSource, audioUrl, path,callback));
        }
    }

    /// <summary>
    /// 下载音频
    /// </summary>
    /// <param name="audioSource">播放器</param>
    /// <param name="audioUrl">地址</param>
    /// <param name="path">本地存储路径</param>
    /// <param name="callback">回调</param>
    /// <returns></returns>
    static IEnumerator DownloadAudio(AudioSource audioSource, string audioUrl, string path, Action callback = null)
    {
        var filePath = path + GetFileName(audioUrl);
        using (var request = UnityWebRequestMultimedia.GetAudioClip(audioUrl, AudioType.MPEG))
        {
            yield return request.SendWebRequest();
            {
                if (!request.isNetworkError && !request.isHttpError)
                {
                    AudioClip clip = DownloadHandlerAudioClip.GetContent(request);

                    if (clip != null)
                    {
                        // The downloaded response body is written unchanged, and only after it
                        // decoded to a non-null clip.
                        System.IO.File.WriteAllBytes(filePath, request.downloadHandler.data);
                        if (audioSource != null)
                        {
                            audioSource.clip = clip;
                            audioSource.Play();
                            if (callback != null)
                            {
                                // Yielding the nested enumerator makes this coroutine also wait
                                // for the callback; a failed request, a null clip or a null source
                                // ends without any callback.
                                yield return AudioEffectCallback(audioSource.clip.length, callback);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 加载本地音频
    /// </summary>
    /// <param name="audioSource">播放器</param>
    /// <param name="audioUrl">地址</param>
    /// <param name="path">本地存储路径</param>
    /// <param name="callback">回调</param>
    /// <returns></returns>
    static IEnumerator LoadLocalAudio(AudioSource audioSource, string audioUrl, string path, Action callback = null)
    {
        string localPath = PathHelper.AddFileProtocol(path + GetFileName(audioUrl));
        using (var request = UnityWebRequestMultimedia.GetAudioClip(localPath, AudioType.MPEG))
        {
            yield return request.SendWebRequest();
            {
                if (!request.isNetworkError && !request.isHttpError)
                {
                    AudioClip clip = DownloadHandlerAudioClip.GetContent(request);
                    if (clip != null && audioSource != null)
                    {
                        audioSource.clip = clip;
                        audioSource.Play();
                        if (callback != null)
                        {
                            yield return AudioEffectCallback(audioSource.clip.length, callback);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 以url获取音频的文件名
    /// </summary>
    /// <param name="url"></param>
    /// <returns></returns>
    public static string GetFileName(string url)
    {
        // The name is the URL string's hash code in decimal, which may carry a minus sign,
        // followed by ".mp3".
        return url.GetHashCode() + ".mp3";
    }
}
