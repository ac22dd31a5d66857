/*
 * Runs default-mode enemy waves through named messages. makeGangsters resets statistics and starts
 * the first wave. Each wave sets the per-behaviour counts, shows a banner and spawns its enemies 4
 * seconds later at distinct spawn points, with a rising chance of zombies. makeGangstersLevel ends
 * the level as a win.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// A class of GangsterManagerS.
/// The logic that generates terrorists.
/// Include three modes terrorists, player competition and has a terrorist.
/// </summary>
public class GangsterManagerS : MonoBehaviour {
	
	public GameObject gangster;
	public GameObject zombie;
    private int curWave;
	
	// Use this for initialization
	void Start ()
    {
		Messenger.AddListener("makeGangstersWaveDefaultMode", makeGangstersWaveDefaultMode);
		Messenger.AddListener("makeGangstersLevel", makeGangstersLevel);
        Messenger.AddListener("makeGangsters", makeGangsters);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
    /// <summary>
    /// make a new gangsters, Run only once each game.
    /// </summary>
    public void makeGangsters()
    {
        GameData.shootCount = 0;
        GameData.shoothited = 0;

        GangsterCS.gangsterPoints = null;
        GangsterCS.hidePoints = null;
        
        curWave = 0;
		GameData.gCountKilled_DefaultMode = 0;
		makeGangstersWaveDefaultMode();
    }

	public void makeGangstersLevel()
    {
        GameOverC.bWin = true;
        Messenger.Broadcast("showGameOver");
        Messenger.Broadcast("updatePlayData");
    }

    /// <summary>
    /// Create a new wave of terrorists.
    /// </summary>
    public void makeGangstersWaveDefaultMode()
    {
        
        GameData.gCountOneWave_DefaultMode = 1;
          
        // For example, an intelligence value of 5 gives 1.5, which the one-per-wave limit then
        // clamps to 1.
        float maxNum = GameData.terroristsIntelligent * 0.1F + 1F;
		
		if(maxNum > GameData.gCountOneWave_DefaultMode)
			maxNum = GameData.gCountOneWave_DefaultMode;

        // The float Random.Range includes its maximum, so with maxNum 1 this is exactly 1.
        GangsterCS.fightingGCount = (int)Random.Range(1, maxNum);
        Debug.Log(GangsterCS.fightingGCount);

        // When nothing remains, randomWalkGCount and hideGCount are not reassigned and keep their
        // earlier values.
        int remaining = GameData.gCountOneWave_DefaultMode - GangsterCS.fightingGCount;
        if (remaining >= 1)
        {
            float tempMaxNum = maxNum > remaining ? remaining : maxNum;
            
            // The extra 0.1 lets truncation reach the top whole value: Range(1, 2.1) truncates to
            // 1 or 2.
            GangsterCS.randomWalkGCount = (int)Random.Range(1, tempMaxNum + 0.1F);
        }
        Debug.Log(GangsterCS.randomWalkGCount);

        remaining = GameData.gCountOneWave_DefaultMode - GangsterCS.fightingGCount - GangsterCS.randomWalkGCount;
        if (remaining >= 1)
        {
            float tempMaxNum = maxNum > remaining ? remaining : maxNum;
            GangsterCS.hideGCount = (int)Random.Range(1, tempMaxNum + 0.1F);
        }
        Debug.Log(GangsterCS.hideGCount);

		curWave ++;
		Messenger<string>.Broadcast("showWave", string.Concat("Wave " , curWave));
		
		Invoke("makeGangstersWaveDelay",4);
	}

    /// <summary>
    /// make Gangsters Wave Delay, last 4 Seconds
    /// </summary>
    private void makeGangstersWaveDelay()
    {
		// Spawns the lesser of one wave's size and the count not yet killed; for example, 10
		// total, 9 killed and a wave size of 1 give 1. A non-positive result spawns nothing.
		int xTemp1 = GameData.gCount_CustomMode - GameData.gCountKilled_DefaultMode;
		int xTemp2 = GameData.gCountOneWave_DefaultMode;
		
		int curWaveCount;
		if(xTemp2 <= xTemp1)
			curWaveCount = xTemp2;
		else
			curWaveCount = xTemp1;
		
        GangsterCS.ResetGangster();
		
		clearDieGangsters();

        GameObject[] spawnPoints = GameObject.FindGameObjectsWithTag("GangstersPoint" + GameData.curMap);
        
        if (spawnPoints.Length <= 0)
            return;

        // Each used point is removed, so enemies in a wave never share one; the wave must not
        // exceed the number of points.
        ArrayList xAL = new ArrayList();
        xAL.Clear();
        foreach (GameObject t in spawnPoints)
        {
            xAL.Add(t);
        }

        // Zombie chance is 15 per wave, capped at 35. Range(0,100) gives 0 to 99, so wave 1 passes
        // on 16 of 100 values.
        int zomPLV = 15 * curWave;
        if (zomPLV >= 35) zomPLV = 35;

		int xCurZombieCount = 0;
		// At most one zombie in wave 1 and two from wave 2 on.
		int xCurMaxZombieCount = curWave;
		if(xCurMaxZombieCount >= 2) xCurMaxZombieCount = 2;
		
		Debug.Log(xCurMaxZombieCount);
        for (int k = 0; k < curWaveCount; k++)
        {
            int index = Random.Range(0, xAL.Count);
            GameObject spawnPoint = (GameObject)xAL[index];

            if (Random.Range(0, 100) <= zomPLV && xCurZombieCount < xCurMaxZombieCount)
            {
                Instantiate(zombie, spawnPoint.transform.position, Quaternion.identity);
                xCurZombieCount++;
            }
            else
            {
                Instantiate(gangster, spawnPoint.transform.position, Quaternion.identity);
            }

            xAL.Remove(spawnPoint);
        }
    }

    /// <summary>
    /// clear die gangsters
    /// </summary>
	private void clearDieGangsters()
	{
        GameObject[] xGangster1 = GameObject.FindGameObjectsWithTag("GangstersDeath");
        foreach (GameObject go in xGangster1)
        {
            Destroy(go);
        }

        GameObject[] xGangster = GameObject.FindGameObjectsWithTag("Gangsters");
        foreach (GameObject go in xGangster)
        {
            Destroy(go);
        }
	}
}
