/*
 * Shows the gold and level saved in PlayerPrefs in a panel and, on close, broadcasts any
 * accumulated gold total before destroying the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelGoldBehaviour : MonoBehaviour
{
    public Text textGold;
    public Text textLevel;

    // Start is called before the first frame update
    void Start()
    {
        int gold = PlayerPrefs.GetInt(UserDefaultKey.LevelGold_Gold);
        // PlayerPrefs.GetInt returns 0 for a missing key, so an unset or zero amount is shown as
        // 100.
        if (gold == 0)
        {
            gold = 100;
        }
        int levelId = PlayerPrefs.GetInt(UserDefaultKey.LevelGold_LevelId);


        textGold.text = gold.ToString();
        textLevel.text = "LV." + levelId.ToString();
    }

    public void ClickClose()
    {
        int totalGold = PlayerPrefs.GetInt(UserDefaultKey.LevelGold_TotalGold);
        // The total is broadcast only when positive and is reset to 0 right after, so closing
        // again without new gold sends nothing.
        if (totalGold > 0)
        {
            Messenger<int>.Broadcast(MsgConst.UpdateGold, totalGold);
            PlayerPrefs.SetInt(UserDefaultKey.LevelGold_TotalGold, 0);
        }
        Destroy(this.gameObject);
    }

}
