using System.IO;

/// <summary>
/// The cached exam list (v1/test/list) and the folder its thumbnails are kept in.
/// </summary>
public class ExamListService : ListService<ExamListInfo>
{
    private static ExamListService _instance;

    public static ExamListService getInstance()
    {
        if (_instance == null)
        {
            _instance = new ExamListService();
            _instance.ConfigName = "ExamList";
        }
        return _instance;
    }

    public string GetThumbPath()
    {
        return PathHelper.GetSaveDirectory() + "ExamThumb/";
    }

    /// <summary>The thumbnail is kept under the file name of its url (query left out).</summary>
    public string GetThumbFilePath(string url)
    {
        string name = string.IsNullOrEmpty(url) ? string.Empty : Path.GetFileName(url.Split('?')[0]);
        return GetThumbPath() + name;
    }
}
