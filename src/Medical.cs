/*
 * On ApplyDamage, restores life to 100, broadcasts the pickup messages and destroys itself.
 */
using UnityEngine;

public class Medical : MonoBehaviour
{
	public void ApplyDamage()
    {
        Messenger<string>.Broadcast("showKillEnemyMsg", "+Blood");

        Player.lifeValue = 100;

        Messenger.Broadcast("DrinkMedkitSound");
        Messenger.Broadcast("updatePlayData");
		
		DestroyObject(gameObject);
	}
}
