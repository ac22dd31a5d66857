using UnityEngine;

/// <summary>
/// On gangster prefabs: plays the animation GangsterCS asks for and the gangster gun sounds (while
/// sound is on; the clips are blank placeholders named after the sound).
/// </summary>
public class GangsterAnimNew : MonoBehaviour
{
	public bool bDeath = false;

	private string preAnimName = string.Empty;

	void Start()
	{
		if (animation)
		{
			animation.Stop();
			animation.wrapMode = WrapMode.Once;
		}
	}

	public void playAnimByName(string animName)
	{
		if (!animation)
		{
			return;
		}
		// Death clips (die1..die4) play once and mark the body dead; the others loop and restart
		// only when the name changes or playback stopped.
		if (animName.StartsWith("die"))
		{
			animation[animName].wrapMode = WrapMode.Once;
			animation.CrossFade(animName);
			bDeath = true;
		}
		else if (!animName.Equals(preAnimName) || !animation.isPlaying)
		{
			animation[animName].wrapMode = WrapMode.Loop;
			animation.CrossFade(animName);
		}
		preAnimName = animName;
	}

	public void AK47ShootSound()
	{
		Play("AK47ShootSound");
	}

	public void M4a1ShootSound()
	{
		Play("M4a1ShootSound");
	}

	public void AK47ClipSound()
	{
		Play("AK47ClipSound");
	}

	public void M4a1ClipSound()
	{
		Play("M4a1ClipSound");
	}

	private void Play(string sound)
	{
		GameSoundResPlayR.PlayOn(gameObject, sound);
	}
}
