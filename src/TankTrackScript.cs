using UnityEngine;

/// <summary>
/// The track marks that follow a tank while it drives.
/// </summary>
public class TankTrackScript : MonoBehaviour
{
    [HideInInspector]
    public ObjectPoolScript myPool;

    public void EnableTracks(bool enable)
    {
        GetComponent<Renderer>().enabled = enable;
    }

    /// <summary>
    /// Hides the marks, leaves the tank and goes back to the pool.
    /// </summary>
    public void Reset()
    {
        EnableTracks(false);
        transform.parent = null;
        myPool.ReleaseObject(gameObject);
    }
}
