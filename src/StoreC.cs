/*
 * Runs a four-panel store screen (shop, equipment, weapons and profile), switching panels by
 * writing GameData.gameState and turning child objects on and off. Start subscribes the handlers
 * to Messenger events. ShowStore is the central entry: it records the previous state in
 * preGameState, activates the store and calls the matching panel code. ResponseStoreBtn takes
 * every button name, handles the global buttons first, then passes the name to the handler of
 * whichever panel is current. Purchases go through GameData.Buy, BuyByST or the GameData save
 * methods, after which updateStoreData refreshes the coin and stone labels. Weapon browsing keeps
 * a position, startPos, into the index list chosen by the static wpType, while bEquipedGun and
 * preGameState decide where equipping a gun or going back leads.
 */
using UnityEngine;

public class StoreC : MonoBehaviour
{
    /// <summary>
    /// Root of the store UI. Each of the four panel objects below is turned on by its own state
    /// (GAMESHOP, GAMEEQUIP, GAMESWITCHWEAPONS, GAMEPROFILE), with the other three turned off.
    /// </summary>
    public GameObject storesObj;
    public GameObject wpObj;
    public GameObject shopObj;
    public GameObject equipedTabObj;
    public GameObject profile;

    /// <summary>
    /// Mode icon whose sprite updateStoreData picks from GameData.curMode. A mode outside the three
    /// handled cases leaves the previous sprite in place.
    /// </summary>
    public UISlicedSprite ssMode;
    public UISprite[] wpBgs;
    /// <summary>
    /// The page slots of the weapon browser, at least countInPage of them. wps[1] also serves as
    /// the size reference for sXScale2 in Start.
    /// </summary>
    public UISprite[] wps;

    /// <summary>
    /// Large preview of the selected gun. Its scale in the scene is the reference size for sXScale
    /// and sYScale.
    /// </summary>
    public UISprite mainwp;
    /// <summary>
    /// Position in the active weapon list of the first page slot; the selected gun sits one step
    /// further on. The paging buttons move it, the category buttons reset it to 0, and
    /// ShowStoreEquipedWeapon and the GAMESWITCHWEAPONS branch of ShowStore preset it before
    /// ShowWeapons reads it.
    /// </summary>
    int startPos = 0;
    public UILabel dmg;
    public UISlider dmgSlider;
    public UILabel frate;
    public UILabel reload;
    public UILabel cip;
    public UILabel clipr;
    /// <summary>
    /// Lit and unlit level markers, indexed 0 to MaxGunLevel − 1 by ShowWeapons, so both arrays
    /// need at least GameData.MaxGunLevel entries.
    /// </summary>
    public GameObject[] stars;
    public GameObject[]  unstars;

    public GameObject equipBtnObj;
    public GameObject buyBulletBtnObj;
    public GameObject unlockBtnObj;
    public GameObject unlockBtnObj2;
    public GameObject unlock2BtnObj;
    public GameObject upgradeBtnObj;

    public GameObject equipedObj;
    public UILabel unlockCoins;
    public UILabel unlockSoulStone;
    public UILabel coins;
    public UILabel soulStone;
    public UILabel upgrade;
    public GameObject[] leftItemsBtn;
    public UILabel bulletsCoins;
    public UILabel gunName;

    /// <summary>
    /// Each list holds gun indices into GameData.wpSpriteNames and the per-gun GameData arrays. The
    /// order of a list is the order in which the browser pages through it.
    /// </summary>
    int[] wpRifleIndex = { 0, 1, 6, 7, 8, 9,10 };
    public static int[] wpSniperIndex = {4,15,16,17};
    int[] wpShotgunIndex = {5,19};
    int[] wpHeavyMachineGunIndex = { 2, 14, 3, 13,12,11,18 };
    int[] wpHandGunIndex = {20, 21 };
    int countInPage = 3;
    /// <summary>
    /// mainGunIndex is the rifle list followed by the heavy-machine-gun list. subGunIndex is the
    /// sniper, shotgun and handgun lists in turn. The EquipBtn handler uses membership in
    /// mainGunIndex to decide whether a gun fills the main slot or the sub slot.
    /// </summary>
    public static int[] mainGunIndex = { 0, 1, 6, 7, 8, 9, 10, 2, 14, 3, 13, 12, 11, 18 };
    public static int[] subGunIndex = { 4, 15,16,17,5, 19, 20, 21 };

    /// <summary>
    /// Length of the list that startPos currently walks. ResponseWeapponsBtn recomputes it before
    /// every paging step so the wrap-around matches the active category.
    /// </summary>
    int itemAllCount = 0;
    int weaponsCount = 5;

    /// <summary>
    /// Gun index of the gun shown in mainwp. ShowWeapons writes it, and the unlock, equip, bullet
    /// and upgrade handlers and UnlockGunSuccess all act on whatever gun it names at that moment.
    /// </summary>
    public static int curSelectWP = 4;
    /// <summary>
    /// Selects which index list startPos and the page slots refer to. It must be set before
    /// ShowWeapons runs.
    /// </summary>
    public static WPType wpType = WPType.ALLWP;

    /// <summary>
    /// The game state that was current before the latest ShowStore call. EquipBtn and BackBtn read
    /// it to decide where to return, and ShowStore reads it to decide whether to broadcast
    /// ShowTuiJian.
    /// </summary>
    public static GameState preGameState;
    /// <summary>
    /// Labels for the item list on the equipment panel. The gloves, armor and grenade categories
    /// fill entries 0 to 2 from the columns of their tables, while the single-item categories use
    /// only entry 0.
    /// </summary>
    public UILabel[] pCount;
    public UILabel[] pDesc;
    public UILabel[] pName;
    public UILabel[] pPrice;
    public GameObject buyBtn1;
    public GameObject buyBtn2;
    public UISprite[] pSprite;
    /// <summary>
    /// Eight equipped-item slots with a matching empty label each. Slots 0–4 hold gloves, armor,
    /// medical, grenade and decoy, slot 5 the main gun, slot 6 the sub gun and slot 7 the radar.
    /// </summary>
    public UISprite[] equipedSprite;
    public UILabel[] emptyLabel;

    /// <summary>
    /// Category listed on the equipment panel. ShowStoreEx and the Item buttons set it, and
    /// buyProps and equipProps branch on it, so it must match the rows on screen when a Buy or
    /// Equip button is pressed.
    /// </summary>
    EQUIPEDType equipedType = EQUIPEDType.GRENADE;
    public GameObject item2Obj;
    public GameObject item3Obj;
    public UILabel[] buyCount;
    public GameObject[] equipBtns;

    /// <summary>
    /// True while the weapons panel is open to pick a gun for an equipment slot. In that mode
    /// ShowWeapons shows only left buttons 6 and 7, and EquipBtn leaves the weapons panel
    /// afterwards. Equipping, Play and Back clear it.
    /// </summary>
    public static bool bEquipedGun = false;
    // Use this for initialization
    void Start()
    {
        // These subscriptions are the only entry points from outside the panel. Each event name
        // must match the one the broadcaster uses.
        Messenger<GameState>.AddListener("ShowStore", ShowStore);
        Messenger<GameState, EQUIPEDType>.AddListener("ShowStoreEx", ShowStoreEx);
        Messenger<WPType>.AddListener("ShowStoreEquipedWeapon", ShowStoreEquipedWeapon);
        Messenger<string>.AddListener("ResponseStoreBtn", ResponseStoreBtn);
        Messenger.AddListener("UnlockGunSuccess", UnlockGunSuccess);
        Messenger.AddListener("updateStoreData", updateStoreData);
        itemAllCount = GameData.wpSpriteNames.Length;
        // Scale per atlas pixel, taken from the ak47_gold sprite. ShowWeapons multiplies each gun
        // sprite's pixel size by it, so every gun keeps its relative size. For example, a scene
        // width of 300 over an inner width of 150 gives 2, and a 120-pixel-wide gun is then drawn
        // at 240. The weapons panel needs these set first; if left at zero, every sprite is scaled
        // to nothing.
        sXScale = mainwp.gameObject.transform.localScale.x
                          / mainwp.atlas.GetSprite("ak47_gold").inner.width;
        sYScale = mainwp.gameObject.transform.localScale.y
                         / mainwp.atlas.GetSprite("ak47_gold").inner.height;
        // Same ratio for the smaller page slots. It is measured on wps[1] and applied to all three
        // slots.
        sXScale2 = wps[1].gameObject.transform.localScale.x
                        / mainwp.atlas.GetSprite("ak47_gold").inner.width;
        sYScale2 = wps[1].gameObject.transform.localScale.y
                        / mainwp.atlas.GetSprite("ak47_gold").inner.height;
    }

