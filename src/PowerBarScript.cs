/// <summary>
/// Each frame, copies the scene's shot charge and stretches the bar's height between minScale and
/// maxScale by it. The bar's renderer is hidden whenever the charge is exactly zero.
/// </summary>
public class PowerBarScript : UnityEngine.MonoBehaviour {
  public float minScale = 0.2f;

  public float maxScale = 10f;

  public float powerT;

  private UnityEngine.Vector3 initialScale;

  private UnityEngine.MeshRenderer barRenderer;

  private void Awake() {
    this.initialScale = this.transform.localScale;
    this.barRenderer =
      this.GetComponentInChildren<UnityEngine.MeshRenderer>();
  }

  private void Start() {}

  private void Update() {
    this.powerT = GameSceneScript.instance.powerT;
    this.transform.localScale = new UnityEngine.Vector3(this.initialScale.x,
      UnityEngine.Mathf.Lerp(this.minScale, this.maxScale, this.powerT),
      this.initialScale.z);
    this.barRenderer.enabled = this.powerT != 0.0f;
  }
}
