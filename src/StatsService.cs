/*
 * A lazily created singleton that turns module and submodule enums into name strings and sends a
 * click record through StatsDal, in a coroutine run on GameManager. DestoryInstance drops the
 * instance, so the next access builds a new one with a new StatsDal.
 */
using UnityEngine.Networking;
  


public class StatsService
{
    /// <summary>
    /// The numeric values are never sent. ModuleClick sends only the name string mapped from each
    /// value.
    /// </summary>
    public enum ModuleType
    {
        Main = 0,
        Game = 1,
        Book = 2,
        Song = 3,
        Spell = 4,
        WordCard = 5,
        Fish = 6,
        Vip = 7,
        Exam = 8,
        AppList=9,
        Setting=10
    }
    public enum SubModuleType
    {
        None = 0,
        BookRead = 1,
        BookFollowRead = 2,
    }
    private static StatsService _instance;
    private StatsDal statsDal;

    /// <summary>
    /// This is an alias for Instance and creates the singleton on first use.
    /// </summary>
    public static StatsService GetInstance()
    {
        return Instance;
    }
    public static StatsService Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new StatsService();
                // Init must run before ModuleClick, because ModuleClick uses statsDal.
                _instance.Init();
            }
            return _instance;
        }
    }


    public static void DestoryInstance()
    {
        _instance = null;
    }
    public void Init()
    {
        statsDal = new StatsDal();
    }
    public void ModuleClick(ModuleType moduleType, int levelId = 0, SubModuleType subModuleType=SubModuleType.None)
    {
         // A value with no matching case, such as a cast integer, leaves the name empty, and the
         // empty name is still sent.
         string moduleName = string.Empty;
        string subModuleName = string.Empty;
        switch (moduleType)
        {
            case ModuleType.Main:
                moduleName = "main";
                break;
            case ModuleType.Game:
                moduleName = "game";
                break;
            case ModuleType.Book:
                moduleName = "book";
                break;
            case ModuleType.Song:
                moduleName = "song";
                break;
            case ModuleType.Spell:
                moduleName = "spell";
                break;
            case ModuleType.WordCard:
                // Several names differ from their enum: WordCard maps to "draw", Exam to "test"
                // and AppList to "appFamily".
                moduleName = "draw";
                break;
            case ModuleType.Fish:
                moduleName = "fish";
                break;
            case ModuleType.Vip:
                moduleName = "vip";
                break;
            case ModuleType.Exam:
                moduleName = "test";
                break;
            case ModuleType.AppList:
                moduleName = "appFamily";
                break;
            case ModuleType.Setting:
                moduleName = "setting";
                break;
            default:
                break;
        }
        // SubModuleType.None falls to the default case and leaves subModuleName empty.
        switch (subModuleType)
        {
            case SubModuleType.BookRead:
                subModuleName = "read";
                break;
            case SubModuleType.BookFollowRead:
                subModuleName = "follow_read";
                break;
            default:
                break;
        }
        // For example, ModuleClick(ModuleType.Fish) sends ("fish", "", 0).
        GameManager.Instance.StartCoroutine(statsDal.ModuleClick(moduleName, subModuleName, levelId));
    }
}
