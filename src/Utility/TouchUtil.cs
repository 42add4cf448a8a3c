using UnityEngine;

namespace Utility
{
    /// <summary>
    /// Where the player is pointing, in world space, on touch screens and with a mouse alike.
    /// </summary>
    public class TouchUtil
    {
        public static Vector3 GetCurrentPlatformClickPosition(Camera camera)
        {
            Vector3 screenPosition = Input.touchCount > 0 ? (Vector3)Input.GetTouch(0).position : Input.mousePosition;
            return camera.ScreenToWorldPoint(screenPosition);
        }
    }
}
