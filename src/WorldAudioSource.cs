/*
 * A self-destroying audio emitter: PlaySound assigns a clip and volume and plays it, and Update
 * counts a lifetime down and destroys the object when it runs out, unless a loop count above zero
 * was given. A per-sound cooldown stops the same non-looping sound from restarting too soon.
 */
using UnityEngine;

public class WorldAudioSource : MonoBehaviour
{
	private GameObject manager;

	private General general;

	private ManageMatch manageMatch;

	private Net net;

	private ManageSound manageSound;

	private ManagePhases managePhases;

	public AudioSource audioSource;

	private float duration;

	private float volume;

	private int loop;

	private void Awake()
	{
		manager = GameObject.FindGameObjectWithTag("Manager");
		general = manager.GetComponent<General>();
		manageMatch = general.manageMatch;
		net = general.net;
		manageSound = general.manageSound;
		managePhases = general.managePhases;
		audioSource = base.GetComponent<AudioSource>();
		duration = 1f;
		volume = 1f;
		loop = 0;
	}

	private void Update()
	{
		if (loop <= 0)
		{
			// net.dTime is divided by 1000, so it is treated as milliseconds; with the default
			// duration of 1, an object whose sound never plays is destroyed after one second.
			duration -= (float)net.dTime / 1000f;
			if (duration <= 0f)
			{
				Object.Destroy(base.gameObject);
			}
		}
	}

	public void PlaySound(Sound sound, float volume, int loop = 0)
	{
		if (general.soundSetting == 0)
		{
			return;
		}
		if (sound == null)
		{
			if (general.loadSounds > 0)
			{
				Debug.LogWarning((object)"PlaySound: clip null");
			}
			return;
		}
		this.loop = loop;
		// Non-looping plays are dropped while the sound's disableUntil is still ahead of
		// appRunTime; looping plays skip that check but still push the cooldown forward below.
		if (loop <= 0 && sound.disableUntil > general.appRunTime)
		{
			return;
		}
		audioSource.clip = sound.audioClip;
		audioSource.volume = volume;
		if (loop > 0)
		{
			audioSource.loop = true;
		}
		audioSource.Play();
		// Leaves one second past the clip length before Update destroys the object.
		duration = audioSource.clip.length + 1f;
		sound.disableUntil = general.appRunTime + sound.disableDuration;
	}
}
