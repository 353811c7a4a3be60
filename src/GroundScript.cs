using UnityEngine;

/// <summary>
/// Marker component; projectiles detect the ground by looking for it.
/// </summary>
public class GroundScript : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
