/*
 * Runs the enemy waves of the mixed and competitive modes and keeps radar markers for the spawned
 * enemies. CreateGangstersOnMixedMode sets the kill target, splits it among gangsters and two
 * zombie kinds, resets the shared GangsterCS quotas and starts the first wave. Each later wave
 * starts when GangsterCS.Killed sends "CreateGangstersExOnMixedMode". A wave shows its number,
 * clears the old markers and, four seconds later, spawns one or two enemies at distinct random
 * points. LateUpdate moves each marker to its enemy's map position and hides the markers of dead
 * enemies.
 */
using System.Collections;
using UnityEngine;

public class MixedModeManager : MonoBehaviour
{
	public static string ZombieTag = "Zombie";

	public static string ZombieDeathTag = "ZombieDeath";

	public static int hasFightingPlayerCount = 0;

	public GameObject zombie1;

	public static int zombie1Count;

	public GameObject zombie2;

	private int zombie2Count;

	public GameObject ganster;

	public GameObject ganster2;

	private int gansterCount;

	public GameObject boss;

	private int bossCount;

	public static int curWave;

	/// <summary>
	/// Enemies per wave, 1 or 2, drawn again for each wave.
	/// </summary>
	private int countPerWave;

	/// <summary>
	/// Kills needed to win; GangsterCS.Killed compares killedCount against it.
	/// </summary>
	public static int needKillCount;

	public static int killedCount;

	public static int headshots;

	public static float playTime;

	/// <summary>
	/// objList holds radar-tracked enemies and toMapList their markers at the same indexes; both
	/// are filled only while GameData.bRadar is set.
	/// </summary>
	private ArrayList objList;

	private ArrayList toMapList;

	public Transform playGui;

	public Transform zombieMapPoint;

	public static int totalRewardCoins;

	/// <summary>
	/// AI level for the current mode, read by each GangsterCS.Start to scale defense, damage and
	/// aim.
	/// </summary>
	public static float ai;

	/// <summary>
	/// Binds both wave messages; GangsterCS.Killed sends the second when the last gangster dies.
	/// </summary>
	private void Start()
	{
		Messenger.AddListener("CreateGangstersOnMixedMode", CreateGangstersOnMixedMode);
		Messenger.AddListener("CreateGangstersExOnMixedMode", CreateGangstersOnMixedModeEx);
		objList = new ArrayList();
		toMapList = new ArrayList();
	}

	/// <summary>
	/// Places a marker for a world position. The x and z offsets from the map centre are divided by
	/// the map size from mapWH row curMap - 1, scaled by the PlayLineFire distances and measured
	/// from mapRBPos. With column 0 at 100 and x at 20, the centre is 50 and the offset 30, so the
	/// marker x is mapRBPos.x - 0.3 * xDistance.
	/// </summary>
	private void ShowZombieToMap(Transform zombieTran, Transform zombieTranMap)
	{
		Vector2 mapCenter = default(Vector2);
		mapCenter.x = GameData.mapWH[GameData.curMap - 1, 0];
		mapCenter.y = GameData.mapWH[GameData.curMap - 1, 1];
		mapCenter.x = GameData.mapWH[GameData.curMap - 1, 0] * 0.5f;
		// The centre's z is half of column 1, negated, plus column 3.
		mapCenter.y = -GameData.mapWH[GameData.curMap - 1, 1] * 0.5f + GameData.mapWH[GameData.curMap - 1, 3];
		Vector2 offset = default(Vector2);
		offset.x = mapCenter.x - zombieTran.position.x;
		offset.y = zombieTran.position.z - mapCenter.y;
		Vector2 mapOffset = default(Vector2);
		mapOffset.x = offset.x / GameData.mapWH[GameData.curMap - 1, 0] * PlayLineFire.xDistance;
		mapOffset.y = offset.y / GameData.mapWH[GameData.curMap - 1, 1] * PlayLineFire.yDistance;
		Vector3 localPosition = default(Vector3);
		localPosition.x = PlayLineFire.mapRBPos.x - mapOffset.x;
		localPosition.y = PlayLineFire.mapRBPos.y - mapOffset.y;
		localPosition.z = 2.109206f;
		zombieTranMap.localPosition = localPosition;
		Vector3 localScale = default(Vector3);
		localScale.z = 1f;
		localScale.x = 3.5f;
		localScale.y = 5.45f;
		zombieTranMap.localScale = localScale;
	}

