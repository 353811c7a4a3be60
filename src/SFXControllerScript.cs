using UnityEngine;

/// <summary>
/// Plays the game's sound effects through its AudioSource.
/// </summary>
public class SFXControllerScript : MonoBehaviour
{
    public static SFXControllerScript instance { get; private set; }

    private AudioSource audioSource;

    void Awake()
    {
        SFXControllerScript.instance = this;
        audioSource = GetComponent<AudioSource>();
    }

    public void PlaySound(AudioClip clip, float volume)
    {
        audioSource.PlayOneShot(clip, volume);
    }
}
