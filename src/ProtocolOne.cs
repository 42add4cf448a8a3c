using System;
using UnityEngine;

/// <summary>
/// The consent dialog (agreement and privacy policy). Either answer closes it after its action.
/// </summary>
public class ProtocolOne : MonoBehaviour
{
    public Action actionCancel;

    public Action actionConfirm;

    public void OnClickConfirm()
    {
        if (actionConfirm != null)
        {
            actionConfirm();
        }
        Destroy(gameObject);
    }

    public void OnClickCancel()
    {
        if (actionCancel != null)
        {
            actionCancel();
        }
        Destroy(gameObject);
    }
}
