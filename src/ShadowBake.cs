/*
 * Spotlights one target by switching every other renderer to the lit Sprites/Diffuse shader and
 * aiming a cookie-masked spot light at the target. ReBake returns all renderers to Sprites/Default
 * and hides the light. A single instance is exposed through _instance.
 */
using UnityEngine;

public class ShadowBake : MonoBehaviour
{
    /// <summary>
    /// 圆形光区
    /// 椭圆光区
    /// 矩形光区
    /// 矩形光区2
    /// </summary>
    public enum ShadowBakeLigthType {
        circle,
        oval,
        rectangle,
        rectangle2,
    }

    public static ShadowBake _instance { get; private set; }
    public Material _m;
    public Light _light;
    public Texture[] cookie;

    private void Awake()
    {
        _instance = this;
    }

    private void OnDestroy()
    {
        _instance = null;
    }
    private void Start()
    {
        
    }

    public Light SpotWhat(GameObject target,ShadowBakeLigthType ligthType, float angle, float range=10f)
    {
        int own_layer = target.layer;
        // Layer 2 marks the target and its direct children so the shader pass below skips them;
        // deeper descendants keep their layer and are switched. The layers are restored
        // afterwards.
        target.layer = 2;
        for (int i = 0; i < target.transform.childCount; i++)
        {
            target.transform.GetChild(i).gameObject.layer = 2;
        }
        _light.gameObject.SetActive(true);
        _light.spotAngle = angle;
        _light.range = range;
        // The enum value indexes cookie, so the array must follow the enum order: circle uses
        // cookie[0] and rectangle2 uses cookie[3].
        _light.cookie = cookie[(int)ligthType];
        _light.transform.position = new Vector3(target.transform.position.x, target.transform.position.y, _light.transform.position.z);
        Renderer[] renderers = GameObject.FindObjectsOfType<Renderer>();
        for (int i = 0; i < renderers.Length; i++)
        {
            if (renderers[i].gameObject.layer != 2)
                renderers[i].material.shader = Shader.Find("Sprites/Diffuse");
        }
        target.layer = own_layer;
        for (int i = 0; i < target.transform.childCount; i++)
        {
            target.transform.GetChild(i).gameObject.layer = own_layer;
        }
        return _light;
    }

    public void ReBake()
    {
        _light.gameObject.SetActive(false);
        Renderer[] renderers = GameObject.FindObjectsOfType<Renderer>();
        for (int i = 0; i < renderers.Length; i++)
        {
            renderers[i].material.shader = Shader.Find("Sprites/Default");
        }
    }

    public void NotUseAndCollect() {
        ReBake();
        Destroy(this.gameObject);
    }
}
