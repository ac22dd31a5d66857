using System.Collections;
using UnityEngine;

/// <summary>
/// Zombie mode: a level asks for 2 * level + 1 kills while the zombies go for the crystal. The
/// enemies count their own kills (killedCount, headshots, totalRewardCoins) and, when the last one
/// alive dies short of the target, ask for the next wave with "CreateZombieEx".
/// </summary>
public class ZombieModeManager : MonoBehaviour
{
	public static string ZombieTag = "Zombie";

	public static string ZombieDeathTag = "ZombieDeath";

	public static int hasFightingPlayerCount = 0;

	public static float fullCrystalBlood = 1000f;

	public static float crystalBlood = 1000f;

	/// <summary>
	/// Multiplier on the damage the crystal takes; the store's defence formula.
	/// </summary>
	public static float crystalDefense = 1f;

	public static int curWave;

	public static int needKillCount;

	public static int killedCount;

	public static int headshots;

	/// <summary>
	/// The start time during play; GameOverC turns it into the elapsed seconds.
	/// </summary>
	public static float playTime;

	public static int totalRewardCoins;

	public GameObject zombie;

	public GameObject sangshi;

	public GameObject boss;

	private int countPerWave;

	private void Start()
	{
		Messenger.AddListener("CreateZombie", CreateZombie);
		Messenger.AddListener("CreateZombieEx", CreateZombieEx);
	}

	public void CreateZombie()
	{
		killedCount = 0;
		headshots = 0;
		totalRewardCoins = 0;
		hasFightingPlayerCount = 0;
		curWave = 0;
		GameData.shootCount = 0;
		GameData.shoothited = 0;
		needKillCount = 2 * ZombieLevelC.curSelectLevel + 1;
		playTime = Time.time;
		crystalBlood = fullCrystalBlood;
		crystalDefense = 1f / (0.0005f * GameData.defensePower + 1f);
		GameData.ClearEffect();
		CreateZombieEx();
	}

	public void CreateZombieEx()
	{
		// Range(1, 4) gives 1 to 3 enemies per wave.
		countPerWave = UnityEngine.Random.Range(1, 4);
		curWave++;
		Messenger<string>.Broadcast("ShowRounds", string.Empty + curWave);
		// A new level replaces a wave still waiting, so only the latest request spawns.
		CancelInvoke("CreateZombieDelay");
		Invoke("CreateZombieDelay", 4f);
	}

	private void CreateZombieDelay()
	{
		// If the game has left play by the time the delay ends, nothing is spawned.
		if (GameData.gameState != GameState.GAMEPLAY && GameData.gameState != GameState.GAMEPAUSE)
		{
			return;
		}
		int alive = GameObject.FindGameObjectsWithTag(ZombieTag).Length;
		// Never more enemies than kills still needed.
		int remaining = needKillCount - killedCount - alive;
		int spawnCount = countPerWave <= remaining ? countPerWave : remaining;
		if (spawnCount <= 0)
		{
			return;
		}
		if (alive == 0)
		{
			// Only bodies are left: they are cleared before the wave comes in.
			GameData.ClearAll();
		}
		GameObject[] spawnPoints = GameObject.FindGameObjectsWithTag("GangstersPoint" + GameData.curMap);
		if (spawnPoints.Length <= 0)
		{
			return;
		}
		ArrayList freePoints = new ArrayList();
		for (int j = 0; j < spawnCount; j++)
		{
			// Each point is used once per wave while there are points left.
			if (freePoints.Count == 0)
			{
				foreach (GameObject item in spawnPoints)
				{
					freePoints.Add(item);
				}
			}
			int index = UnityEngine.Random.Range(0, freePoints.Count);
			GameObject spawnPoint = (GameObject)freePoints[index];
			freePoints.RemoveAt(index);

			GameObject prefab;
			// Every fifth wave brings a boss.
			if (j == 0 && curWave % 5 == 0 && boss)
			{
				prefab = boss;
			}
			else if (sangshi && (!zombie || UnityEngine.Random.Range(0, 2) == 1))
			{
				prefab = sangshi;
			}
			else
			{
				prefab = zombie;
			}
			if (!prefab)
			{
				continue;
			}
			Instantiate(prefab, spawnPoint.transform.position, Quaternion.identity);
		}
	}
}
