using System;
using System.Collections;

/// <summary>
/// Server settings, client region and exception reports, over AssistDal. Each call is a coroutine
/// for the caller to run.
/// </summary>
public class AssistService
{
    private static AssistService _instance;

    private AssistDal dal;

    public static AssistService getInstance()
    {
        if (_instance == null)
        {
            _instance = new AssistService();
            _instance.dal = new AssistDal();
        }
        return _instance;
    }

    public IEnumerator GetSetting(Action actionCallback)
    {
        return dal.GetSetting(actionCallback);
    }

    public IEnumerator GetIsChinaClient()
    {
        return dal.GetIsChinaClient();
    }

    public IEnumerator AddException(string moduleName, int levelId, string title, string content, Action<bool> callback)
    {
        return dal.AddException(moduleName, levelId, title, content, callback);
    }
}
