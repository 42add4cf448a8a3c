using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The cache window: one UICacheItem row per level, one CacheItemMath row per exam and the fish
/// module's UiCacheItemFish button, each showing whether its package can be deleted.
/// </summary>
public class UICacheManager : MonoBehaviour
{
    public Action OnClose;

    public Transform content;

    public UiCacheItemFish fishItem;

    void Start()
    {
        IList<LevelListInfo> levels = LevelListInfoService.getInstance().GetList();
        if (levels != null)
        {
            GameObject prefab = Resources.Load<GameObject>("Prefabs/Setting/cacheItem");
            foreach (LevelListInfo info in levels)
            {
                UICacheItem item = AddRow(prefab, "level" + info.LevelId).GetComponent<UICacheItem>();
                item.levelId = info.LevelId;
                item.InitLevelResInfo();
            }
        }
        IList<ExamListInfo> exams = ExamListService.getInstance().GetList();
        if (exams != null)
        {
            GameObject prefab = Resources.Load<GameObject>("Prefabs/Setting/cacheItemMath");
            foreach (ExamListInfo info in exams)
            {
                CacheItemMath item = AddRow(prefab, "exam" + info.LevelId).GetComponent<CacheItemMath>();
                item.levelId = info.LevelId;
                item.InitResInfo();
            }
        }
        fishItem.InitResInfo();
    }

    private GameObject AddRow(GameObject prefab, string name)
    {
        GameObject go = Instantiate(prefab);
        go.name = name;
        go.transform.SetParent(content, false);
        go.transform.localScale = Vector3.one;
        return go;
    }

    /// <summary>The close button: tells the opener and removes the window.</summary>
    public void OnCloseBtn()
    {
        if (OnClose != null)
        {
            OnClose();
        }
        Destroy(gameObject);
    }
}
