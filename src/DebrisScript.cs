using UnityEngine;

/// <summary>
/// A flying piece: it carries one cube of an exploding model, or nothing (a token), until its
/// life runs out, then puts the cube back where it sat and returns to its pool.
/// </summary>
public class DebrisScript : MonoBehaviour
{
    public delegate void DebrisFinishedCallback();

    public enum EState
    {
        Invalid,
        Alive,
        Dead
    }

    public float lifeTime = 2.0f;

    private EState state;

    private float life;

    private ObjectPoolScript myPool;

    private GameObject child;

    private Transform childParent;

    private Vector3 childLocalPosition;

    private Quaternion childLocalRotation;

    private Vector3 childLocalScale;

    private DebrisFinishedCallback finishedCallback;

    void Update()
    {
        UpdateState();
    }

    void SetState(EState newState)
    {
        switch (newState)
        {
            case EState.Alive:
                {
                    life = 0.0f;
                    child = null;
                    finishedCallback = null;
                    GetComponent<Rigidbody>().velocity = Vector3.zero;
                    break;
                }
            case EState.Dead:
                {
                    if (child != null)
                    {
                        child.transform.parent = childParent;
                        child.transform.localPosition = childLocalPosition;
                        child.transform.localRotation = childLocalRotation;
                        child.transform.localScale = childLocalScale;
                        child = null;
                    }

                    // Cleared before the call, so the owner hears of each piece once.
                    DebrisFinishedCallback callback = finishedCallback;
                    finishedCallback = null;
                    if (callback != null)
                    {
                        callback();
                    }

                    if (myPool != null)
                    {
                        myPool.ReleaseObject(gameObject);
                    }
                    break;
                }
        }
        state = newState;
    }

    void UpdateState()
    {
        switch (state)
        {
            case EState.Alive:
                {
                    life += Time.deltaTime;

                    if (life >= lifeTime)
                    {
                        SetState(EState.Dead);
                    }
                    break;
                }
        }
    }

    public void Reset()
    {
        SetState(EState.Alive);
    }

    /// <summary>
    /// Carries newChild under this piece and remembers where it sat in parent.
    /// </summary>
    public void SetChild(GameObject newChild, GameObject parent, DebrisFinishedCallback callback)
    {
        child = newChild;
        childParent = parent.transform;
        childLocalPosition = newChild.transform.localPosition;
        childLocalRotation = newChild.transform.localRotation;
        childLocalScale = newChild.transform.localScale;
        finishedCallback = callback;

        newChild.transform.parent = transform;
    }

    public void SetPool(ObjectPoolScript pool)
    {
        myPool = pool;
    }

    public void Release()
    {
        SetState(EState.Dead);
    }
}
