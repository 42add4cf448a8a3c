using UnityEngine;

/// <summary>
/// Sends gold rewards to the server through GoldDal; GoldDal keeps the balance it returns.
/// </summary>
public class GoldService
{
    private static GoldService _instance;

    public static GoldService getInstance()
    {
        if (_instance == null)
        {
            _instance = new GoldService();
        }
        return _instance;
    }

    public void AddRecord(AddGoldType type, int gold, int levelId)
    {
        GoldDal goldDal = new GoldDal();
        GameManager.Instance.StartCoroutine(goldDal.AddGoldNumber(type.ToString().ToLower(), levelId, gold, (isOk, msg, addGold, balance) =>
        {
            Debug.Log("AddRecord isOk=" + isOk + ",add=" + addGold + ",balance=" + balance + ",msg=" + msg);
        }));
    }
}
