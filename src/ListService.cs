/*
 * Keeps an in-memory list of one entry type and loads it lazily from a per-type text file. It
 * writes the list back as a JSON array whenever the list is replaced.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class ListService<T> where T : ListItemInfo
{
	public string ConfigName;

	private IList<T> list;

	private string configPath;

	protected virtual string GetConfigPath()
	{
		if (string.IsNullOrEmpty(configPath))
		{
			// The path is built once: for example, ConfigName "Level" gives the config path plus
			// "LevelList.txt", and changing ConfigName afterwards has no effect.
			configPath = PathHelper.GetConfigPath() + ConfigName + "List.txt";
		}
		return configPath;
	}

	public IList<T> GetList()
	{
		// An empty cached list counts as unloaded and is reread; a missing or empty file leaves
		// the result null.
		if (list == null || list.Count == 0)
		{
			if (File.Exists(GetConfigPath()))
			{
				string text = FileUtil.LoadFile(GetConfigPath());
				if (!string.IsNullOrEmpty(text))
				{
					list = new List<T>(JsonHelper.getArrayForWrapper<T>(text));
				}
			}
		}
		return list;
	}

	public void SetList(IList<T> list)
	{
		this.list = list;
		SaveConfig();
	}

	public T GetInfo(int itemId)
	{
		IList<T> list = GetList();
		if (list != null)
		{
			foreach (T item in list)
			{
				// When ids repeat, the first match wins.
				if (item.LevelId == itemId)
				{
					return item;
				}
			}
		}
		return null;
	}

	public void SaveConfig()
	{
		if (list == null)
		{
			return;
		}
		StringBuilder stringBuilder = new StringBuilder();
		foreach (T item in list)
		{
			string text = JsonUtility.ToJson(item);
			if (!(text == string.Empty))
			{
				if (stringBuilder.Length > 0)
				{
					stringBuilder.Append(",");
				}
				stringBuilder.Append(text);
			}
		}
		// Items are joined with commas before being wrapped, so an empty list is written as "[]".
		stringBuilder.Insert(0, "[");
		stringBuilder.Append("]");
		FileUtil.WriteToFile(stringBuilder.ToString(), GetConfigPath(), true);
	}
}