    // Update is called once per frame

    void Update()
    {

    }

    /// <summary>
    /// Refreshes the currency labels and the mode icon. Nearly every purchase path calls it
    /// afterwards, so the header stays in step with GameData. The soul stone label shows element 6
    /// of GameData.mineralCount.
    /// </summary>
    void updateStoreData()
    {
        coins.text = "" + GameData.coinCount;
        soulStone.text = "" + GameData.mineralCount[6];
        switch (GameData.curMode)
        {
            case GameMode.CompetitiveMode:
                ssMode.spriteName = "modec";
                break;
            case GameMode.MixedMode:
                ssMode.spriteName = "modem";
                break;
            case GameMode.ZombieMode:
                ssMode.spriteName = "modez";
                break;
        }        
    }

    public  void ShowStoreEx(GameState gameState, EQUIPEDType equipedType)
    {
        // Setting the category and the flag before ShowStore matters, because ShowStore, when the
        // state is GAMEEQUIP, goes straight to ShowEquiped, which reads equipedType.
        bEquipedGun = true;
        preGameState = GameData.gameState;
        this.equipedType = equipedType;
        ShowStore(gameState);
    }

    public  void ShowStoreEquipedWeapon(WPType wType)
    {
        // ShowWeapons reads startPos, so it must be set before the ShowStore call below. While
        // Lead.bLead is set, the page starts at the last position of the sub-gun list, and the
        // selection then wraps to the list's first entry.
        if (Lead.bLead)
        {
            startPos=subGunIndex.Length-1;
        }
        else
        {
            startPos = 0;
        }
        Debug.Log(startPos);
     
        bEquipedGun = true;
        preGameState = GameData.gameState;
        // wpType must also be in place before ShowStore, because the weapons panel is drawn inside
        // that call. When opened from the equipment panel's Item6Btn or Item7Btn, this limits
        // browsing to the main or sub list.
        StoreC.wpType = wType;
        ShowStore(GameState.GAMESWITCHWEAPONS);
    }

    public void ShowStore(GameState gameState)
    {
        // Broadcasts ShowNextLead2 at most once per true value of Lead.bFirstLead2, because the
        // flag is cleared right after the broadcast.
        if (Lead.bLead2&&!Lead.bLead&&Lead.bFirstLead2)
        {
            Messenger.Broadcast("ShowNextLead2");
            Lead.bFirstLead2 = false;
        }
        // Captured before gameState is overwritten, so a call from the equipment panel leaves
        // preGameState at GAMEEQUIP. The EquipBtn handler later returns there through
        // ShowStore(preGameState).
        preGameState = GameData.gameState;
        storesObj.SetActiveRecursively(true);
        GameData.gameState = gameState;

        switch (GameData.gameState)
        {
            case GameState.GAMESHOP:
                wpObj.SetActiveRecursively(false);
                equipedTabObj.SetActiveRecursively(false);
                shopObj.SetActiveRecursively(true);
                profile.SetActiveRecursively(false);
                // bBank picks which shop sub-panel opens first. The item1 and item2 buttons in
                // ResponseShopBtn swap the sub-panels later without changing bBank.
                if (bBank)
                {
                    bank.SetActiveRecursively(true);
                    suite.SetActiveRecursively(false);
                }
                else
                {
                    bank.SetActiveRecursively(false);
                    suite.SetActiveRecursively(true);
                }

                // One label per suite. GameData.suitePrice needs at least as many entries as
                // suitePrice has labels, and the same indices 0–5 are charged by the suite buy
                // buttons.
                for (int i = 0; i < suitePrice.Length; i++)
                {
                    suitePrice[i].text = "" + GameData.suitePrice[i] + GameData.coinstr;
                }
                break;

            case GameState.GAMEEQUIP:
                ShowEquiped();
                break;

            case GameState.GAMESWITCHWEAPONS:
                // While Lead.bLead is set and all weapons are listed, the page starts at 6. The
                // middle slot then shows wpSpriteNames[7], whatever startPos held before.
                if (Lead.bLead)
                {
                    if (StoreC.wpType == WPType.ALLWP)
                    {
                        startPos = 6;
                    }
                }
               
                ShowWeapons();
                break;

            case GameState.GAMEPROFILE:
                // While Lead.bLead is set, the amount box is forced to 100. Otherwise it is
                // refilled from GameData.inputCoins only when empty, so a number the player typed
                // earlier survives reopening the profile.
                if (Lead.bLead)
                {
                    defenseInput.label.text = "100";
                }
                else
                {
                    if (string.Empty.Equals(defenseInput.label.text))
                    {
                        defenseInput.label.text = GameData.inputCoins;
                    }
                }
                wpObj.SetActiveRecursively(false);
                equipedTabObj.SetActiveRecursively(false);
                shopObj.SetActiveRecursively(false);
                profile.SetActiveRecursively(true);
                //CompetitiveMode
                defense.text = "" + GameData.defensePower;
                // Each figure follows its caption string. Array entries 0 to 3 are read in the
                // order win, lost, kill, headshot, and the same layout is used for the mixed mode
                // line below.
                competitiveMode.text = GameData.win + GameData.competitiveMode[0] + " "
                                                      + GameData.lost + GameData.competitiveMode[1] + " "
                                                      + GameData.kill + GameData.competitiveMode[2] + " "
                                                      + GameData.headshot + GameData.competitiveMode[3];

                mixedMode.text = GameData.win + GameData.mixedMode[0] + " "
                                                + GameData.lost + GameData.mixedMode[1] + " "
                                                + GameData.kill + GameData.mixedMode[2] + " "
                                                + GameData.headshot + GameData.mixedMode[3];
                //ZombieMode
                zombieMode.text = GameData.mapNames[0] + " Lv." + GameData.mapLv[0] + " "
                                 + GameData.mapNames[1] + " Lv." + GameData.mapLv[1] + " "
                                 + GameData.mapNames[2] + " Lv." + GameData.mapLv[2] + "\r\n"
                                 + GameData.mapNames[3] + " Lv." + GameData.mapLv[3] + " "
                                 + GameData.mapNames[4] + " Lv." + GameData.mapLv[4];

                for (int i = 0; i < oresCount.Length; i++)
                {
                    oresCount[i].text = "" + GameData.mineralCount[i];
                }
                // GameData.curMap is used as one-based here: map 1 reads mapLv[0] and mapNames[0],
                // so the value must be at least 1 on this panel. The $ placeholder receives that
                // map level.
                defense2.text = GameData.adddefense2.Replace("$", "" + GameData.mapLv[GameData.curMap-1]);
                // For example, with the current map at level 2, hitDamage = 2.5 × (2 × 2 × 2.25 + 4) =
                // 2.5 × 13 = 32.5.
                float hitDamage = 2.5f * (GameData.mapLv[GameData.curMap - 1] * GameData.mapLv[GameData.curMap - 1] * 2.25f + 4);
                // The template uses single letters as placeholders. They are replaced in sequence,
                // so the map name goes in last, after the figures.
                defense2.text = defense2.text.Replace("A", "" + hitDamage);
                // Each coin of defense power divides the figure further. For example, with defense
                // 2000 the divisor is 0.0005 × 2000 + 1 = 2, so hitDamage 32.5 gives 16.25.
                float damageTaken = hitDamage / (0.0005f * GameData.defensePower + 1);
                defense2.text = defense2.text.Replace("C", "" + damageTaken);
                defense2.text = defense2.text.Replace("S", GameData.mapNames[GameData.curMap - 1]);
                // The extra line appears only at 20 or more. It shows how much defense would bring
                // the result to 15. For example, hitDamage 50 gives (50 / 15 − 1) × 2000 ≈ 4666.7.
                if (damageTaken >= 20)
                {
                    // This solves hitDamage / (0.0005 × d + 1) = 15 for the defense d, which gives
                    // d = (hitDamage / 15 − 1) / 0.0005, the same as multiplying by 2000. The D
                    // placeholder receives d, and X receives the target 15.
                    float defenseNeeded = (hitDamage / 15f - 1) * 2000;
                    defense3.text = GameData.adddefense3.Replace("D", "" + defenseNeeded);
                    defense3.text = defense3.text.Replace("X", "" + (15));
                }
                else
                {
                    defense3.gameObject.SetActiveRecursively(false);
                }
                 
                break;
        }
        // Runs on every ShowStore call, so the header is current whichever panel was opened.
        updateStoreData();
        // ShowTuiJian is broadcast only when the store is entered from the map, game-over or pause
        // states. It is not broadcast when switching between panels inside the store.
        if (preGameState == GameState.GAMEMAP || preGameState == GameState.GAMEOVER || preGameState == GameState.GAMEPAUSE)
        {
            Messenger.Broadcast("ShowTuiJian");
        }       
    }

