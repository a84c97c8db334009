/*
 * Plays one Sound on the attached AudioSource, then destroys its own GameObject after the clip
 * length plus a buffer, unless a loop was requested. Awake sets a one-second default lifetime, so
 * an object whose sound is skipped still removes itself. Each Sound carries a cooldown that is
 * checked against general.appRunTime.
 */
using UnityEngine;

public class ScreenAudioSource : MonoBehaviour
{
    GameObject manager;
    public General general;
    ManageMatch manageMatch;
    Net net;
    public ManageSound manageSound;
    ManagePhases managePhases;
    public AudioSource audioSource;
    float duration; 
    float volume;
    int loop;
    public int immuneToCleanAll;

    void Awake()
    {
        manager = GameObject.FindGameObjectWithTag("Manager");
        general = (General) manager.GetComponent(typeof(General));
        manageMatch = general.manageMatch;
        net = general.net;
        manageSound = general.manageSound;
        managePhases = general.managePhases;
        audioSource = GetComponent<AudioSource>();
        duration = 1;
        volume = 1;
        loop = 0;
    }

    void Update()
    {
        // Looping instances never count down, so this method does not destroy them.
        if(loop <= 0)
        {
            duration -= Time.deltaTime;
            if (duration <= 0)
            {
                Destroy(gameObject);
            }
        }
    }

    public void PlaySound(Sound sound, float volume, int loop = 0,float extraBufferAtEnd = 1.0f)
    {  
        if (sound == null)
        {
            Debug.LogWarning("PlaySound: clip null");
            return;
        }

        this.loop = loop;
        // Looping requests ignore the cooldown; a blocked one-shot keeps the default one-second
        // lifetime.
        if (loop <= 0 && sound.disableUntil > general.appRunTime)
            return;

        audioSource.clip = sound.audioClip;
        audioSource.volume = volume;

        if (loop > 0)
            audioSource.loop = true;

        audioSource.Play();
        // For example, a 2.5 s clip with the default buffer of 1.0 gives a lifetime of 3.5 s.
        if(audioSource.clip != null)
            duration = audioSource.clip.length + extraBufferAtEnd;
        else
            duration = 0.1f;
        sound.disableUntil = general.appRunTime + sound.disableDuration;
    }
}
