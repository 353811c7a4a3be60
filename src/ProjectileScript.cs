/*
 * Handles one pooled shell, from either the player or a tank, whose flight is left to its
 * rigidbody once its velocities are set. Reset must run before reuse to set the Normal state.
 * Trigger contacts decide the outcome: landing spawns a shockwave, an enemy shell reaching the
 * camera ends the game, and either releases the shell to its pool.
 */
using UnityEngine;

public class ProjectileScript : MonoBehaviour
{
    private enum EState : int
    {
        Invalid = 0,
        Normal = 1,
        Explode = 2,
    }

    public bool playerShell;
    public float projectileSpeed = 10.0f;
    public float shockwaveSize = 2.0f;

    [HideInInspector]
    public ObjectPoolScript myPool;

    private Rigidbody rigidBody;
    private EState state;
    private bool triggerShockwave;

    void Awake()
    {
        rigidBody = GetComponent<Rigidbody>();
    }

    void Start()
    {
    }

    void Update()
    {
        UpdateState();
    }

    private void SetState(EState newState)
    {
        switch (newState)
        {
            case EState.Explode:
                {
                    myPool.ReleaseObject(gameObject);

                    // Only ground impacts set this flag, so a shell that hits the player explodes
                    // without a shockwave.
                    if(triggerShockwave == true)
                    {
                        GameSceneScript.instance.TriggerShockwave(transform.position, shockwaveSize);
                    }
                    break;
                }
        }
        state = newState;
    }

    private void UpdateState()
    {
    }

    public void Kill()
    {
        myPool.ReleaseObject(gameObject);
    }

    private void OnTriggerEnter(Collider collider)
    {
        TankScript tank = collider.GetComponent<TankScript>();

        // Direct tank hits score without releasing the shell or checking its state, so it keeps
        // flying until it lands.
        if (tank != null)
        {
            if(playerShell == true)
            {
                GameSceneScript.instance.ShockWaveHitTank(null, tank, true);
            }
        }


        GroundScript ground = collider.GetComponent<GroundScript>();

        if (ground != null)
        {
            // The Normal check stops a second contact in the same frame from releasing and
            // exploding the shell twice.
            if(state == EState.Normal)
            {
                triggerShockwave = true;
                SetState(EState.Explode);
            }
        }


        Camera player = collider.GetComponent<Camera>();
        if (player != null)
        {
            if(playerShell == false)
            {
                if (state == EState.Normal)
                {
                    triggerShockwave = false;
                    SetState(EState.Explode);
                    GameSceneScript.instance.TankProjectileHitPlayer();
                }
            }
        }

        SceneryScript sceneryObject = collider.GetComponent<SceneryScript>();

        if(sceneryObject != null)
        {
            if (state == EState.Normal)
            {
                sceneryObject.Explode();
            }
        }
    }

    public void SetVelocity(Vector3 velocity)
    {
        rigidBody.velocity = velocity;
    }

    public void SetVelocityRot(Vector3 rotVel)
    {
        rigidBody.angularVelocity = rotVel;
    }

    public void Reset()
    {
        // Any shell taken from a pool starts as a player shell; enemy shells must clear this after
        // Reset.
        playerShell = true;
        SetState(EState.Normal);
    }
}
