/// <summary>
/// Holds the parts of one selectable gun: turret, muzzle effect, projectile pool and firing sound.
/// </summary>
public class PlayerGunScript : UnityEngine.MonoBehaviour {
  public UnityEngine.GameObject playerTurret;

  public OneShotEffectScript gunfireEffect;

  public ObjectPoolScript projectilePool;

  public UnityEngine.AudioClip fireSound;

  private void Start() {}

  private void Update() {}
}
