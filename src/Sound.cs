/*
 * Pairs an audio clip with its volume, a music flag and a replay cooldown length that is worked
 * out at construction.
 */
using UnityEngine;

public class Sound
{
    public AudioClip audioClip;
    public float volume;
    public float disableUntil;
    public float disableDuration;
    public int isMusic;

	public Sound(AudioClip audioClip, float volume, int isMusic = 0, float disableDuration = -1)
    {
        this.audioClip = audioClip;
        this.volume = volume;
        this.isMusic = isMusic;
        // A disableDuration of -1 means derive it from the clip: a 2 s clip clamps to 0.5, a 0.05
        // s clip rises to 0.1, and a null clip gets 0.1.
        if (disableDuration == -1)
        {
            if(audioClip == null)
            {
                this.disableDuration = 0.1f;
            }
            else
            {
                this.disableDuration = Mathf.Clamp(audioClip.length, 0.1f, 0.5f);
            }
        }
        else
        {
            this.disableDuration = disableDuration;
        }
    }
}
