/*
 * Coordinates the play scene through named messages. Start registers the weapon-switch,
 * start-game, level-fail and map-creation handlers. It also keeps static references to the player
 * and its controller, which other scripts such as FingerEvent use. Update re-finds these by name
 * whenever they are null or destroyed. startGame picks a gun, clears game data, places the player
 * at a random spawn point and swaps in the weapon model. It then sets life and broadcasts enemy
 * creation for the current mode. The class also applies ad and payment callbacks, spawns throttled
 * hit effects and replaces the map.
 */
using UnityEngine;

public class GameSniper : MonoBehaviour
{
    public static Transform playerController;
    public static Transform player = null;
    public Quaternion playerControllerRotation;

    private float makeMedicalTime;
    private bool bMakeMedical;
    public GameObject hitWallEffect;
    public GameObject bloodOutEffect;
    public GameObject playerbloodOutEffect;
    public static bool bswitchW;
    public GameObject[] weapons;
    private float preHitWallEffect;
    private float prebloodOutEffect;
    private float prePlayerBloodOutEffect;
    public GameObject[] maps;

    void Start()
    {
        // When the package check fails, no listeners are registered, so none of the message-driven
        // game flow runs here.
        if(!U3dCallAndroid.isValidPackage()) return;

        player = GameObject.Find("_Player").transform;

        Messenger<int>.AddListener("switchWeapon", switchWeapon);
        Messenger.AddListener("startGame", startGame);
        Messenger.AddListener("FailLevel", FailLevel);
        // Places this object at the main camera's position.
        transform.position = Camera.mainCamera.transform.position;
        Messenger.AddListener("CreateMap", CreateMap);
    }

    void Update()
    {
        // A destroyed Unity object compares as false, so this re-finds the controller and restores
        // the rotation saved by switchWeapon.
        if (!playerController)
        {
            playerController = GameObject.Find("PlayerController").transform;
            playerController.rotation = playerControllerRotation;
        }

        if (!player)
        {
            player = GameObject.Find("_Player").transform;
            transform.position = Camera.mainCamera.transform.position;
        }
    }

    void GoBack()
    {
    }

    /// <summary>
    /// Stores the position where a touch or the left mouse button went down, and on release zeroes
    /// it and stores the release position instead.
    /// </summary>
    void UpDownPos()
    {
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch touch = Input.GetTouch(i);
            if (touch.phase == TouchPhase.Began)
            {
                GameData.touchDownPosition = touch.position;
            }
            else if (touch.phase == TouchPhase.Ended)
            {
                GameData.touchDownPosition.x = GameData.touchDownPosition.y = 0;
                GameData.touchUpPosition = touch.position;
            }
        }

