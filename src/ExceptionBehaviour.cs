/*
 * Catches errors, exceptions and asserts through a log callback registered in Awake and removed in
 * OnDestroy. Each distinct message is reported once through AssistService, tagged with the level
 * module and id while LevelSceneHelper.LevelId is positive, and otherwise as "Common" with id 0.
 * When IsQuitWhenException is set, the app quits after any such log, repeats included.
 */
using System.Collections.Generic;
using UnityEngine;
public class ExceptionBehaviour : MonoBehaviour
{
	public bool IsQuitWhenException;

	private string LogPath;

	private IList<string> exceptionList;

	private void Awake()
	{
		exceptionList = new List<string>();
		Application.RegisterLogCallback(Handler);
	}

	private void OnDestroy()
	{
		Application.RegisterLogCallback(null);
	}

	private void Handler(string logString, string stackTrace, LogType type)
	{
		switch (type)
		{
			case LogType.Error:
			case LogType.Exception:
			case LogType.Assert:
				{
					bool exist = false;
					// The message alone is compared, so the same text from different stack traces
					// is reported once.
					foreach (string item in exceptionList)
					{
						if (item == logString)
						{
							exist = true;
							break;
						}
					}
					Debug.Log("exist=" + exist);
					if (!exist)
					{
						exceptionList.Add(logString);
						string gameName = "Common";
						int itemId = 0;
						if (LevelSceneHelper.LevelId > 0)
						{
							gameName = AppConst.LevelModuleName;
							itemId = LevelSceneHelper.LevelId;
						}
						StartCoroutine(AssistService.getInstance().AddException(gameName, itemId, logString, stackTrace, delegate
						{
						}));
					}
					if (IsQuitWhenException)
					{
						Application.Quit();
					}
					break;
				}
		}
	}
}
