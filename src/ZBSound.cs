using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Zombie sounds, played on the zombie's own AudioSource while sound is on. The clips are blank
/// placeholders named after the sound.
/// </summary>
public class ZBSound : MonoBehaviour
{
	private AudioSource audioSource;

	private Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

	void Awake()
	{
		audioSource = GetComponent<AudioSource>();
		if (!audioSource)
		{
			audioSource = gameObject.AddComponent<AudioSource>();
		}
	}

	public void ZombieSound()
	{
		Play("ZombieSound");
	}

	public void ZombieDieSound()
	{
		Play("ZombieDieSound");
	}

	public void ZombieAttackSound()
	{
		Play("ZombieAttackSound");
	}

	public void ZombieHitSound()
	{
		Play("ZombieHitSound");
	}

	public void ZombieRunSound()
	{
		Play("ZombieRunSound");
	}

	private void Play(string sound)
	{
		if (!GameData.isSound || !audioSource)
		{
			return;
		}
		AudioClip clip;
		if (!clips.TryGetValue(sound, out clip))
		{
			clip = new AudioClip(sound);
			clips[sound] = clip;
		}
		audioSource.PlayOneShot(clip);
	}
}
