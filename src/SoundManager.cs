/*
 * Plays the jump and fever clips as one-shots on the effects source, apart from the music source.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public AudioSource music;
    public AudioSource effects;
    public AudioClip jumpClip;
    public AudioClip feverClip;

    public void PlayJumpSound()
    {
        effects.PlayOneShot(jumpClip);
    }

    public void PlayFeverSound()
    {
        effects.PlayOneShot(feverClip);
    }
}
