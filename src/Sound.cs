/*
 * Plays the wrong clip as a one-shot on the AudioSource that RequireComponent keeps on this
 * object.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class Sound : MonoBehaviour {
    public static Sound Instance;

    public AudioClip wrongClip;
    private AudioSource source;

    void Awake() {
        Instance = this;
        source = GetComponent<AudioSource>();
    }

    public void WrongSound() {
        source.PlayOneShot(wrongClip);
    }
}
