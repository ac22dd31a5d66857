/*
 * Runs the map selection screen and also handles the device back key for the whole game. Update
 * turns Escape into the close or back message of the screen named by GameData.gameState, except
 * while a tutorial is running. MapBtnResponse handles map picks, unlock and payment buttons, and
 * leaving the screen. UnlockMapSuccess and UnlockAllMapSuccess, reached by messages, save the
 * unlocks and update the buttons. ShowMap remembers the previous state so Back can return to it.
 */
using UnityEngine;

public class MapC : MonoBehaviour
{
    public GameObject mapObj;

    public GameObject backBtn;
    public GameObject enterBtn;

    /// <summary>
    /// State before the map opened; Back sends the store back to it.
    /// </summary>
    private GameState preState;

    public UISlicedSprite selectedMap;

    public GameObject unlockBtn;

    public UILabel mapName;

    public GameObject unlockAllMapsBtn;

    /// <summary>
    /// One-based number of the previewed map. It is kept between openings and can differ from
    /// GameData.curMap while a locked map is being looked at.
    /// </summary>
    private int selectMap = 1;


    // Use this for initialization
    void Start()
    {
        Messenger<string>.AddListener("MapBtnResponse", MapBtnResponse);
        Messenger<bool>.AddListener("ShowMap", ShowMap);
        Messenger.AddListener("UnlockMapSuccess", UnlockMapSuccess);
        Messenger.AddListener("UnlockAllMapSuccess", UnlockAllMapSuccess);
    }

