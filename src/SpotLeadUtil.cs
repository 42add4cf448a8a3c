/*
 * On start, loads the lead_obj prefab and spotlights _target with a circular 60-degree light of
 * range 10.
 */
using UnityEngine;

public class SpotLeadUtil : MonoBehaviour
{
    public GameObject _target;

    void Start()
    {
        //挖孔
        GameObject source = Instantiate(Resources.Load<GameObject>("LeadCommon/lead_obj"));
        source.name = "lead_obj";
        ShadowBake._instance.SpotWhat(_target,ShadowBake.ShadowBakeLigthType.circle, 60, 10);
    }

    void Update()
    {
        
    }
}
