/*
 * Broadcasts this item's index as UIAVATARBTNINDEX when it is selected.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 更换头像
/// </summary>
public class UIImgItem : MonoBehaviour
{

    public int itemIndex;





    public void OnSelectBtn()
    {
        Messenger<int>.Broadcast("UIAVATARBTNINDEX", itemIndex);

    }


}
