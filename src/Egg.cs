using UnityEngine;

/// <summary>
/// On the decoy prefab thrown by PlayLineFire. While it exists the zombies go for it instead of the
/// player or the crystal; it removes itself after lifeTime seconds.
/// </summary>
public class Egg : MonoBehaviour
{
	public static bool bHasEgg;

	public static Transform eggTran;

	public float lifeTime = 10f;

	void Start()
	{
		bHasEgg = true;
		eggTran = transform;
		Invoke("Expire", lifeTime);
	}

	void Expire()
	{
		Destroy(gameObject);
	}

	void OnDestroy()
	{
		// Another decoy may have taken over the statics; only this one's are cleared.
		if ((object)eggTran == (object)transform)
		{
			bHasEgg = false;
			eggTran = null;
		}
	}
}
