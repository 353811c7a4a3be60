using UnityEngine;

/// <summary>
/// A scenery piece that a shell can blow up; it belongs to no pool and is rebuilt on Reset.
/// </summary>
public class SceneryScript : MonoBehaviour
{
    private ExplosionScript explosion;

    void Awake()
    {
        explosion = GetComponent<ExplosionScript>();
    }

    /// <summary>
    /// Only a standing piece explodes, so it blows up once.
    /// </summary>
    public void Explode()
    {
        if (explosion.GetState() == ExplosionScript.EState.Idle)
        {
            explosion.SetState(ExplosionScript.EState.Dying);
        }
    }

    public void Reset()
    {
        explosion.Reset();
    }
}
