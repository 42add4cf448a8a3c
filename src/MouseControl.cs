/*
 * Hides this object once it rises above a height of 0.2 and, if the Scene3 flag isEat is still
 * false, sets it and plays one of two animations on "eat_tx" chosen by the current scene's answer.
 * The Scene3 component on "Main Camera" holds that flag, the answer list and the scene index.
 */
using UnityEngine;

public class MouseControl : MonoBehaviour
{
    private Scene3 Gm;
    private void Start()
    {
        Gm = GameObject.Find("Main Camera").GetComponent<Scene3>();
    }
    // Update is called once per frame
    void Update () {
        if (this.gameObject.transform.position.y> 0.2f)
        {
            this.gameObject.transform.localScale= Vector3.zero;
            // isEat is shared through Scene3, so only the first object to cross the height
            // triggers the animation.
            if (Gm.isEat == false)
            {
                Gm.isEat = true;
                // An answer of 0 plays animation "1"; any other value plays "2".
                if (Gm.Answer_List[Gm.Scene_num]==0)
                {
                    GameObject.Find("eat_tx").GetComponent<DragonBones.UnityArmatureComponent>().animation.Play("1", -1);
                    
                }
                else
                {
                    GameObject.Find("eat_tx").GetComponent<DragonBones.UnityArmatureComponent>().animation.Play("2", -1);
                }
                GameObject.Find("eat_tx").transform.localScale = new Vector3(0.75f, 0.75f, 1);
            }
            // Disabling the component stops Update, so the zero scale set above stays in place.
            this.gameObject.GetComponent<MouseControl>().enabled = false;
        }
        else
        {
            this.gameObject.transform.localScale = new Vector3(0.75f, 0.75f, 1);
        }
    }
}
