using UnityEngine;

/// <summary>
/// Zombie sounds, played on the zombie's own AudioSource while sound is on. The clips are blank
/// placeholders named after the sound.
/// </summary>
public class ZBSound : MonoBehaviour
{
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
		GameSoundResPlayR.PlayOn(gameObject, sound);
	}
}