    /// <summary>
    /// Fills one equipped slot from a CP table, whose row 0 holds owned counts per variant and
    /// whose row 1 is passed to Buy as the price. If the remembered variant is still owned, it is
    /// shown. Otherwise the first owned variant is shown and written back into
    /// GameData.curSelectedProps. If no variant is owned, the empty message appears instead. The
    /// sprite name is the enum name plus the one-based variant, so Gloves variant 1 becomes
    /// "Gloves2".
    /// </summary>
    void ShowEquipedItem(int spriteIndex, PropsClassify propC, int[,] CP, int count)
    {
        string pname = "" + propC;
        if (GameData.curSelectedProps[(int)propC] != -1 && CP[0, GameData.curSelectedProps[(int)propC]] > 0)
        {
            equipedSprite[spriteIndex].gameObject.SetActiveRecursively(true);
            equipedSprite[spriteIndex].spriteName = pname + (GameData.curSelectedProps[(int)propC]+1).ToString();
            emptyLabel[spriteIndex].gameObject.SetActiveRecursively(false);
        }
        else
        {
            int i = 0;
            for (; i < count; i++)
            {
                if (CP[0, i] > 0)
                {
                    equipedSprite[spriteIndex].gameObject.SetActiveRecursively(true);
                    equipedSprite[spriteIndex].spriteName = pname + (i + 1);
                    emptyLabel[spriteIndex].gameObject.SetActiveRecursively(false);
                    GameData.curSelectedProps[(int)propC] = i;
                    break;
                }
            }
            // The loop ends with i equal to count only when no variant had a positive count,
            // because a hit breaks out early.
            if (i >= count)
            {
                equipedSprite[spriteIndex].gameObject.SetActiveRecursively(false);
                emptyLabel[spriteIndex].text = GameData.noPropsStr[(int)propC];
                emptyLabel[spriteIndex].gameObject.SetActiveRecursively(true);              
            }
        }
    }
    /// <summary>
    /// Sets the state directly, without going through ShowStore, so preGameState is left as it was.
    /// It draws the eight equipped slots and then the buy and equip list for equipedType. The slot
    /// calls may change GameData.curSelectedProps as a side effect.
    /// </summary>
    public void ShowEquiped()
    {
        GameData.gameState = GameState.GAMEEQUIP;
        wpObj.SetActiveRecursively(false);
        equipedTabObj.SetActiveRecursively(true);
        shopObj.SetActiveRecursively(false);
        profile.SetActiveRecursively(false);

        ShowEquipedItem(0, PropsClassify.Gloves, GameData.GlovesCP, 3);
        ShowEquipedItem(1, PropsClassify.Armor, GameData.ArmorCP, 3);
        ShowEquipedItem(2, PropsClassify.Medical, GameData.MedicalCP, 1);
        ShowEquipedItem(3, PropsClassify.Grenade, GameData.GrenadeCP, 3);
        ShowEquipedItem(4, PropsClassify.Decoy, GameData.DecoyCP, 1);


        // A negative index means no gun is chosen. Otherwise it indexes wpSpriteNames. Messages 0,
        // 1 and 2 of noMainSubGun cover the main gun, sub gun and radar slots.
        if (GameData.curSelectedMainGun >= 0)
        {
            equipedSprite[5].gameObject.SetActiveRecursively(true);
            equipedSprite[5].spriteName = GameData.wpSpriteNames[GameData.curSelectedMainGun];
            emptyLabel[5].gameObject.SetActiveRecursively(false);
        }
        else
        {
            equipedSprite[5].gameObject.SetActiveRecursively(false);
            emptyLabel[5].text = GameData.noMainSubGun[0];
            emptyLabel[5].gameObject.SetActiveRecursively(true);
        }

        if (GameData.curSelectedSubGun >= 0)
        {
            equipedSprite[6].gameObject.SetActiveRecursively(true);
            equipedSprite[6].spriteName = GameData.wpSpriteNames[GameData.curSelectedSubGun];
            emptyLabel[6].gameObject.SetActiveRecursively(false);
        }
        else
        {
            equipedSprite[6].gameObject.SetActiveRecursively(false);
            emptyLabel[6].text = GameData.noMainSubGun[1];
            emptyLabel[6].gameObject.SetActiveRecursively(true);
        }

        if (GameData.bRadar)
        {
            equipedSprite[7].gameObject.SetActiveRecursively(true);          
            emptyLabel[7].gameObject.SetActiveRecursively(false);
        }
        else
        {
            equipedSprite[7].gameObject.SetActiveRecursively(false);
            emptyLabel[7].text = GameData.noMainSubGun[2];
            emptyLabel[7].gameObject.SetActiveRecursively(true);
        }

        // The three-variant categories fill row i from column i of their CP and Classify tables.
        // The single-item categories rewrite entry 0 on every pass, so the extra passes change
        // nothing further.
        for (int i = 0; i < pCount.Length; i++)
        {
            switch (equipedType)
            {
                case EQUIPEDType.GRENADE:
                    buyBtn1.SetActiveRecursively(true);
                    buyBtn2.SetActiveRecursively(false);
                    pCount[i].text = GameData.count + GameData.GrenadeCP[0, i];
                    // Shows five times the unit price with an X5 caption, matching buyProps, which
                    // passes 5 to GameData.Buy for grenades. For example, a unit price of 40 is
                    // shown as 200.
                    pPrice[i].text = "" + GameData.GrenadeCP[1, i]*5;
                    pName[i].text = GameData.GrenadeClassify[0, i];
                    pDesc[i].text = GameData.GrenadeClassify[1, i];
                    pSprite[i].spriteName = PropsClassify.Grenade + ""+(i+1);
                    item2Obj.SetActiveRecursively(true);
                    item3Obj.SetActiveRecursively(true);                  
                    buyCount[i].text =" X5\r\n"+GameData.buy;
                    break;

                case EQUIPEDType.ARMOR:
                    buyBtn1.SetActiveRecursively(true);
                    buyBtn2.SetActiveRecursively(false);
                    pCount[i].text = GameData.count + GameData.ArmorCP[0, i];
                    pPrice[i].text = "" + GameData.ArmorCP[1, i];
                    pName[i].text = GameData.ArmorClassify[0, i];
                    pDesc[i].text = GameData.ArmorClassify[1, i];
                    pSprite[i].spriteName = PropsClassify.Armor + "" + (i + 1);
                    item2Obj.SetActiveRecursively(true);
                    item3Obj.SetActiveRecursively(true);
                    buyCount[i].text = " X1\r\n"+ GameData.buy; 
                    break;

                case EQUIPEDType.GLOVES:
                    buyBtn1.SetActiveRecursively(true);
                    buyBtn2.SetActiveRecursively(false);
                    pCount[i].text = GameData.count + GameData.GlovesCP[0, i];
                    pPrice[i].text = "" + GameData.GlovesCP[1, i];
                    pName[i].text = GameData.GlovesClassify[0, i];
                    pDesc[i].text = GameData.GlovesClassify[1, i];
                    pSprite[i].spriteName = PropsClassify.Gloves + "" + (i + 1);
                    item2Obj.SetActiveRecursively(true);
                    item3Obj.SetActiveRecursively(true);
                    buyCount[i].text = " X1\r\n" + GameData.buy; 
                    break;

                case EQUIPEDType.MEDICAL:
                    buyBtn1.SetActiveRecursively(true);
                    buyBtn2.SetActiveRecursively(false);
                    pCount[0].text = GameData.count + GameData.MedicalCP[0, 0];
                    pPrice[0].text = "" + (GameData.MedicalCP[1, 0]*5);
                    pName[0].text = GameData.MedicalClassify[0, 0];
                    pDesc[0].text = GameData.MedicalClassify[1, 0];
                    // The leading empty string makes the whole expression string concatenation,
                    // giving "Medical1". Written as PropsClassify.Medical + 1 first, C# would add
                    // 1 to the enum value instead.
                    pSprite[0].spriteName = "" + PropsClassify.Medical + 1; 
                    item2Obj.SetActiveRecursively(false);
                    item3Obj.SetActiveRecursively(false);
                    buyCount[0].text = " X5\r\n" + GameData.buy; 
                    foreach (GameObject item in equipBtns)
                    {
                        item.SetActiveRecursively(false);
                    }
                    break;

                case EQUIPEDType.DECOY:
                    buyBtn1.SetActiveRecursively(true);
                    buyBtn2.SetActiveRecursively(false);
                    pCount[0].text = GameData.count + GameData.DecoyCP[0, 0];
                    pPrice[0].text = "" + GameData.DecoyCP[1, 0];
                    pName[0].text = GameData.DecoyClassify[0, 0];
                    pDesc[0].text = GameData.DecoyClassify[1, 0];
                    pSprite[0].spriteName = "" + PropsClassify.Decoy + 1;
                    item2Obj.SetActiveRecursively(false);
                    item3Obj.SetActiveRecursively(false);
                    buyCount[0].text = " X1\r\n" + GameData.buy; 
                    foreach (GameObject item in equipBtns)
                    {
                        item.SetActiveRecursively(false);
                    }
                    break;
                case EQUIPEDType.RADAR:
                    // Radar ownership is a single bool, so the count is shown as 1 or 0. Its buy
                    // button (buyBtn2) appears only while it is not owned, and buying it goes
                    // through the payment call in buyProps, not through GameData.Buy.
                    if (GameData.bRadar)
                    {
                        pCount[0].text = GameData.count + 1; 
                        buyBtn2.SetActiveRecursively(false);
                    }
                    else
                    {
                        pCount[0].text = GameData.count + 0;
                        buyBtn2.SetActiveRecursively(true);
                    }
                    buyBtn1.SetActiveRecursively(false);
                    pName[0].text = GameData.radar;
                    pDesc[0].text = GameData.radarDesc;
                    pSprite[0].spriteName ="radar"; 
                    item2Obj.SetActiveRecursively(false);
                    item3Obj.SetActiveRecursively(false);
                    buyCount[0].text =""+ GameData.buy;
                    foreach (GameObject item in equipBtns)
                    {
                        item.SetActiveRecursively(false);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Maps equipment panel button names to actions. The Buy and Equip buttons numbered 1 to 3 pass
    /// variant index 0 to 2, and Item6Btn and Item7Btn switch to the weapons panel in picking mode
    /// for the main or sub slot.
    /// </summary>
    public void ResponseEquipedBtn(string btnname)
    {
        if ("Item1Btn".Equals(btnname))
        {
            equipedType = EQUIPEDType.GLOVES;
            ShowEquiped();
        }
        else if ("Item2Btn".Equals(btnname))
        {
            equipedType = EQUIPEDType.ARMOR;
            ShowEquiped();
        }
        else if ("Item3Btn".Equals(btnname))
        {
            equipedType = EQUIPEDType.MEDICAL;
            ShowEquiped();
        }
        else if ("Item4Btn".Equals(btnname))
        {
            equipedType =EQUIPEDType.GRENADE;
            ShowEquiped();
        }
        else if ("Item5Btn".Equals(btnname))
        {
            equipedType = EQUIPEDType.DECOY;
            ShowEquiped();
        }
        else if ("Item6Btn".Equals(btnname))
        {
            ShowStoreEquipedWeapon(WPType.MAINGUN);
        }
        else if ("Item7Btn".Equals(btnname))
        {
            ShowStoreEquipedWeapon(WPType.SUBGUN);
        }
        else if ("Item8Btn".Equals(btnname))
        {
            equipedType = EQUIPEDType.RADAR;
            ShowEquiped();
        }
        else if ("BuyBtn1".Equals(btnname))
        {
            buyProps(0);
        }
        else if ("BuyBtn2".Equals(btnname))
        {
            buyProps(1);
        }
        else if ("BuyBtn3".Equals(btnname))
        {
            buyProps(2);
        }
        else if ("EquipBtn1".Equals(btnname))
        {
            equipProps(0);
        }
        else if ("EquipBtn2".Equals(btnname))
        {
            equipProps(1);
        }
        else if ("EquipBtn3".Equals(btnname))
        {
            equipProps(2);
        }
    }

    /// <summary>
    /// Stores the choice even when none of that variant is owned and shows a message. The redraw
    /// through ShowStore then passes through ShowEquipedItem, which moves the selection to the
    /// first owned variant. For example, choosing grenade 3 with 0 owned but 2 of grenade 1 ends
    /// with grenade 1 equipped. Categories other than grenade, armor and gloves do nothing here.
    /// Because this goes through ShowStore, preGameState is GAMEEQUIP afterwards.
    /// </summary>
    void equipProps(int pi)
    {
        switch (equipedType)
        {
            case EQUIPEDType.GRENADE:
                GameData.curSelectedProps[(int)PropsClassify.Grenade] = pi;
                if (GameData.GrenadeCP[0,pi]<=0)
                {
                    Messenger<string>.Broadcast("showMsg", GameData.nostr +GameData.GrenadeClassify[0,pi]);
                }
                ShowStore(GameState.GAMEEQUIP);
                break;

            case EQUIPEDType.ARMOR:
                GameData.curSelectedProps[(int)PropsClassify.Armor] = pi;
                if (GameData.ArmorCP[0, pi] <= 0)
                {
                    Messenger<string>.Broadcast("showMsg", GameData.nostr + GameData.ArmorClassify[0, pi]);
                }
                ShowStore(GameState.GAMEEQUIP);
                break;

            case EQUIPEDType.GLOVES:
                GameData.curSelectedProps[(int)PropsClassify.Gloves] = pi;
                if (GameData.GlovesCP[0, pi] <= 0)
                {
                    Messenger<string>.Broadcast("showMsg", GameData.nostr + GameData.GlovesClassify[0, pi]);
                }
                ShowStore(GameState.GAMEEQUIP);
                break;
        }
    }

    /// <summary>
    /// GameData.Buy returns the quantity gained, and 0 means nothing was bought. The new count is
    /// the old count from row 0 plus that quantity, written through savePropCount. The closing
    /// ShowStore call redraws the counts whether or not the purchase went through.
    /// </summary>
    void buyProps(int pi)
    {
        int i = 0;
        switch (equipedType)
        {
            case EQUIPEDType.GRENADE:
                i = GameData.Buy(5, GameData.GrenadeCP[1, pi]);
                if (i != 0)
                {
                    GameData.savePropCount((int)PropsClassify.Grenade, pi,GameData.GrenadeCP[0, pi] +i,true);
                    updateStoreData();
                }
                break;

            case EQUIPEDType.ARMOR:
               i=  GameData.Buy(1, GameData.ArmorCP[1, pi]);
               if (i!=0)
               {
                   GameData.savePropCount((int)PropsClassify.Armor, pi, GameData.ArmorCP[0, pi] + i,true);
                   updateStoreData();
               }
                break;
            case EQUIPEDType.GLOVES:
              i = GameData.Buy(1, GameData.GlovesCP[1, pi]);
               if (i!=0)
               {
                   GameData.savePropCount((int)PropsClassify.Gloves, pi, GameData.GlovesCP[0, pi] + i,true);
                   updateStoreData();
               }
                break;
            case EQUIPEDType.MEDICAL:
                i =GameData.Buy(5, GameData.MedicalCP[1, pi]);
                if (i != 0)
                {
                    GameData.savePropCount((int)PropsClassify.Medical, pi, GameData.MedicalCP[0, pi] + i,true);
                    updateStoreData();
                }
                break;
            case EQUIPEDType.DECOY:
                i =GameData.Buy(1, GameData.DecoyCP[1, pi]);
                if (i!=0)
                {
                    GameData.savePropCount((int)PropsClassify.Decoy, pi, GameData.DecoyCP[0, pi] + i,true);
                    updateStoreData();
                }
                break;
            case EQUIPEDType.RADAR:
                U3dCallAndroid.openPay("" + PAYITEM.radar);
                break;
        }
        ShowStore(GameState.GAMEEQUIP);
    }

    #region shop
    bool bBank = true;

    #endregion

    #region Weapon
    float sXScale;
    float sYScale;

    float sXScale2;
    float sYScale2;
    /// <summary>
    /// Draws the weapons panel for the current wpType and startPos: it sets the selected gun, its
    /// stats, the buttons matching its locked or unlocked state, the level stars and the three page
    /// slots. It also writes curSelectWP, which the button handlers read later.
    /// </summary>
    public void ShowWeapons()
    {
        GameData.gameState = GameState.GAMESWITCHWEAPONS;
        wpObj.SetActiveRecursively(true);
        shopObj.SetActiveRecursively(false);
        equipedTabObj.SetActiveRecursively(false);
        profile.SetActiveRecursively(false);
        // In picking mode only the main and sub list buttons (entries 6 and 7) are shown.
        // Otherwise the six category buttons (0–5) are shown, so leftItemsBtn needs eight entries.
        if (bEquipedGun)
        {
            for (int p = 0; p < 8; p++)
            {
                if (p < 6)
                {
                    leftItemsBtn[p].SetActiveRecursively(false);
                }
                else
                {
                    leftItemsBtn[p].SetActiveRecursively(true);
                }
            }
        }
        else
        {
            for (int p = 0; p < 8; p++)
            {
                if (p < 6)
                {
                    leftItemsBtn[p].SetActiveRecursively(true);
                }
                else
                {
                    leftItemsBtn[p].SetActiveRecursively(false);
                }
            }
        }

       

        // The selected gun is the middle of the three page slots, one past startPos. It wraps only
        // once. For example, with 8 side weapons and startPos 7, listPos becomes 8, then 0, which
        // selects subGunIndex[0], gun 4. Any startPos above 2×length−2 would index past the list.
        int listPos = startPos + 1;
        switch (StoreC.wpType)
        {
            case WPType.ALLWP:
                if (listPos >= GameData.wpSpriteNames.Length)
                {
                    listPos -= GameData.wpSpriteNames.Length;
                    
                }
                mainwp.spriteName = GameData.wpSpriteNames[listPos];
                StoreC.curSelectWP = listPos;
                break;
            case WPType.SNIPERWP:
                if (listPos >= StoreC.wpSniperIndex.Length)
                {
                    listPos -= StoreC.wpSniperIndex.Length;
                }
                mainwp.spriteName = GameData.wpSpriteNames[StoreC.wpSniperIndex[listPos]];
                StoreC.curSelectWP = StoreC.wpSniperIndex[listPos];
                break;
            case WPType.RIFLEWP:
                if (listPos >= wpRifleIndex.Length)
                {
                    listPos -= wpRifleIndex.Length;
                }
                mainwp.spriteName = GameData.wpSpriteNames[wpRifleIndex[listPos]];
                StoreC.curSelectWP = wpRifleIndex[listPos];
                break;
            case WPType.SHOTGUN:
                if (listPos >= wpShotgunIndex.Length)
                {
                    listPos -= wpShotgunIndex.Length;
                }
                mainwp.spriteName = GameData.wpSpriteNames[wpShotgunIndex[listPos]];
                StoreC.curSelectWP = wpShotgunIndex[listPos];
                break;
            case WPType.HeavyMachineGun:
                if (listPos >= wpHeavyMachineGunIndex.Length)
                {
                    listPos -= wpHeavyMachineGunIndex.Length;
                }
                mainwp.spriteName = GameData.wpSpriteNames[wpHeavyMachineGunIndex[listPos]];
                StoreC.curSelectWP = wpHeavyMachineGunIndex[listPos];
                break;
            case WPType.HandGun:
                if (listPos >= wpHandGunIndex.Length)
                {
                    listPos -= wpHandGunIndex.Length;
                }
                mainwp.spriteName = GameData.wpSpriteNames[wpHandGunIndex[listPos]];
                StoreC.curSelectWP = wpHandGunIndex[listPos];
                break;
            case WPType.MAINGUN:
                if (listPos >= StoreC.mainGunIndex.Length)
                {
                    listPos -= StoreC.mainGunIndex.Length;
                }
                mainwp.spriteName = GameData.wpSpriteNames[StoreC.mainGunIndex[listPos]];
                StoreC.curSelectWP = StoreC.mainGunIndex[listPos];
                break;
            case WPType.SUBGUN:
                if (listPos >= StoreC.subGunIndex.Length)
                {
                    listPos -= StoreC.subGunIndex.Length;
                }
                mainwp.spriteName = GameData.wpSpriteNames[StoreC.subGunIndex[listPos]];
                StoreC.curSelectWP = StoreC.subGunIndex[listPos];
                break;
        }

        // Vector3 is a struct, so the scale is built in a local copy and assigned back as a whole.
        // The z value is kept. For example, with sXScale 2, a sprite 90 pixels wide gets an x
        // scale of 180.
        Vector3 localScale;
        localScale.x = mainwp.atlas.GetSprite(mainwp.spriteName).inner.width * sXScale;
        localScale.y = mainwp.atlas.GetSprite(mainwp.spriteName).inner.height * sYScale;
        localScale.z = mainwp.transform.localScale.z;
        mainwp.transform.localScale = localScale;
        // The bar reaches full at twice the gunsAttackPowerPre value. For example, attack 60 with
        // a Pre value of 40 gives 60 / 80 = 0.75.
        dmg.text = "" + GameData.gunsAttackPower[StoreC.curSelectWP];
        dmgSlider.sliderValue = GameData.gunsAttackPower[StoreC.curSelectWP]
                              / (2f * GameData.gunsAttackPowerPre[StoreC.curSelectWP]);
        frate.text = "" + GameData.FRATES[StoreC.curSelectWP];
        reload.text = "" + GameData.RELOAD[StoreC.curSelectWP] + "S";
        cip.text = "" + GameData.gunsBulletsClip[StoreC.curSelectWP];
        clipr.text = "" + GameData.gunsBulletsPerClip[StoreC.curSelectWP] + GameData.fa;
        unlockCoins.text = ""+GameData.gunsPrice[StoreC.curSelectWP];
        unlockSoulStone.text =""+ GameData.gunsPriceByST[StoreC.curSelectWP];
        // Five times the unit bullet price, matching the BulletBtn handler, which passes 5 to
        // GameData.Buy.
        bulletsCoins.text = "" + GameData.gunsBulletsPrice[StoreC.curSelectWP]*5;

        if (GameData.LV[StoreC.curSelectWP]>=GameData.MaxGunLevel)
        {
            upgrade.text = GameData.lvmax;
        }
        else
        {
            // Before the maximum, the label names the level the next upgrade would reach. For
            // example, a gun at level 2 shows the upgrade caption followed by 3.
            upgrade.text =GameData.upgrade+(GameData.LV[StoreC.curSelectWP]+1);
        }      

        if (GameData.gunBActivate[StoreC.curSelectWP])
        {
            buyBulletBtnObj.SetActiveRecursively(true);
            unlockBtnObj.SetActiveRecursively(false);
            unlockBtnObj2.SetActiveRecursively(false);
            unlock2BtnObj.SetActiveRecursively(false);
            upgradeBtnObj.SetActiveRecursively(true);
           
            equipBtnObj.SetActiveRecursively(true);
            // An unlocked gun that is already in the main or sub slot shows the equipped marker
            // instead of the Equip button.
            if (GameData.curSelectedMainGun == StoreC.curSelectWP || GameData.curSelectedSubGun == StoreC.curSelectWP)
            {
                equipedObj.SetActiveRecursively(true);
                equipBtnObj.SetActiveRecursively(false);
            }
            else
            {

                equipedObj.SetActiveRecursively(false);
                equipBtnObj.SetActiveRecursively(true);
            }
        }
        else
        {
            buyBulletBtnObj.SetActiveRecursively(false);
            unlock2BtnObj.SetActiveRecursively(true);
            upgradeBtnObj.SetActiveRecursively(false);
            equipBtnObj.SetActiveRecursively(false);
            equipedObj.SetActiveRecursively(false);
            // Guns 0, 1, 2 and 18 show unlockBtnObj2 instead of unlockBtnObj. For these same four,
            // the UnlockBtn handler opens a payment item instead of charging coins.
            switch (StoreC.curSelectWP)
            {
                case 0:
                case 1:
                case 2:
                case 18:
                    unlockBtnObj.SetActiveRecursively(false);
                    unlockBtnObj2.SetActiveRecursively(true);
                    break;
                default:
                    unlockBtnObj.SetActiveRecursively(true);
                    unlockBtnObj2.SetActiveRecursively(false);
                    break;
            }
            
        }


        // The first LV[gun] markers are lit and the rest are shown unlit. For example, level 2
        // with a maximum of 5 lights markers 0 and 1 and shows 2 to 4 as unlit.
        for (int m = 0; m < GameData.MaxGunLevel; m++)
        {
            if (m < GameData.LV[StoreC.curSelectWP])
            {
                stars[m].SetActiveRecursively(true);
                unstars[m].SetActiveRecursively(false);
            }
            else
            {
                stars[m].SetActiveRecursively(false);
                unstars[m].SetActiveRecursively(true);
            }
        }
        // Slot p shows list entry startPos + p, wrapped once. A slot whose number is not smaller
        // than the list length is turned off. For example, the two-entry shotgun list hides slot
        // 2.
        for (int p = 0; p < countInPage; p++)
        {
            listPos = startPos + p;
            switch (StoreC.wpType)
            {
                case WPType.ALLWP:
                    if (listPos >= GameData.wpSpriteNames.Length)
                    {
                        listPos -= GameData.wpSpriteNames.Length;
                    }

                    if (p >= GameData.wpSpriteNames.Length)
                    {
                        wps[p].gameObject.SetActiveRecursively(false);
                    }
                    else
                    {
                        wps[p].spriteName = GameData.wpSpriteNames[listPos];
                    }
                    break;
                case WPType.SNIPERWP:
                    if (listPos >= StoreC.wpSniperIndex.Length)
                    {
                        listPos -= StoreC.wpSniperIndex.Length;
                    }
                    if (p >= StoreC.wpSniperIndex.Length)
                    {
                        wps[p].gameObject.SetActiveRecursively(false);
                    }
                    else
                    {
                        wps[p].spriteName = GameData.wpSpriteNames[StoreC.wpSniperIndex[listPos]];
                    }
                    break;
                case WPType.RIFLEWP:
                    if (listPos >= wpRifleIndex.Length)
                    {
                        listPos -= wpRifleIndex.Length;
                    }
                    if (p >= wpRifleIndex.Length)
                    {
                        wps[p].gameObject.SetActiveRecursively(false);
                    }
                    else
                    {
                        wps[p].spriteName = GameData.wpSpriteNames[wpRifleIndex[listPos]];
                    }
                    break;
                case WPType.SHOTGUN:
                    if (listPos >= wpShotgunIndex.Length)
                    {
                        listPos -= wpShotgunIndex.Length;
                    }
                    if (p >= wpShotgunIndex.Length)
                    {
                        wps[p].gameObject.SetActiveRecursively(false);
                    }
                    else
                    {
                        wps[p].spriteName = GameData.wpSpriteNames[wpShotgunIndex[listPos]];
                    }
                    break;
                case WPType.HeavyMachineGun:
                    if (listPos >= wpHeavyMachineGunIndex.Length)
                    {
                        listPos -= wpHeavyMachineGunIndex.Length;
                    }
                    if (p >= wpHeavyMachineGunIndex.Length)
                    {
                        wps[p].gameObject.SetActiveRecursively(false);
                    }
                    else
                    {
                        wps[p].spriteName = GameData.wpSpriteNames[wpHeavyMachineGunIndex[listPos]];
                    }
                    break;
                case WPType.HandGun:
                    if (listPos >= wpHandGunIndex.Length)
                    {
                        listPos -= wpHandGunIndex.Length;
                    }
                    if (p >= wpHandGunIndex.Length)
                    {
                        wps[p].gameObject.SetActiveRecursively(false);
                    }
                    else
                    {
                        wps[p].spriteName = GameData.wpSpriteNames[wpHandGunIndex[listPos]];
                    }
                    break;
                case WPType.MAINGUN:
                    if (listPos >= StoreC.mainGunIndex.Length)
                    {
                        listPos -= StoreC.mainGunIndex.Length;
                    }
                    if (p >= StoreC.mainGunIndex.Length)
                    {
                        wps[p].gameObject.SetActiveRecursively(false);
                    }
                    else
                    {
                        wps[p].spriteName = GameData.wpSpriteNames[StoreC.mainGunIndex[listPos]];
                    }
                    break;
                case WPType.SUBGUN:
                    if (listPos >= StoreC.subGunIndex.Length)
                    {
                        listPos -= StoreC.subGunIndex.Length;
                    }
                    
                    if (p >= StoreC.subGunIndex.Length)
                    {
                        wps[p].gameObject.SetActiveRecursively(false);
                    }
                    else
                    {
                        wps[p].spriteName = GameData.wpSpriteNames[StoreC.subGunIndex[listPos]];
                    }
                    break;
            }
            // Rescaling is skipped when the atlas has no sprite under the slot's name.
            UIAtlas.Sprite slotSprite = mainwp.atlas.GetSprite(wps[p].spriteName);

            if (slotSprite != null)
            {
                localScale.x = slotSprite.inner.width * sXScale2;
                localScale.y = slotSprite.inner.height * sYScale2;
                localScale.z = wps[p].transform.localScale.z;
                wps[p].transform.localScale = localScale;
            }          

        }

        gunName.text = "" +GameData.guns[StoreC.curSelectWP];
    }

    public GameObject bank;
    public GameObject suite;
    public UILabel[] suitePrice;
    /// <summary>
    /// Handles shop panel buttons. item1 and item2 swap the two sub-panels, the CBuyBtn buttons
    /// pass a PAYITEM name to U3dCallAndroid.openPay, and the suite buttons charge a suite price
    /// before adding a fixed bundle of items.
    /// </summary>
    public void ResponseShopBtn(string btnname)
    {
        if ("item1".Equals(btnname))
        {
            suite.SetActiveRecursively(true);
            bank.SetActiveRecursively(false);

        }
        else if ("item2".Equals(btnname))
        {
            suite.SetActiveRecursively(false);
            bank.SetActiveRecursively(true);
        }
        else if ("CBuyBtn1".Equals(btnname))
        {
             U3dCallAndroid.openPay("" + PAYITEM.coins1w);
        }
        else if ("CBuyBtn2".Equals(btnname))
        {
            U3dCallAndroid.openPay("" + PAYITEM.coins25w);
        }
        else if ("CBuyBtn3".Equals(btnname))
        {
            U3dCallAndroid.openPay("" + PAYITEM.coins4w);
        }
        else if ("CBuyBtn4".Equals(btnname))
        {
            U3dCallAndroid.openPay("" + PAYITEM.coins68w);
        }
        else if ("CBuyBtn5".Equals(btnname))
        {
            U3dCallAndroid.openPay("" + PAYITEM.coins105w);
        }
        else if ("suite1BuyBtn".Equals(btnname))
        {
            // Each suite is bought once at suitePrice[k]. Suites 1–3 add 5 grenades, 2 armor and 2
            // gloves of variants 2, 1 and 0 respectively. Suites 4–6 add 10, 5 and 5 of the same
            // variants. Every suite also adds decoys and medical items, 2 and 5 for suites 1–3 and
            // 5 and 10 for suites 4–6. Each count is read just before it is saved, so repeat
            // purchases add up.
            if (GameData.Buy(1, GameData.suitePrice[0]) > 0)
            {
                GameData.savePropCount((int)PropsClassify.Grenade, 2, GameData.GrenadeCP[0, 2] + 5, true);
                GameData.savePropCount((int)PropsClassify.Armor, 2, GameData.ArmorCP[0, 2] + 2, true);
                GameData.savePropCount((int)PropsClassify.Gloves, 2, GameData.GlovesCP[0, 2] + 2, true);
                GameData.savePropCount((int)PropsClassify.Decoy, 0, GameData.DecoyCP[0, 0] + 2, true);
                GameData.savePropCount((int)PropsClassify.Medical, 0, GameData.MedicalCP[0, 0] + 5, true);
            }
        }
        else if ("suite2BuyBtn".Equals(btnname))
        {
            if (GameData.Buy(1, GameData.suitePrice[1]) > 0)
            {
                GameData.savePropCount((int)PropsClassify.Grenade, 1, GameData.GrenadeCP[0, 1] + 5, true);
                GameData.savePropCount((int)PropsClassify.Armor, 1, GameData.ArmorCP[0, 1] + 2, true);
                GameData.savePropCount((int)PropsClassify.Gloves, 1, GameData.GlovesCP[0, 1] + 2, true);
                GameData.savePropCount((int)PropsClassify.Decoy, 0, GameData.DecoyCP[0, 0] + 2, true);
                GameData.savePropCount((int)PropsClassify.Medical, 0, GameData.MedicalCP[0, 0] + 5, true);
            }
        }
        else if ("suite3BuyBtn".Equals(btnname))
        {
            if (GameData.Buy(1, GameData.suitePrice[2]) > 0)
            {
                GameData.savePropCount((int)PropsClassify.Grenade, 0, GameData.GrenadeCP[0, 0] + 5, true);
                GameData.savePropCount((int)PropsClassify.Armor, 0, GameData.ArmorCP[0, 0] + 2, true);
                GameData.savePropCount((int)PropsClassify.Gloves, 0, GameData.GlovesCP[0, 0] + 2, true);
                GameData.savePropCount((int)PropsClassify.Decoy, 0, GameData.DecoyCP[0, 0] + 2, true);
                GameData.savePropCount((int)PropsClassify.Medical, 0, GameData.MedicalCP[0, 0] + 5, true);
            }
        }
        else if ("suite4BuyBtn".Equals(btnname))
        {
            if (GameData.Buy(1, GameData.suitePrice[3]) > 0)
            {

                GameData.savePropCount((int)PropsClassify.Grenade, 2, GameData.GrenadeCP[0, 2] + 10, true);
                GameData.savePropCount((int)PropsClassify.Armor, 2, GameData.ArmorCP[0, 2] + 5, true);
                GameData.savePropCount((int)PropsClassify.Gloves, 2, GameData.GlovesCP[0, 2] + 5, true);
                GameData.savePropCount((int)PropsClassify.Decoy, 0, GameData.DecoyCP[0, 0] + 5, true);
                GameData.savePropCount((int)PropsClassify.Medical, 0, GameData.MedicalCP[0, 0] + 10, true);
            }
        }
        else if ("suite5BuyBtn".Equals(btnname))
        {
            if (GameData.Buy(1, GameData.suitePrice[4]) > 0)
            {

                GameData.savePropCount((int)PropsClassify.Grenade, 1, GameData.GrenadeCP[0, 1] + 10, true);
                GameData.savePropCount((int)PropsClassify.Armor, 1, GameData.ArmorCP[0, 1] + 5, true);
                GameData.savePropCount((int)PropsClassify.Gloves, 1, GameData.GlovesCP[0, 1] + 5, true);
                GameData.savePropCount((int)PropsClassify.Decoy, 0, GameData.DecoyCP[0, 0] + 5, true);
                GameData.savePropCount((int)PropsClassify.Medical, 0, GameData.MedicalCP[0, 0] + 10, true);
            }
        }
        else if ("suite6BuyBtn".Equals(btnname))
        {

            if (GameData.Buy(1, GameData.suitePrice[5]) > 0)
            {

                GameData.savePropCount((int)PropsClassify.Grenade, 0, GameData.GrenadeCP[0, 0] + 10, true);
                GameData.savePropCount((int)PropsClassify.Armor, 0, GameData.ArmorCP[0, 0] + 5, true);
                GameData.savePropCount((int)PropsClassify.Gloves, 0, GameData.GlovesCP[0, 0] + 5, true);
                GameData.savePropCount((int)PropsClassify.Decoy, 0, GameData.DecoyCP[0, 0] + 5, true);
                GameData.savePropCount((int)PropsClassify.Medical, 0, GameData.MedicalCP[0, 0] + 10, true);
            }
        }
        updateStoreData();
    }

    /// <summary>
    /// Marks curSelectWP as unlocked and swaps in the buttons of an unlocked gun without redrawing
    /// the whole panel. It is also reached through the UnlockGunSuccess message, so it applies to
    /// whichever gun is selected when that message arrives.
    /// </summary>
    public void UnlockGunSuccess()
    {
        GameData.saveGunBActivate(StoreC.curSelectWP, true);
        buyBulletBtnObj.SetActiveRecursively(true);
        unlockBtnObj.SetActiveRecursively(false);
        unlockBtnObj2.SetActiveRecursively(false);
        unlock2BtnObj.SetActiveRecursively(false);
        upgradeBtnObj.SetActiveRecursively(true);
        equipBtnObj.SetActiveRecursively(true);
        updateStoreData();
    }

    public void ResponseWeapponsBtn(string btnname)
    {
        // Taken from the active list first, so that the wrap-around below uses the length of the
        // list being browsed.
        switch (StoreC.wpType)
        {
            case WPType.ALLWP:
                itemAllCount = GameData.wpSpriteNames.Length;
                break;
            case WPType.SNIPERWP:
                itemAllCount = StoreC.wpSniperIndex.Length;
                break;
            case WPType.RIFLEWP:
                itemAllCount = wpRifleIndex.Length;
                break;
            case WPType.SHOTGUN:
                itemAllCount = wpShotgunIndex.Length;
                break;
            case WPType.HeavyMachineGun:
                itemAllCount = wpHeavyMachineGunIndex.Length;
                break;
            case WPType.HandGun:
                itemAllCount = wpHandGunIndex.Length;
                break;
            case WPType.MAINGUN:
                itemAllCount = StoreC.mainGunIndex.Length;
                break;
            case WPType.SUBGUN:
                itemAllCount = StoreC.subGunIndex.Length;
                break;
        }
        // Moves forward by one until startPos equals itemAllCount, then goes back to 1. For
        // example, with the two-entry shotgun list the sequence is 0, 1, 2, 1, 2 and so on. At 2,
        // the middle slot wraps to entry 1.
        if ("nextBtn".Equals(btnname))
        {
            if (startPos < itemAllCount)
            {
                startPos++;
            }
            else
            {
                startPos = 1;
            }
            ShowWeapons();
        }
        else if ("preBtn".Equals(btnname))
        {
            // Steps back by one, and from 0 jumps to the last list position. gunbg1 and gunbg3
            // below repeat the back and forward steps for taps on the outer page slots.
            if (startPos > 0)
            {
                startPos--;
            }
            else
            {
                startPos = itemAllCount-1;
            }
            ShowWeapons();
        }
        else if ("gunbg1".Equals(btnname))
        {
            if (startPos > 0)
            {
                startPos--;
            }
            else
            {
                startPos = itemAllCount - 1;
            }
            ShowWeapons();
        }
        else if ("gunbg3".Equals(btnname))
        {
            if (startPos < itemAllCount)
            {
                startPos++;
            }
            else
            {
                startPos = 1;
            }
            ShowWeapons();
        }
        else if ("Item1Btn".Equals(btnname))
        {
            // Each category button starts at the top of its list and redraws. It goes through
            // ShowWeapons directly, so preGameState and bEquipedGun are left as they are.
            startPos = 0;
            StoreC.wpType = WPType.ALLWP;
            ShowWeapons();
        }
        else if ("Item2Btn".Equals(btnname))
        {
            startPos = 0;
            StoreC.wpType = WPType.SNIPERWP;
            ShowWeapons();
        }
        else if ("Item3Btn".Equals(btnname))
        {
            startPos = 0;
            StoreC.wpType = WPType.RIFLEWP;
            ShowWeapons();
        }
        else if ("Item4Btn".Equals(btnname))
        {
            startPos = 0;
            StoreC.wpType = WPType.SHOTGUN;
            ShowWeapons();
        }
        else if ("Item5Btn".Equals(btnname))
        {
            startPos = 0;
            StoreC.wpType = WPType.HeavyMachineGun;
            ShowWeapons();
        }
        else if ("Item6Btn".Equals(btnname))
        {
            startPos = 0;
            StoreC.wpType = WPType.HandGun;
            ShowWeapons();
        }
        else if ("Item1BtnMainGun".Equals(btnname))
        {
            startPos = 0;
            StoreC.wpType = WPType.MAINGUN;
            ShowWeapons();
        }
        else if ("Item2BtnSubGun".Equals(btnname))
        {
            startPos = 0;
            StoreC.wpType = WPType.SUBGUN;
            ShowWeapons();
        }
        else if ("EquipBtn".Equals(btnname))
        {
            // A gun found in mainGunIndex fills the main slot and also becomes
            // GameData.curSelectedGun. Every other gun fills the sub slot.
            bool bMG = false;
            foreach (int index in StoreC.mainGunIndex)
            {
                if (StoreC.curSelectWP == index)
                {
                    bMG = true;
                }
            }
            if (bMG)
            {
                GameData.saveCurSelectedMainGun(StoreC.curSelectWP);
                GameData.curSelectedGun = StoreC.curSelectWP;
            }
            else
            {
                GameData.saveCurSelectedSubGun(StoreC.curSelectWP);
            }
            equipBtnObj.SetActiveRecursively(false);
            equipedObj.SetActiveRecursively(true);

            // In picking mode the store returns to where the pick started: the recommend screen if
            // it came from GAMERECOMMAND, otherwise the earlier store panel, such as the equipment
            // panel after Item6Btn. The flag is cleared afterwards. Outside picking mode the
            // weapons panel stays open.
            if (bEquipedGun)
            {
                if (preGameState==GameState.GAMERECOMMAND)
                {
                    storesObj.SetActiveRecursively(false);
                    Messenger.Broadcast("ShowRecommend");
                }
                else
                {
                    ShowStore(preGameState); 
                }            
                bEquipedGun = false;
            }
        }
        else if ("UnlockBtn".Equals(btnname))
        {
            // These four guns open a payment item instead of charging coins. All other guns are
            // charged gunsPrice and unlocked immediately when Buy reports a gain.
            switch (StoreC.curSelectWP)
            {
                case 2:
                    U3dCallAndroid.openPay("" + PAYITEM.m134gold);
                    break;
                case 18:
                    U3dCallAndroid.openPay("" + PAYITEM.starheavy);
                    break;
                case 0:
                    U3dCallAndroid.openPay("" + PAYITEM.akgold);
                    break;
                case 1:
                    U3dCallAndroid.openPay("" + PAYITEM.m4yin);
                    break;
                default:
                    if (GameData.Buy(1, GameData.gunsPrice[StoreC.curSelectWP]) > 0)
                    {
                        UnlockGunSuccess();
                    }
                    break;
            }
        }
        else if ("UnlockBtn2".Equals(btnname))
        {
            // Same unlock path, paid with the second currency through BuyByST and gunsPriceByST.
            if (GameData.BuyByST(1, GameData.gunsPriceByST[StoreC.curSelectWP]) > 0)
            {
                UnlockGunSuccess();
            }
        }
        else if ("BulletBtn".Equals(btnname))
        {
            // Adds the quantity Buy returns to the gun's stored bullet count. The cip label is
            // refreshed here directly because ShowWeapons is not rerun.
            int i = GameData.Buy(5, GameData.gunsBulletsPrice[StoreC.curSelectWP]);
            if (i != 0)
            {
                GameData.saveGunBulletsClip(StoreC.curSelectWP, GameData.gunsBulletsClip[StoreC.curSelectWP] + i);
                cip.text = "" + GameData.gunsBulletsClip[StoreC.curSelectWP];
                updateStoreData();
            }
        }
        else if ("LvUpGradeBtn".Equals(btnname))
        {
            // The upgrade dialog is only requested below the maximum level, and the gun index is
            // passed along with it.
            if (GameData.LV[StoreC.curSelectWP]<GameData.MaxGunLevel)
            {
                Messenger<int>.Broadcast("ShowCompose",StoreC.curSelectWP);
            }
           
        }
    }
    #endregion

    /// <summary>
    /// Global buttons are handled first. The name is then passed again to the handler of the panel
    /// that is current after that step. Names such as Item1Btn exist on both the equipment and
    /// weapons panels, so this routing picks the right meaning. A navigation name such as WPBtn
    /// reaches a panel handler where it matches nothing.
    /// </summary>
    public void ResponseStoreBtn(string btnname)
    {
        if ("AddCoinsBtn".Equals(btnname))
        {
            ShowStore(GameState.GAMESHOP);
        }
        else if ("PlayBtn".Equals(btnname))
        {
            // Clears picking mode and hides the store, then saves the equipment selection through
            // GameData.saveSelectedProp.
            bEquipedGun = false;
            Messenger.Broadcast("ShowRecommend");
            storesObj.SetActiveRecursively(false);
            GameData.saveSelectedProp();
        }
        else if ("EuipedBtn".Equals(btnname))
        {
            ShowStore(GameState.GAMEEQUIP);
        }
        else if ("ShopBtn".Equals(btnname))
        {
            ShowStore(GameState.GAMESHOP);
        }
        else if ("WPBtn".Equals(btnname))
        {
            ShowStore(GameState.GAMESWITCHWEAPONS);
        }
        else if ("ProfileBtn".Equals(btnname))
        {
            ShowStore(GameState.GAMEPROFILE);
        }
        else if ("SettingBtn".Equals(btnname))
        {
            Messenger.Broadcast("ShowSetting");
            Debug.Log("SettingBtn");
        }
        else if ("ModeBtn".Equals(btnname))
        {
            Messenger.Broadcast("ShowMode");
        }
        else if ("LuckySpinnerBtn".Equals(btnname))
        {
            storesObj.SetActiveRecursively(false);
            Messenger.Broadcast("ShowLuckySpinner");
        }
        else if ("MapBtn".Equals(btnname))
        {
            storesObj.SetActiveRecursively(false);
            Messenger<bool>.Broadcast("ShowMap", true);
        }
        else if ("AddSTBtn".Equals(btnname))
        {
            storesObj.SetActiveRecursively(false);
            Messenger.Broadcast("ShowLuckySpinner");
        }
        else if ("BackBtn".Equals(btnname) || Input.GetKeyDown(KeyCode.Escape))
        {
            Debug.Log(StoreC.bEquipedGun);
            Debug.Log(preGameState);
            // Leaving a gun pick started from the recommend screen returns there. The early return
            // also skips the panel dispatch below, which the other Back path does not skip.
            if (StoreC.bEquipedGun && preGameState==GameState.GAMERECOMMAND)
            {
                storesObj.SetActiveRecursively(false);          
                StoreC.bEquipedGun = false;
                Messenger.Broadcast("ShowRecommend");
                return;
            }
            else
            {
                StoreC.bEquipedGun = false; 
                storesObj.SetActiveRecursively(false);
                Messenger<bool>.Broadcast("ShowMap", false);
            }
        }

        // Uses the state as it stands after the branches above, which may already have been
        // changed by ShowStore.
        switch (GameData.gameState)
        {
            case GameState.GAMESHOP:
                ResponseShopBtn(btnname);
                break;

            case GameState.GAMESWITCHWEAPONS:
                ResponseWeapponsBtn(btnname);
                break;

            case GameState.GAMEEQUIP:
                ResponseEquipedBtn(btnname);
                break;
            case GameState.GAMEPROFILE:
                ResponseProfileBtn(btnname);
                break;
        }
    }

    public UILabel defense;
    public UILabel competitiveMode;
    public UILabel zombieMode;
    public UILabel mixedMode;
    public UIInput defenseInput;
    public UILabel[] oresCount;
    public UILabel defense2;
    public UILabel defense3;
    /// <summary>
    /// Spends coins to raise defense power one for one. Parse failures such as text or a number too
    /// large for an int are caught and answered with the enterNumbers message. For example, 5000
    /// coins with 2000 entered leaves 3000 coins and adds 2000 defense. Broadcasting ShowStore then
    /// redraws the profile, including the damage figures that depend on defense.
    /// </summary>
    public void ResponseProfileBtn(string btnname)
    {
        if ("AddDefenseBtn".Equals(btnname))
        {
            try
            {
                int coinCount =int.Parse(defenseInput.label.text);
                // Zero and negative amounts are rejected before any coins are deducted.
                if (coinCount<=0)
                {
                    Messenger<string>.Broadcast("showMsg", GameData.greaterZero);
                    return;
                }
                int c = coinCount;
                if (c > GameData.coinCount)
                {
                    Messenger<string>.Broadcast("showMsg", GameData.noCoins);
                }
                else
                {
                    // Coins are deducted before defense is raised, and each value is saved through
                    // its own GameData save call.
                    GameData.saveCoinCount(GameData.coinCount - c);
                    GameData.saveDefensePower(GameData.defensePower + coinCount);
                    string msgstr = GameData.buySuccess3;
                    msgstr = msgstr.Replace("$",""+c);
                    Messenger<string>.Broadcast("showMsg", msgstr);
                    defense.text = "" +GameData.defensePower;
                    Messenger<GameState>.Broadcast("ShowStore", GameState.GAMEPROFILE);
                    updateStoreData();
                }              
            }
            catch (System.Exception)
            {
                Messenger<string>.Broadcast("showMsg", GameData.enterNumbers);
            }
           
        }
    }
}
