using UnityEngine;

/// <summary>
/// A short effect such as a gun flash, a tank explosion or a miss burst. It plays for duration
/// seconds; when it has run its time or is stopped it goes back to fromPool, if it came from one.
/// </summary>
public class OneShotEffectScript : MonoBehaviour
{
    public enum EState
    {
        Invalid,
        Idle,
        Playing
    }

    public float duration = 1.0f;

    [HideInInspector]
    public ObjectPoolScript fromPool;

    private EState state;

    private float timer;

    void Update()
    {
        UpdateState();
    }

    void SetState(EState newState)
    {
        switch (newState)
        {
            case EState.Idle:
                {
                    // Only an effect that was playing is handed back; a fresh one from the pool is
                    // reset before it plays.
                    if (state == EState.Playing && fromPool != null)
                    {
                        fromPool.ReleaseObject(gameObject);
                    }
                    break;
                }
            case EState.Playing:
                {
                    timer = 0.0f;
                    break;
                }
        }
        state = newState;
    }

    void UpdateState()
    {
        switch (state)
        {
            case EState.Playing:
                {
                    timer += Time.deltaTime;

                    if (timer >= duration)
                    {
                        SetState(EState.Idle);
                    }
                    break;
                }
        }
    }

    public void Play()
    {
        SetState(EState.Playing);
    }

    public void Reset()
    {
        SetState(EState.Idle);
    }

    public EState GetState()
    {
        return state;
    }
}