	private float showMapTime;

	/// <summary>
	/// Refreshes markers at most about ten times a second. A dead enemy's marker is hidden, checked
	/// through ZombieAnim or else GangsterAnimNew. A destroyed enemy skips the update, so its
	/// marker stays where it was.
	/// </summary>
	private void LateUpdate()
	{
		if (Time.time - showMapTime <= 0.1f)
		{
			return;
		}
		showMapTime = Time.time;
		for (int i = 0; i < objList.Count; i++)
		{
			GameObject enemy = (GameObject)objList[i];
			if ((bool)enemy)
			{
				ZombieAnim zombieAnim = enemy.GetComponent<ZombieAnim>();
				if (zombieAnim == null)
				{
					GangsterAnimNew gangsterAnimNew = enemy.GetComponent<GangsterAnimNew>();
					if ((bool)gangsterAnimNew && gangsterAnimNew.bDeath)
					{
						((Transform)toMapList[i]).gameObject.SetActiveRecursively(false);
						continue;
					}
				}
				else if (zombieAnim.bDeath)
				{
					((Transform)toMapList[i]).gameObject.SetActiveRecursively(false);
					continue;
				}
			}
			// toMapList[i] matches objList[i] only because both lists are filled together.
			Transform mapPoint = (Transform)toMapList[i];
			if ((bool)enemy && (bool)mapPoint)
			{
				ShowZombieToMap(enemy.transform, mapPoint);
			}
		}
	}

	/// <summary>
	/// Starts a match: resets counters and quotas, splits the kill target by mode and launches the
	/// first wave. In MixedMode 10 kills split into 3 zombie2, 4 zombie1 and 3 gangsters, and
	/// truncation leaves any remainder to the gangsters.
	/// </summary>
	public void CreateGangstersOnMixedMode()
	{
		playTime = Time.time;
		// Only the fighting holder count is reset, and the quotas allow one gangster in each role.
		GangsterCS.hasFightingGCount = 0;
		GangsterCS.fightingGCount = 1;
		GangsterCS.randomWalkGCount = 1;
		GangsterCS.hideGCount = 1;
		headshots = 0;
		killedCount = 0;
		totalRewardCoins = 0;
		switch (GameData.curMode)
		{
		case GameMode.MixedMode:
			needKillCount = GameData.mixedModeGCount;
			zombie2Count = (int)(needKillCount * 0.3f);
			zombie1Count = (int)(needKillCount * 0.4f);
			gansterCount = needKillCount - zombie1Count - zombie2Count;
			ai = GameData.mixedIntelligent;
			break;
		case GameMode.CompetitiveMode:
			needKillCount = GameData.competitiveModeGCount;
			zombie2Count = 0;
			zombie1Count = 0;
			gansterCount = needKillCount;
			ai = GameData.terroristsIntelligent;
			break;
		}
		// Every enemy number up to 200 falls inside gansterCount, so only gangsters spawn.
		if (Lead.bLead)
		{
			needKillCount = 200;
			gansterCount = needKillCount;
		}
		curWave = 0;
		GameData.ClearEffect();
		CreateGangstersOnMixedModeEx();
	}

