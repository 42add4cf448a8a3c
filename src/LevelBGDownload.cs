/// <summary>
/// The background download of level packages. Nothing in this program starts one; StopDownload
/// stops one that runs, so a level's own queue has the network to itself.
/// </summary>
public class LevelBGDownload
{
    private static LevelBGDownload _instance;

    private BatchDownloadQueue queue;

    public static LevelBGDownload getInstance()
    {
        if (_instance == null)
        {
            _instance = new LevelBGDownload();
        }
        return _instance;
    }

    public void StopDownload()
    {
        if (queue != null)
        {
            queue.Stop();
            queue = null;
        }
    }
}
