using UnityEngine;

/// <summary>
/// A ring that grows from nothing to maxRadius; its sphere trigger destroys each tank it reaches.
/// </summary>
public class ShockWaveScript : MonoBehaviour
{
    public enum EState
    {
        Invalid,
        Growing,
        Dead
    }

    public float growSpeed = 8.0f;

    [HideInInspector]
    public ObjectPoolScript myPool;

    [HideInInspector]
    public float maxRadius;

    private EState state;

    private float radius;

    void Update()
    {
        UpdateState();
    }

    void SetState(EState newState)
    {
        switch (newState)
        {
            case EState.Growing:
                {
                    radius = 0.0f;
                    transform.localScale = Vector3.zero;
                    break;
                }
            case EState.Dead:
                {
                    myPool.ReleaseObject(gameObject);
                    break;
                }
        }
        state = newState;
    }

    /// <summary>
    /// The full size gets one physics step before the wave dies.
    /// </summary>
    void UpdateState()
    {
        switch (state)
        {
            case EState.Growing:
                {
                    if (radius >= maxRadius)
                    {
                        SetState(EState.Dead);
                    }
                    else
                    {
                        radius = Mathf.Min(radius + growSpeed * Time.deltaTime, maxRadius);
                        // The sphere collider has a radius of one, so the scale is the radius.
                        transform.localScale = Vector3.one * radius;
                    }
                    break;
                }
        }
    }

    void OnTriggerEnter(Collider collider)
    {
        TankScript tank = collider.GetComponent<TankScript>();

        if (tank != null)
        {
            GameSceneScript.instance.ShockWaveHitTank(this, tank);
        }
    }

    public void Reset()
    {
        SetState(EState.Growing);
    }

    public void Die()
    {
        SetState(EState.Dead);
    }
}
