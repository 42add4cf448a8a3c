/// <summary>
/// The recommended (family) apps shown to a signed-in user; refreshed at each sign-in.
/// </summary>
public class RecommendResService
{
    private static RecommendResService _instance;

    public static RecommendResService getInstance()
    {
        if (_instance == null)
        {
            _instance = new RecommendResService();
        }
        return _instance;
    }

    public void RequestResList()
    {
        AppListService.getInstance().RequestList();
    }
}
