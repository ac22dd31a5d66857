/*
 * Plays the clips named by the enemy AI: death clips play once and only the first request counts,
 * while other clips loop and restart only when the name changes or nothing is playing; shoot and
 * skill clips also trigger the attack sound.
 */
using UnityEngine;

public class ZombieAnim : MonoBehaviour {
	
	AnimationState shoot;
	
	float shootTime = 0;
	
	ZBSound zbSound;
	
	public bool bDeath = false;
	
	string preAnimName = string.Empty;

	// Use this for initialization
	void Start () {
		animation.Stop();
		animation.wrapMode = WrapMode.Once;
		
		zbSound = GetComponent<ZBSound>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void playAnimByName(string animName)
	{
		if(animName.StartsWith("death"))
		{
			if(bDeath) return;
			animation[animName].wrapMode = WrapMode.Once;
			animation.CrossFade(animName);
			bDeath = true;
		}
		else if(!animName.Equals(preAnimName) || !animation.isPlaying)
		{
			animation[animName].wrapMode = WrapMode.Loop;
			animation.CrossFade(animName);
			
			if(animName.StartsWith("shoot") || animName.EndsWith("skill"))
			{
				zbSound.ZombieAttackSound();
			}
		}
		
		preAnimName = animName;
	}
}
