using UnityEngine;

/// <summary>
/// Plays the game's sounds; the scene holds one, which registers itself in Awake.
/// </summary>
public class AudioManager : MonoBehaviour {

    private static AudioManager _audioManager;

    public AudioSource WooshSound;

    public static AudioManager GetAudioManager() {
        return _audioManager;
    }

    private void Awake() {
        _audioManager = this;
    }

    public void PlayWooshSound() {
        this.WooshSound.Play();
    }
}
