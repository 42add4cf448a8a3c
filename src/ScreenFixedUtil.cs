/*
 * Shifts a GameObject's position by how far the world-space top-right corner of the screen lies
 * beyond the point (4.8, 3.6) plus a base. Each axis is pushed away from zero by that distance.
 * The two overloads differ only in the base: the main camera's position, or a caller-given offset.
 */
using UnityEngine;

public class ScreenFixedUtil
{
    public static void Fixed(GameObject needFixedItem){
        Vector2 voff = new Vector2(4.8f,3.6f)+(Vector2)Camera.main.transform.position;
        Vector2 mspos = Camera.main.ScreenToWorldPoint(new Vector2(Screen.width,Screen.height));
        Vector2 voffAbs = new Vector2(mspos.x-voff.x,mspos.y-voff.y);
        Debug.Log(voffAbs);
        Vector2 needFixedItemPos = needFixedItem.transform.position;
        // Positive coordinates gain the difference, while zero or negative ones lose it. For
        // example, with the camera at the origin and the corner at (5.8, 3.6), voffAbs is (1, 0),
        // so an object at (-2, 1) ends at (-3, 1).
        float x = needFixedItemPos.x>0?voffAbs.x+needFixedItemPos.x:-voffAbs.x+needFixedItemPos.x;
        float y = needFixedItemPos.y>0?voffAbs.y+needFixedItemPos.y:-voffAbs.y+needFixedItemPos.y;
        Vector2 currentPos = new Vector2(x,y);
        Debug.Log(currentPos);
        needFixedItem.transform.position = currentPos;
    }
    public static void Fixed(GameObject needFixedItem,Vector2 offset){
        // Same steps as the overload above, but the passed offset replaces the camera position as
        // the base.
        Vector2 voff = new Vector2(4.8f,3.6f)+offset;
        Vector2 mspos = Camera.main.ScreenToWorldPoint(new Vector2(Screen.width,Screen.height));
        Debug.Log(mspos);
        Vector2 voffAbs = new Vector2(mspos.x-voff.x,mspos.y-voff.y);
        Debug.Log(voffAbs);
        Vector2 needFixedItemPos = needFixedItem.transform.position;
        float x = needFixedItemPos.x>0?voffAbs.x+needFixedItemPos.x:-voffAbs.x+needFixedItemPos.x;
        float y = needFixedItemPos.y>0?voffAbs.y+needFixedItemPos.y:-voffAbs.y+needFixedItemPos.y;
        Vector2 currentPos = new Vector2(x,y);
        Debug.Log(currentPos);
        needFixedItem.transform.position = currentPos;
    }
}
