using UnityEngine;

/// <summary>
/// The game's sound player: plays the sounds other scripts ask for by message, while sound is on.
/// The clips are blank placeholders named after the sound.
/// </summary>
public class GameSoundResPlayR : MonoBehaviour
{
	public static GameSoundResPlayR gameSoundResPlayR;

	void Awake()
	{
		gameSoundResPlayR = this;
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
		PlayOn(gameObject, sound);
	}

	/// <summary>
	/// Plays a blank placeholder clip named after the sound on the object's AudioSource (added when
	/// missing), while sound is on.
	/// </summary>
	public static void PlayOn(GameObject go, string sound)
	{
		if (!GameData.isSound)
		{
			return;
		}
		AudioSource audioSource = go.GetComponent<AudioSource>();
		if (!audioSource)
		{
			audioSource = go.AddComponent<AudioSource>();
		}
		audioSource.PlayOneShot(new AudioClip(sound));
	}
}