        if (Input.GetMouseButtonDown(0))
        {
            GameData.touchDownPosition = Input.mousePosition;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            GameData.touchDownPosition.x = GameData.touchDownPosition.y = 0;
            GameData.touchUpPosition = Input.mousePosition;
        }
    }

    public void switchWeapon(int index)
    {
        // bswitchW stays true only while the swap below runs.
        bswitchW = true;
        GUNS gunType = (GUNS)index;
        // GUNS.NULL still spawns weapons[index] but leaves curSelectedGun unchanged, so weapons
        // needs an entry at that index too.
        if (gunType != GUNS.NULL)
        {
            GameData.curSelectedGun = index;
        }

        // The old player is looked up before the new instance takes the name "_Player", so the
        // Destroy below targets the old one.
        GameObject xPlayer = GameObject.Find("_Player");

        playerController = GameObject.Find("PlayerController").transform;
        Transform cPlayerCtrlTrans = playerController.transform;
        Vector3 cPlayerCtrlRotation = playerController.eulerAngles;
        // Clears FingerEvent's accumulated rotation values for the new weapon.
        FingerEvent.xRotateValue = 0;
        FingerEvent.yRotateValue = 0;
        cPlayerCtrlTrans.eulerAngles = cPlayerCtrlRotation;

        GameObject newPlayer;
        // The new weapon model takes the old player's position and rotation.
        newPlayer = Instantiate(weapons[index], player.position, player.rotation) as GameObject;
        newPlayer.name = "_Player";
        player = newPlayer.transform;

        // Saved so Update can restore the controller's rotation if it has to find the controller
        // again.
        playerControllerRotation = playerController.rotation;
        Destroy(xPlayer.gameObject);

        if (gunType != GUNS.NULL)
        {
            // Only a real gun receives initPlay.
            newPlayer.BroadcastMessage("initPlay");
        }

        // Auto-loads an empty magazine from reserve: with 0 bullets, 3 clips and 30 per clip, the
        // gun gets 30 bullets and 2 clips are saved.
        if (GameData.gunBullets[GameData.curSelectedGun] == 0 && GameData.gunsBulletsClip[GameData.curSelectedGun] > 0)
        {
            GameData.gunBullets[GameData.curSelectedGun] = GameData.gunsBulletsPerClip[GameData.curSelectedGun];
            GameData.saveGunBulletsClip(GameData.curSelectedGun, GameData.gunsBulletsClip[GameData.curSelectedGun] - 1);
        }

        //init player position
        Transform xPlayerPos = GameObject.Find("PlayerObj").transform;
        newPlayer.transform.position = xPlayerPos.position;
        // Parenting under PlayerObj makes setPlayerPosition, which moves PlayerObj, carry the
        // player along.
        newPlayer.transform.parent = xPlayerPos;

        transform.position = Camera.mainCamera.transform.position;

        bswitchW = false;
    }

    /// <summary>
    /// set player position
    /// </summary>
    public void setPlayerPosition()
    {
        // The tag is built from the map number, so curMap 2 gives "PlayerPos2". At least one
        // object must carry it, or the indexing below fails.
        GameObject[] xPlayerPoss = GameObject.FindGameObjectsWithTag(string.Concat("PlayerPos", GameData.curMap));
        // The integer Random.Range excludes its maximum, so any of the tagged points can be
        // chosen.
        GameObject xPlayerPos = xPlayerPoss[Random.Range(0, xPlayerPoss.Length)];
        Transform playerObj = GameObject.Find("PlayerObj").transform;
        playerObj.position = xPlayerPos.transform.position;

        player.rotation = xPlayerPos.transform.rotation;
        playerController.rotation = player.rotation;
    }

    /// <summary>
    /// startGame
    /// </summary>
    void startGame()
    {
        // Falls back to the main gun when the current one is neither the selected main nor the
        // selected sub gun.
        if (GameData.curSelectedGun != GameData.curSelectedSubGun && GameData.curSelectedGun != GameData.curSelectedMainGun)
        {
            GameData.curSelectedGun = GameData.curSelectedMainGun;
        }

        GameData.ClearAll();

        // Positioning comes before switchWeapon because the new weapon copies the player's
        // rotation set here.
        setPlayerPosition();

        switchWeapon(GameData.curSelectedGun);

        // Row 0 of ArmorCP gates the bonus and row 2 supplies it: a row-2 value of 50 gives 150
        // life.
        int has = GameData.ArmorCP[0, GameData.curSelectedProps[1]];
        if (has > 0)
        {
            Player.lifeValue = 100 + GameData.ArmorCP[2, GameData.curSelectedProps[1]];
        }
        else
        {
            Player.lifeValue = 100;
        }

        Player.bGameOver = false;

        // Competitive and mixed modes share one broadcast; other modes broadcast nothing.
        switch (GameData.curMode)
        {
            case GameMode.ZombieMode:
                Messenger.Broadcast("CreateZombie");
                break;
            case GameMode.CompetitiveMode:
            case GameMode.MixedMode:
                Messenger.Broadcast("CreateGangstersOnMixedMode");
                break;
        }
    }

    public void FailLevel()
    {
        // Switching to GUNS.NULL removes the current gun model without changing the selected gun.
        Messenger<int>.Broadcast("switchWeapon", (int)GUNS.NULL);
        Messenger<string, int>.Broadcast("PopMsg", "Sorry! You Lost.", 2);
    }

    /// <summary>
    /// add coins by ad
    /// </summary>
    /// <param name="coins"></param>
    public void AddPointsByAds(string coins)
    {
        // int.Parse throws on a null or non-numeric string, so nothing is saved or shown in that
        // case.
        GameData.saveCoinCount(GameData.coinCount + int.Parse(coins));

        Messenger<string>.Broadcast("showMsg", string.Concat("Get ", coins, " coins"));

        Messenger.Broadcast("updateStoreData");
    }

    public void AddPointsByPay(string payitem)
    {
        // Matching is against enum member names, because concatenating an enum with a string
        // yields its name.
        if ((string.Empty + PAYITEM.mapcity).Equals(payitem) || (string.Empty + PAYITEM.mapdust).Equals(payitem)
            || (string.Empty + PAYITEM.mapstorehouse).Equals(payitem) || (string.Empty + PAYITEM.mapwharf).Equals(payitem))
        {
            Messenger.Broadcast("UnlockMapSuccess");
        }
        else if ((string.Empty + PAYITEM.m134gold).Equals(payitem)
            || (string.Empty + PAYITEM.mg3gold).Equals(payitem)
            || (string.Empty + PAYITEM.hk23gold).Equals(payitem)
            || (string.Empty + PAYITEM.starheavy).Equals(payitem)
            || (string.Empty + PAYITEM.akgold).Equals(payitem)
            || (string.Empty + PAYITEM.m4yin).Equals(payitem))
        {
            // The gun-unlock message depends on which screen is open.
            if (GameData.gameState == GameState.GAMETUIJIAN)
            {
                Messenger.Broadcast("UnlockTjGun");
            }
            else if (GameData.gameState == GameState.GAMERECOMMAND)
            {
                Messenger.Broadcast("UnlockRecommendGunSuccess");
            }
            else
            {
                Messenger.Broadcast("UnlockGunSuccess");
            }
        }
        else if ((string.Empty + PAYITEM.coins1w).Equals(payitem))
        {
            GameData.saveCoinCount(GameData.coinCount + 10000);
            // Fills the "$" placeholder in the success text with the amount added.
            Messenger<string>.Broadcast("showMsg", GameData.getCoinsSuccess.Replace("$", "10000"));
            Messenger.Broadcast("updateStoreData");
        }
        else if ((string.Empty + PAYITEM.coins25w).Equals(payitem))
        {
            GameData.saveCoinCount(GameData.coinCount + 25000);
            Messenger<string>.Broadcast("showMsg", GameData.getCoinsSuccess.Replace("$", "25000"));
            Messenger.Broadcast("updateStoreData");
        }
        else if ((string.Empty + PAYITEM.coins4w).Equals(payitem))
        {
            GameData.saveCoinCount(GameData.coinCount + 40000);
            Messenger<string>.Broadcast("showMsg", GameData.getCoinsSuccess.Replace("$", "40000"));
            Messenger.Broadcast("updateStoreData");
        }
        else if ((string.Empty + PAYITEM.coins68w).Equals(payitem))
        {
            GameData.saveCoinCount(GameData.coinCount + 68000);
            Messenger<string>.Broadcast("showMsg", GameData.getCoinsSuccess.Replace("$", "68000"));
            Messenger.Broadcast("updateStoreData");
        }
        else if ((string.Empty + PAYITEM.coins105w).Equals(payitem))
        {
            GameData.saveCoinCount(GameData.coinCount + 105000);
            Messenger<string>.Broadcast("showMsg", GameData.getCoinsSuccess.Replace("$", "105000"));
            Messenger.Broadcast("updateStoreData");
        }
        else if ((string.Empty + PAYITEM.allmaps).Equals(payitem))
        {
            Messenger.Broadcast("UnlockAllMapSuccess");
        }
        else if ((string.Empty + PAYITEM.radar).Equals(payitem))
        {
            GameData.saveBRadar(true);
            Messenger<GameState, EQUIPEDType>.Broadcast("ShowStoreEx", GameState.GAMEEQUIP, EQUIPEDType.RADAR);
        }

        // Runs after every call, whether or not payitem matched any branch.
        U3dCallAndroid.resetCoinsTmp();
    }

    public void ExitGame(string str)
    {
        // The string argument is not read.
        Application.Quit();
    }

    public void PlayHitWallEffect(Vector3 point)
    {
        // Each effect type is limited to one spawn per 0.2 s; requests inside that window are
        // dropped, not queued.
        if (Time.time - preHitWallEffect > 0.2F)
        {
            Instantiate(hitWallEffect, point, Camera.mainCamera.transform.rotation);
            preHitWallEffect = Time.time;
        }
    }

    public void PlayBloodOutEffect(Vector3 point)
    {
        if (Time.time - prebloodOutEffect > 0.2F)
        {
            Instantiate(bloodOutEffect, point, Camera.mainCamera.transform.rotation);
            prebloodOutEffect = Time.time;
        }
    }

    public void PlayPlayerBloodOutEffect(Vector3 point)
    {
        if (Time.time - prePlayerBloodOutEffect > 0.2F)
        {
            Instantiate(playerbloodOutEffect, point, Camera.mainCamera.transform.rotation);
            prePlayerBloodOutEffect = Time.time;
        }
    }

    private void CreateMap()
    {
        mapToMapPos();

        GameObject[] oldMaps = GameObject.FindGameObjectsWithTag("MAP");

        foreach (GameObject oldMap in oldMaps)
        {
            // Every object tagged MAP is removed before the new map is created.
            DestroyObject(oldMap.gameObject);
        }

        // curMap counts from 1, so map 1 uses maps[0].
        Instantiate(maps[GameData.curMap - 1]);
    }

    private void mapToMapPos()
    {
    }
}
