/// <summary>
/// The level map's list (v1/scene/list), cached in the config folder.
/// </summary>
public class LevelListInfoService : ListService<LevelListInfo>
{
    private static LevelListInfoService _instance;

    public static LevelListInfoService getInstance()
    {
        if (_instance == null)
        {
            _instance = new LevelListInfoService();
            _instance.ConfigName = "LevelListInfo";
        }
        return _instance;
    }
}
