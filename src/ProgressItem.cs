/*
 * Displays one level's progress card from itemInfo, which must be assigned before ItemInit is
 * called.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressItem : MonoBehaviour
{
    public Text levelTitle;
    public Text levelName;
    public Text itemFinishText;
    public Text itemPercentText;
    public Image starLight;
    public Image percentImg;

    public ProgressItemInfo itemInfo;

    // Use this for initialization
    void Start()
    {
    }

    /// <summary>
    /// 进度条item初始化
    /// </summary>
    public void ItemInit()
    {
        if(itemInfo != null)
        {
            // A zero percentage leaves the percent text, star and fill untouched; otherwise 0.75
            // shows as 75% and fills three quarters of the image.
            if(itemInfo.finishPercent != 0)
            {
                //设置百分比
                itemPercentText.text = "<color=#935908>" +
                    (itemInfo.finishPercent * 100).ToString() + "%</color>";

                //开启星光
                starLight.gameObject.SetActive(true);

                //设置完成比
                percentImg.fillAmount = itemInfo.finishPercent;
            }

            // The finish count text is set whenever itemInfo exists, even at zero percent.
            itemFinishText.text = "<color=#B2872E>完成" +
                    itemInfo.finishCount + "题,共" +
                    itemInfo.totalCount + "题</color>";

            return;
        }
        Debug.Log("itemInfo为空");
    }
}
