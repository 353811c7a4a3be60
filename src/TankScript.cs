/*
 * Drives a pooled tank or bonus truck along its own forward at speed for maxLife seconds, counted
 * from Reset. When time runs out, a tank switches to Stopped, which fires one shell from its
 * turret at the main camera; it then stands still until killed. A truck goes straight to Dead
 * instead. Dead is also reached through Kill or a shockwave hit. It frees the lane in
 * GameSceneScript, hands the tracks back and releases the object to myPool.
 */
using UnityEngine;

/// <summary>
/// A tank or bonus truck in one lane. It drives for maxLife seconds; then a tank stops and fires
/// one shell at the player, while a bonus truck, which has crossed the screen by then, leaves.
/// </summary>
public class TankScript : MonoBehaviour
{
    public enum EState
    {
        Invalid,
        Driving,
        Stopped,
        Dead
    }

    public bool bonusTruck;

    public GameObject turret;

    /// <summary>
    /// This lane is handed back to GameSceneScript.FreeLane when the tank dies.
    /// </summary>
    [HideInInspector]
    public int lane;

    [HideInInspector]
    public ObjectPoolScript myPool;

    [HideInInspector]
    public float speed;

    /// <summary>
    /// This is driving time, not distance. At a speed of 2 and a maxLife of 5, the tank covers 10
    /// units.
    /// </summary>
    [HideInInspector]
    public float maxLife;

    [HideInInspector]
    public TankTrackScript tracks;

    private EState state;

    private float life;

    void Update()
    {
        UpdateState();
    }

    void SetState(EState newState)
    {
        switch (newState)
        {
            case EState.Driving:
                {
                    life = 0.0f;
                    break;
                }
            case EState.Stopped:
                {
                    // The shot happens once, on entering Stopped, because UpdateState does nothing
                    // in this state.
                    GameSceneScript.instance.FireProjectile(turret.transform.position, Camera.main.transform.position, 1.0f, false);
                    break;
                }
            case EState.Dead:
                {
                    GameSceneScript.instance.FreeLane(lane);

                    // Tracks go back to their pool before the tank itself is released, and the
                    // field is cleared so the next use starts without them.
                    if (tracks != null)
                    {
                        tracks.Reset();
                        tracks = null;
                    }

                    myPool.ReleaseObject(gameObject);
                    break;
                }
        }
        state = newState;
    }

    void UpdateState()
    {
        switch (state)
        {
            case EState.Driving:
                {
                    // The tank moves along its own forward axis, so the direction comes from how
                    // the tank was rotated when placed.
                    transform.position = transform.position + transform.forward * (speed * Time.deltaTime);
                    life += Time.deltaTime;

                    if (life >= maxLife)
                    {
                        if (bonusTruck == true)
                        {
                            Kill();
                        }
                        else
                        {
                            SetState(EState.Stopped);
                        }
                    }
                    break;
                }
        }
    }

    public void Reset()
    {
        SetState(EState.Driving);
    }

    /// <summary>
    /// Turns the turret toward the player's camera, on the ground plane.
    /// </summary>
    public void SetupTurret()
    {
        Vector3 toPlayer = Camera.main.transform.position - turret.transform.position;
        toPlayer.y = 0.0f;

        turret.transform.rotation = Quaternion.LookRotation(toPlayer, Vector3.up);
    }

    public bool IsAlive()
    {
        // A stopped tank still counts as alive, so it can still be hit.
        return state == EState.Driving || state == EState.Stopped;
    }

    public void HitByShockwave()
    {
        Kill();
    }

    public void Kill()
    {
        SetState(EState.Dead);
    }
}
