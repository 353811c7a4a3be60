using UnityEngine;

/// <summary>
/// The common configuration object; while it exists GameSceneScript asks for no ConfigScene.
/// </summary>
public class ConfigCommonScript : MonoBehaviour
{
    public static ConfigCommonScript instance { get; private set; }

    void Awake()
    {
        if (ConfigCommonScript.instance != null)
        {
            Destroy(this.gameObject);
        }
        else
        {
            ConfigCommonScript.instance = this;
        }
    }
}