	/// <summary>
	/// Starts a wave: draws 1 or 2 enemies, shows the wave number, drops the old markers and spawns
	/// after 4 seconds through Invoke.
	/// </summary>
	public void CreateGangstersOnMixedModeEx()
	{
		countPerWave = UnityEngine.Random.Range(1, 3);
		curWave++;
		Messenger<string>.Broadcast("ShowRounds", string.Empty + curWave);
		foreach (Transform item in toMapList)
		{
			Destroy(item.gameObject);
		}
		toMapList.Clear();
		objList.Clear();
		Invoke("CreateGangstersDelayOnMixedMode", 4f);
	}

	private void CreateGangstersDelayOnMixedMode()
	{
		// A game that left play or pause during the 4 second delay spawns nothing.
		if (GameData.gameState != GameState.GAMEPLAY && GameData.gameState != GameState.GAMEPAUSE)
		{
			return;
		}
		int remaining = needKillCount - killedCount;
		// A wave never exceeds the kills still needed: with 10 needed, 9 killed and 2 per wave, it
		// spawns 1.
		int spawnCount = countPerWave <= remaining ? countPerWave : remaining;
		GameData.ClearAll();
		GameObject[] spawnPoints = GameObject.FindGameObjectsWithTag("GangstersPoint" + GameData.curMap);
		if (spawnPoints.Length <= 0)
		{
			return;
		}
		ArrayList freePoints = new ArrayList();
		freePoints.Clear();
		foreach (GameObject item in spawnPoints)
		{
			freePoints.Add(item);
		}
		for (int j = 0; j < spawnCount; j++)
		{
			Debug.Log(spawnCount);
			int index = UnityEngine.Random.Range(0, freePoints.Count);
			GameObject spawnPoint = (GameObject)freePoints[index];
			// Removing the point keeps two enemies of the same wave from sharing a spawn point.
			freePoints.Remove(spawnPoint);
			// Enemies are numbered across the match: the first gansterCount numbers are gangsters,
			// the next zombie1Count are zombie1 and the rest zombie2. With a 3, 4, 3 split and 3
			// kills, j = 0 gives number 4, a zombie1.
			int enemyNumber = killedCount + j + 1;
			if (enemyNumber <= gansterCount)
			{
				// Either gangster prefab, with even odds.
				int kind = UnityEngine.Random.Range(0, 2);
				if (kind == 0)
				{
					if (GameData.bRadar)
					{
						objList.Add(Instantiate(ganster, spawnPoint.transform.position, Quaternion.identity));
					}
					else
					{
						Instantiate(ganster, spawnPoint.transform.position, Quaternion.identity);
					}
				}
				else if (GameData.bRadar)
				{
					objList.Add(Instantiate(ganster2, spawnPoint.transform.position, Quaternion.identity));
				}
				else
				{
					Instantiate(ganster2, spawnPoint.transform.position, Quaternion.identity);
				}

				// The marker is added only with the radar, as objList is, so the two lists stay in
				// index alignment.
				if (GameData.bRadar)
				{
					Transform mapPoint = (Transform)Instantiate(zombieMapPoint);
					mapPoint.parent = playGui;
					toMapList.Add(mapPoint);
				}
			}
			else if (enemyNumber <= zombie1Count + gansterCount)
			{
				if (GameData.bRadar)
				{
					objList.Add(Instantiate(zombie1, spawnPoint.transform.position, Quaternion.identity));
					Transform mapPoint = (Transform)Instantiate(zombieMapPoint);
					mapPoint.parent = playGui;
					toMapList.Add(mapPoint);
				}
				else
				{
					Instantiate(zombie1, spawnPoint.transform.position, Quaternion.identity);
				}
			}
			else if (GameData.bRadar)
			{
				objList.Add(Instantiate(zombie2, spawnPoint.transform.position, Quaternion.identity));
				Transform mapPoint = (Transform)Instantiate(zombieMapPoint);
				mapPoint.parent = playGui;
				toMapList.Add(mapPoint);
			}
			else
			{
				Instantiate(zombie2, spawnPoint.transform.position, Quaternion.identity);
			}
		}
	}
}
