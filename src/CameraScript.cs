using UnityEngine;

/// <summary>
/// Marks the game's camera (GameSceneScript.gameCamera).
/// </summary>
public class CameraScript : MonoBehaviour
{
}
