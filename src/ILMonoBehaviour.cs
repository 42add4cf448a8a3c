/*
 * A base component that holds two parameter dictionaries handed in by ParamsLoaded, with typed
 * getters built on them. Each getter falls back to a default and logs a warning when the key is
 * empty or missing, or when the value is null or cannot be read. Until ParamsLoaded runs, every
 * getter returns its default. The remaining public methods pass tip display and tip audio through
 * to LevelSceneHelper.
 */
using System.Collections.Generic;
using UnityEngine;

public class ILMonoBehaviour : MonoBehaviour
{
	private Dictionary<string, string> dicValueParam;

	private Dictionary<string, Object> dicObjectParam;

	public void ParamsLoaded(Dictionary<string, string> dicValueParam, Dictionary<string, Object> dicObjectParam)
	{
		this.dicValueParam = dicValueParam;
		this.dicObjectParam = dicObjectParam;
	}

	protected string GetStringParam(string key)
	{
		return GetStringParam(key, "");
	}

	protected string GetStringParam(string key, string defaultValue)
	{
		// An empty key always misses, even if the dictionary holds an entry under "".
		if (dicValueParam != null && key != "" && dicValueParam.ContainsKey(key))
		{
			return dicValueParam[key];
		}
		LogParamErr(key, "string");
		return defaultValue;
	}

	protected Object GetObjectParam(string key)
	{
		if (dicObjectParam != null && key != "" && dicObjectParam.ContainsKey(key))
		{
			return dicObjectParam[key];
		}
		LogParamErr(key, "Object");
		return null;
	}

	/// <summary>
	/// A stored null logs and returns null. A value of another type makes the (T) cast throw.
	/// </summary>
	protected T GetObjectParam<T>(string key) where T : Object
	{
		if (dicObjectParam != null && key != "" && dicObjectParam.ContainsKey(key))
		{
			Object value = dicObjectParam[key];
			if (value != null)
			{
				return (T)value;
			}
		}
		LogParamErr(key, "object");
		return null;
	}

	protected int GetIntParam(string key)
	{
		return GetIntParam(key, 0);
	}

	protected int GetIntParam(string key, int defaultValue)
	{
		if (dicValueParam != null && key != "" && dicValueParam.ContainsKey(key))
		{
			// TryParse uses the current culture: "12" gives 12, while "1.5" or "" fall back to
			// defaultValue.
			if (int.TryParse(dicValueParam[key], out var result))
			{
				return result;
			}
		}
		LogParamErr(key, "int");
		return defaultValue;
	}

	protected float GetFloatParam(string key)
	{
		return GetFloatParam(key, 0f);
	}

	protected float GetFloatParam(string key, float defaultValue)
	{
		if (dicValueParam != null && key != "" && dicValueParam.ContainsKey(key))
		{
			// The decimal separator depends on the current culture, so "1.5" may fail to parse on
			// some systems.
			if (float.TryParse(dicValueParam[key], out var result))
			{
				return result;
			}
		}
		LogParamErr(key, "float");
		return defaultValue;
	}

	protected bool GetBoolParam(string key)
	{
		return GetBoolParam(key, defaultValue: false);
	}

	protected bool GetBoolParam(string key, bool defaultValue)
	{
		// The match is case-sensitive: "true" and "false" exactly, then integers, where 1 is true
		// and any other integer, such as 0 or 2, is false. "True" or "yes" fall back to the
		// default.
		if (dicValueParam != null && key != "" && dicValueParam.ContainsKey(key))
		{
			string value = dicValueParam[key];
			if (value == "true")
			{
				return true;
			}
			if (value == "false")
			{
				return false;
			}
			if (int.TryParse(value, out var result))
			{
				if (result == 1)
				{
					return true;
				}
				return false;
			}
		}
		LogParamErr(key, "bool");
		return defaultValue;
	}

	/// <summary>
	/// The warning names both the requested type and the key.
	/// </summary>
	private void LogParamErr(string key, string type)
	{
		Debug.LogWarning("类型为" + type + "的参数" + key + "未获取到对应值");
	}

	public void AnimationEvent1()
	{
	}

	public void AnimationEvent2()
	{
	}

	public void AnimationEvent3()
	{
	}

	public void AnimationEvent4(string param)
	{
	}

	public void AnimationEvent5(string param)
	{
	}

	public void AnimationEvent6(string param)
	{
	}

	public void ShowBottomTips(float x)
	{
		LevelSceneHelper.ShowBottomTips(x);
	}

	public void ShowLeftTips(float y)
	{
		LevelSceneHelper.ShowLeftTips(y);
	}

	public void ShowRightTips(float y)
	{
		LevelSceneHelper.ShowRightTips(y);
	}

	public void HidenTips()
	{
		LevelSceneHelper.HideTips();
	}

	public void PlayTipsAudio(AudioSource audioSource, string audioPath, System.Action actionPlayEnd = null)
	{
		LevelSceneHelper.PlayTipsAudio(audioSource, audioPath, actionPlayEnd);
	}

	public void PlayTipsAudioClip(AudioSource audioSource, AudioClip audioClip, System.Action actionPlayEnd = null)
	{
		LevelSceneHelper.PlayTipsAudioClip(audioSource, audioClip, actionPlayEnd);
	}
}
