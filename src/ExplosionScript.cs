/// <summary>
/// Breaks a model into flying debris and tracks when all of it has landed. SetState(Dying) hides
/// the model and hands up to maxDebris shuffled leaf meshes to pooled debris objects. Each piece is
/// launched with a random impulse and given DebrisFinished as its callback. Update waits for the
/// live debris count to reach zero, then moves to Dead, which returns the object to its pool if one
/// is set. Reset goes back to Idle and shows the model again.
/// </summary>
public class ExplosionScript : UnityEngine.MonoBehaviour {
  public ObjectPoolScript myPool;

  public UnityEngine.GameObject model;

  public UnityEngine.Vector3 debrisScale = new UnityEngine.Vector3(0.33f, 0.33f, 0.33f);

  public UnityEngine.Vector3 debrisVelocity = new UnityEngine.Vector3(0f, 15f, 0f);

  public UnityEngine.Vector3 debrisVariance = new UnityEngine.Vector3(4f, 5f, 4f);

  public int maxDebris = 20;

  //Explosion variables
  private int debrisNumber;

  private UnityEngine.MeshRenderer[] cubes;

  private System.Collections.Generic.List<UnityEngine.MeshRenderer> cubeList;

  private ExplosionScript.EState state;

  private void Awake() {
    // Passing true also collects meshes on inactive children, so the pieces are found even while
    // hidden.
    cubes = this.GetComponentsInChildren<UnityEngine.MeshRenderer>(true);
    cubeList = new System.Collections.Generic.List<UnityEngine.MeshRenderer>(this.cubes);
    // Meshes whose transform has children are dropped, so only leaf meshes can become debris;
    // walking backward keeps the removals from disturbing entries not yet visited.
    for (int index = this.cubeList.Count - 1; index >= 0; --index) {
      UnityEngine.MeshRenderer cube = this.cubeList[index];
      if (cube.transform.childCount > 0)
        this.cubeList.Remove(cube);
    }
  }

  private void Start() {}

  private void Update() {
    this.UpdateState();
  }

  public void SetState(ExplosionScript.EState newState) {
    this.ExitState(newState);
    switch (newState) {
      case ExplosionScript.EState.Idle:
        this.model.SetActive(true);
        break;
      case ExplosionScript.EState.Dying:
        this.model.SetActive(false);
        this.CreateExplosion();
        break;
      case ExplosionScript.EState.Dead:
        // Without a pool the object simply stays in Dead until Reset.
        if (this.myPool == null)
          break;
        this.myPool.ReleaseObject(this.gameObject);
        break;
    }
    this.state = newState;
  }

  private void UpdateState() {
    switch (this.state) {
      case ExplosionScript.EState.Dying:
        // debrisNumber rises for each launched piece and falls in DebrisFinished; if the pool gave
        // no debris it is already zero, and Dead follows on the next frame.
        if (this.debrisNumber > 0)
          break;
        this.SetState(ExplosionScript.EState.Dead);
        break;
    }
  }

  private void ExitState(ExplosionScript.EState newState) {
    switch (this.state) {
      case ExplosionScript.EState.Dying:
        break;
      case ExplosionScript.EState.Dead:
        break;
    }
  }

  public void Kill() {
    this.myPool.ReleaseObject(this.gameObject);
  }

  public ExplosionScript.EState GetState()
  {
    return this.state;
  }

  private void CreateExplosion() {
    MathsExtentionScript.Shuffle(this.cubeList);
    // Built from forward and up, this rotation is the identity, so impulses stay in world axes.
    UnityEngine.Quaternion quaternion = UnityEngine.Quaternion.LookRotation(UnityEngine.Vector3.forward, UnityEngine.Vector3.up);
    for (int index = 0;
         index < UnityEngine.Mathf.Min(this.maxDebris, this.cubeList.Count);
         ++index) {
      UnityEngine.MeshRenderer mesh = this.cubeList[index];
      UnityEngine.GameObject freeObject =
        GameSceneScript.instance.debrisPool.GetFreeObject(false);
      if (freeObject != null) {
        DebrisScript debris = freeObject.GetComponent<DebrisScript>();
        debris.Reset();
        debris.transform.position = mesh.transform.position;
        debris.transform.rotation = mesh.transform.rotation;
        debris.transform.localScale = mesh.transform.parent.lossyScale;
        debris.SetChild(mesh.gameObject, mesh.transform.parent.gameObject, this.DebrisFinished);
        this.debrisNumber++;
        // With the defaults, (0,15,0) plus a random offset within ±(4,5,4) gives each piece an
        // upward impulse between 10 and 20 and a sideways one of up to 4 on x and z.
        UnityEngine.Vector3 impulse =
          quaternion *
          (this.debrisVelocity +
           new UnityEngine.Vector3(
             UnityEngine.Random.Range(-this.debrisVariance.x,
               this.debrisVariance.x),
             UnityEngine.Random.Range(-this.debrisVariance.y,
               this.debrisVariance.y),
             UnityEngine.Random.Range(-this.debrisVariance.z,
               this.debrisVariance.z)));
        // The force is applied a fifth of a unit behind the centre, against the direction of
        // travel.
        UnityEngine.Vector3 position =
          debris.transform.position - impulse.normalized /
          5f;
        debris.GetComponent<UnityEngine.Rigidbody>()
        .AddForceAtPosition(impulse,
          position, UnityEngine.ForceMode.Impulse);
        debris.SetPool(GameSceneScript.instance.debrisPool);
      }
    }
  }

  public void Reset() {
    this.SetState(ExplosionScript.EState.Idle);
  }

  public void DebrisFinished() {
    this.debrisNumber--;
  }

  public enum EState {
      Invalid,
      Idle,
      Dying,
      Dead,
  }
}
