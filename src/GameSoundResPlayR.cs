using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's sound player: plays the sounds other scripts ask for by message, while sound is on.
/// The clips are blank placeholders named after the sound.
/// </summary>
public class GameSoundResPlayR : MonoBehaviour
{
	public static GameSoundResPlayR gameSoundResPlayR;

	private AudioSource audioSource;

	private Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

	void Awake()
	{
		gameSoundResPlayR = this;
		audioSource = GetComponent<AudioSource>();
		if (!audioSource)
		{
			audioSource = gameObject.AddComponent<AudioSource>();
		}
	}

	void Start()
	{
		Messenger.AddListener("PlayNiceSound", PlayNiceSound);
		Messenger.AddListener("MoneyTakeSound", MoneyTakeSound);
		Messenger.AddListener("DrinkMedkitSound", DrinkMedkitSound);
		Messenger.AddListener("PlayHit", PlayHit);
		Messenger.AddListener("PlayGDie", PlayGDie);
		Messenger.AddListener("buttonClick", ButtonClick);
	}

	public void PlayWarning()
	{
		Play("Warning");
	}

	public void PlayNiceSound()
	{
		Play("NiceSound");
	}

	public void MoneyTakeSound()
	{
		Play("MoneyTakeSound");
	}

	public void DrinkMedkitSound()
	{
		Play("DrinkMedkitSound");
	}

	public void PlayHit()
	{
		Play("Hit");
	}

	public void PlayGDie()
	{
		Play("GDie");
	}

	public void ButtonClick()
	{
		Play("ButtonClick");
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