    // Update is called once per frame
    void Update()
    {

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // The click message goes out before the tutorial check, so it is sent even when the
            // key press is then ignored.
            Messenger.Broadcast("buttonClick");

            if (Lead.bLead || Lead.bLead2)
            {
                return;
            }


            switch (GameData.gameState)
            {
                case GameState.GAMEPLAY:
                    Messenger<string>.Broadcast("ResponsePlayBtn", "BackBtn");
                    break;
                case GameState.GAMEMAP:
                    // On the map screen the back key asks to quit the game instead of going back.
                    Messenger<string>.Broadcast("MapBtnResponse", "ExitBtn");
                    break;
                case GameState.GAMERECOMMAND:
                    Messenger<string>.Broadcast("RecommendBtnResponse", "CloseBtn");
                    break;
                case GameState.GAMESETTING:
                    Messenger<string>.Broadcast("SettingBtnResponse", "CloseBtn");
                    break;
                case GameState.GAMEMODE:
                    Messenger<string>.Broadcast("ModeBtnResponse", "CloseBtn");
                    break;
                case GameState.GAMESWITCHWEAPONS:
                case GameState.GAMESHOP:
                case GameState.GAMEEQUIP:
                case GameState.GAMEPROFILE:
                    Messenger<string>.Broadcast("ResponseStoreBtn", "BackBtn");
                    break;
                case GameState.GAMEOVER:
                    Messenger<string>.Broadcast("ResponseGameOverBtn", "CBtn");
                    break;
                case GameState.GAMEPAUSE:
                    Messenger<string>.Broadcast("PauseBtnResponse", "CBtn");
                    break;
                default:
                    break;
            }


        }


    }

    public void MapBtnResponse(string btnname)
    {
        if ("FKBtn".Equals(btnname))
        {
            U3dCallAndroid.FeedBack();
        }
        else if ("EnterBtn".Equals(btnname))
        {
            mapObj.SetActiveRecursively(false);
            // Enter opens the store on the weapon screen, whatever state came before.
            Messenger<GameState>.Broadcast("ShowStore", GameState.GAMESWITCHWEAPONS);
        }
        else if ("BackBtn".Equals(btnname))
        {
            mapObj.SetActiveRecursively(false);
            Messenger<GameState>.Broadcast("ShowStore", preState);
        }
        else if (btnname.Equals("UnlockAllMapBtn"))
        {

            //unlock all
            U3dCallAndroid.openPay("" + PAYITEM.allmaps);


        }
        else if (btnname.Equals("ExitBtn"))
        {
            //quit game
            U3dCallAndroid.OpenExitDialog();
        }
        else if (btnname.StartsWith("mapBtn"))
        {
            // The text after "mapBtn" must parse as an integer, or int.Parse throws. For example,
            // "mapBtn3" gives map 3, which is index 2 in the zero-based arrays.
            int mapNumber = int.Parse(btnname.Replace("mapBtn", string.Empty));

            //激活将当前地图设置为默认
            if (GameData.mapBActivate[mapNumber - 1])
            {
                // Only an unlocked map becomes current; a locked one is shown for preview along
                // with the unlock button.
                GameData.curMap = mapNumber;
            }

            selectMap = mapNumber;


            selectedMap.spriteName = "map" + selectMap;

            if (GameData.mapBActivate[selectMap - 1])
            {
                unlockBtn.SetActiveRecursively(false);
            }
            else
            {
                unlockBtn.SetActiveRecursively(true);
            }
            mapName.text = GameData.mapNames[selectMap - 1];
        }
        else if (btnname.StartsWith("UnlockBtn"))
        {
            switch (selectMap)
            {
                // Map 1 is unlocked at once, maps 2 to 5 each open their own payment item, and any
                // other number does nothing.
                case 1:
                    UnlockMapSuccess();
                    break;
                case 2:

                    U3dCallAndroid.openPay("" + PAYITEM.mapcity);
                    break;
                case 3:

                    U3dCallAndroid.openPay("" + PAYITEM.mapstorehouse);

                    break;
                case 4:

                    U3dCallAndroid.openPay("" + PAYITEM.mapdust);
                    break;
                case 5:

                    U3dCallAndroid.openPay("" + PAYITEM.mapwharf);

                    break;

            }

        }
    }


    public void UnlockMapSuccess()
    {
        // Unlocking also makes the previewed map current and saves its flag.
        GameData.curMap = selectMap;
        GameData.saveMapBActivate(selectMap - 1, true);

        unlockBtn.SetActiveRecursively(false);

        Messenger<string>.Broadcast("showMsg", GameData.unlockSuccess);

        // The unlock-all button shows only while maps 2 to 5 are all locked; unlocking any one of
        // them hides it.
        if (!GameData.mapBActivate[1] && !GameData.mapBActivate[2] && !GameData.mapBActivate[3] && !GameData.mapBActivate[4])
        {
            unlockAllMapsBtn.SetActiveRecursively(true);
        }
        else
        {
            unlockAllMapsBtn.SetActiveRecursively(false);
        }
    }

    public void UnlockAllMapSuccess()
    {
        GameData.curMap = selectMap;
        // All five flags are saved.
        GameData.saveMapBActivate(0, true);
        GameData.saveMapBActivate(1, true);
        GameData.saveMapBActivate(2, true);
        GameData.saveMapBActivate(3, true);
        GameData.saveMapBActivate(4, true);

        unlockBtn.SetActiveRecursively(false);

        Messenger<string>.Broadcast("showMsg", GameData.unlockSuccess2);
        if (!GameData.mapBActivate[1] && !GameData.mapBActivate[2] && !GameData.mapBActivate[3] && !GameData.mapBActivate[4])
        {
            unlockAllMapsBtn.SetActiveRecursively(true);
        }
        else
        {
            unlockAllMapsBtn.SetActiveRecursively(false);
        }
    }

    public void ShowMap(bool bBack)
    {
        preState = GameData.gameState;
        GameData.gameState = GameState.GAMEMAP;
        mapObj.SetActiveRecursively(true);
        selectedMap.spriteName = "map" + selectMap;

        Debug.Log(GameData.mapBActivate[selectMap - 1]);
        // When bBack is true the screen offers Back to the previous state; when false it offers
        // Enter, which opens the weapon store.
        if (bBack)
        {
            backBtn.SetActiveRecursively(true);
            enterBtn.SetActiveRecursively(false);
        }
        else
        {
            backBtn.SetActiveRecursively(false);
            enterBtn.SetActiveRecursively(true);
        }

        if (GameData.mapBActivate[selectMap - 1])
        {
            unlockBtn.SetActiveRecursively(false);
        }
        else
        {
            unlockBtn.SetActiveRecursively(true);
        }
        mapName.text = GameData.mapNames[selectMap - 1];

        if (!GameData.mapBActivate[1] && !GameData.mapBActivate[2] && !GameData.mapBActivate[3] && !GameData.mapBActivate[4])
        {
            unlockAllMapsBtn.SetActiveRecursively(true);
        }
        else
        {
            unlockAllMapsBtn.SetActiveRecursively(false);
        }
    }
}
