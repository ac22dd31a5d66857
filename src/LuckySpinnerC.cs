/*
 * Runs a paid prize wheel. A purchase button deducts coins and sets how many extra spins follow.
 * StartLuckyBox picks the winning slot from the chance table, then LuckyBox steps a highlight
 * around the boxs slots by repeated Invoke, slowing near the end, and stops on that slot.
 * saveLuckyObj credits the prize and ShowLuckyDlg reports it; pressing OK starts the next queued
 * spin. bFinish blocks new purchases while a spin runs, and btnEnable blocks the back button from
 * a purchase until a prize dialog opens.
 */
using UnityEngine;

public class LuckySpinnerC : MonoBehaviour
{

    public GameObject luckySpinnerObj;

    /// <summary>
    /// State in force before the wheel opened, restored by the back button.
    /// </summary>
    private GameState preState;

    public UILabel[] oreLabel;
    public UILabel coins;

    public GameObject[] boxs;
    public GameObject luckyBox;

    /// <summary>
    /// Slot currently highlighted; the next spin carries on from wherever the last one stopped.
    /// </summary>
    private int luckyBoxIndex;

    /// <summary>
    /// Weight per prize slot, indexed like the cases in saveLuckyObj. The thirteen values add up to
    /// 1.00; for example, slots 0 and 1 each take 20 percent and slot 7 takes 3.
    /// </summary>
    private float[] chance = { 0.20f, 0.20f, 0.08f, 0.08f, 0.08f, 0.06f, 0.06f, 0.03f, 0.04f, 0.05f, 0.05f, 0.04f, 0.03f };

    /// <summary>
    /// Slot chosen before the animation starts; the animation only decides how the result is shown,
    /// not what is won.
    /// </summary>
    private int sureLuckyBoxIndex;

    /// <summary>
    /// Minimum spin length in seconds before the highlight is allowed to stop.
    /// </summary>
    private float rotateTime;

    private float startRotateTime;

    /// <summary>
    /// Delay between highlight steps. LuckyBox raises it to slow the spin and puts it back to 0.05
    /// when it stops.
    /// </summary>
    private float rotateSpeed = 0.05f;

    public GameObject luckyDlgObj;

    public UILabel luckyCountText;
    public UISlicedSprite luckyObj;

    private int luckyCount = 1;

    private string luckySpriteName = string.Empty;

    /// <summary>
    /// Spins still owed after the current one; OK in the prize dialog spends one.
    /// </summary>
    private int luckySpinnerCount;

    private bool btnEnable = true;
    private bool bFinish = true;


    // Use this for initialization
    void Start()
    {
        Messenger<string>.AddListener("LuckySpinnerBtnResponse", LuckySpinnerBtnResponse);
        Messenger.AddListener("ShowLuckySpinner", ShowLuckySpinner);
    }

    // Update is called once per frame
    void Update()
    {


    }

    public void StartLuckyBox()
    {

        bFinish = false;

        //计算概率

        float cValue = (float)Random.Range(0, 100) / 100;
        // The int overload of Random.Range gives 0 to 99, so cValue runs from 0.00 to 0.99 in
        // steps of 0.01.
        Debug.Log("cValue:" + cValue);


        int index = 0;
        float preChance = 0;
        // Walks the running total of weights and stops at the first slot whose total exceeds
        // cValue. For example, 0.45 passes totals 0.20 and 0.40 and stops at slot 2, whose total
        // is 0.48.
        while (index < chance.Length)
        {
            if (cValue < (chance[index] + preChance))
            {
                Debug.Log("index:" + index);
                break;
            }
            else
            {
                Debug.Log("chance[index]+preChance:" + (chance[index] + preChance));
                preChance += chance[index];
            }
            index++;
        }

        sureLuckyBoxIndex = index;
        // Integer range, so the minimum spin is 4 to 7 whole seconds.
        rotateTime = Random.Range(4, 8);
        startRotateTime = Time.time;

        Debug.Log("sureLuckyBoxIndex:" + sureLuckyBoxIndex);

        Debug.Log("rotateTime:" + rotateTime);
        LuckyBox();

    }

    public void LuckyBox()
    {

        // Wraps to slot 0 after the last box, so the highlight runs in a loop.
        luckyBoxIndex++;

        if (luckyBoxIndex >= boxs.Length)
        {
            luckyBoxIndex = 0;
        }

        luckyBox.transform.position = boxs[luckyBoxIndex].transform.position;

        // Stops only when the minimum time has passed and the highlight is on the chosen slot, so
        // the wheel may run on for part of a lap.
        if ((Time.time - startRotateTime > rotateTime) && (luckyBoxIndex == sureLuckyBoxIndex))
        {
            //finish


            rotateSpeed = 0.05f;

            Debug.Log("finish");
            //reward
            saveLuckyObj();

            updateLuckySpinner();

            Invoke("ShowLuckyDlg", 1f);
        }
        else
        {
            Invoke("LuckyBox", rotateSpeed);

            // After 70 percent of the minimum time, each step adds 0.05 seconds of delay until it
            // reaches about 0.2, so the highlight visibly slows before stopping.
            if ((Time.time - startRotateTime > rotateTime * 0.7f) && rotateSpeed < 0.2f)
            {
                rotateSpeed += 0.05f;
            }
        }
    }

    void saveLuckyObj()
    {

        // Called when luckyBoxIndex equals the chosen slot. Each case pays that slot's prize and
        // records the sprite name and count for the dialog.
        switch (luckyBoxIndex)
        {
            case 0:

                GameData.saveCoinCount(GameData.coinCount + 200);
                luckySpriteName = "coins";
                luckyCount = 200;
                break;
            case 1:

                GameData.saveMineralCount((int)MineralClassify.SoulStone,
                    GameData.mineralCount[(int)MineralClassify.SoulStone] + 1);
                luckySpriteName = MineralClassify.SoulStone.ToString();
                luckyCount = 1;
                break;
            case 2:

                GameData.saveMineralCount((int)MineralClassify.IronOre,
                    GameData.mineralCount[(int)MineralClassify.IronOre] + 1);
                luckySpriteName = MineralClassify.IronOre.ToString();
                luckyCount = 1;
                break;
            case 3:

                GameData.saveMineralCount((int)MineralClassify.AluminumOre,
                    GameData.mineralCount[(int)MineralClassify.AluminumOre] + 1);
                luckySpriteName = MineralClassify.AluminumOre.ToString();
                luckyCount = 1;
                break;
            case 4:

                GameData.saveMineralCount((int)MineralClassify.Manganeseore,
                    GameData.mineralCount[(int)MineralClassify.Manganeseore] + 1);
                luckySpriteName = MineralClassify.Manganeseore.ToString();
                luckyCount = 1;
                break;
            case 5:

                GameData.saveMineralCount((int)MineralClassify.GoldOre,
                    GameData.mineralCount[(int)MineralClassify.GoldOre] + 1);
                luckySpriteName = MineralClassify.GoldOre.ToString();
                luckyCount = 1;
                break;
            case 6:

                GameData.saveMineralCount((int)MineralClassify.TitaniumOre,
                    GameData.mineralCount[(int)MineralClassify.TitaniumOre] + 1);
                luckySpriteName = MineralClassify.TitaniumOre.ToString();
                luckyCount = 1;
                break;
            case 7:

                GameData.saveMineralCount((int)MineralClassify.BloodDiamond,
                    GameData.mineralCount[(int)MineralClassify.BloodDiamond] + 1);
                luckySpriteName = MineralClassify.BloodDiamond.ToString();
                luckyCount = 1;
                break;
            case 8:

                GameData.savePropCount((int)PropsClassify.Gloves, 2,
                    GameData.GlovesCP[0, 2] + 1,true);
                // Item sprites take the tier index plus one, so tier index 2 gives "Gloves3".
                luckySpriteName = PropsClassify.Gloves.ToString() + 3;
                luckyCount = 1;
                break;
            case 9:

                GameData.savePropCount((int)PropsClassify.Grenade, 2,
                    GameData.GrenadeCP[0, 2] + 5, true);
                luckySpriteName = PropsClassify.Grenade.ToString() + 3;
                luckyCount = 5;
                break;
            case 10:

                GameData.savePropCount((int)PropsClassify.Medical, 0,
                    GameData.MedicalCP[0, 0] + 5, true);
                luckySpriteName = PropsClassify.Medical.ToString() + 1;
                luckyCount = 5;
                break;
            case 11:

                GameData.savePropCount((int)PropsClassify.Armor, 1,
                    GameData.ArmorCP[0, 1] + 1, true);
                luckySpriteName = PropsClassify.Armor.ToString() + 2;
                luckyCount = 1;
                break;
            case 12:

                GameData.savePropCount((int)PropsClassify.Decoy, 0,
                    GameData.DecoyCP[0, 0] + 1, true);
                luckySpriteName = PropsClassify.Decoy.ToString() + 1;
                luckyCount = 1;
                break;
        }
        // The labels are refreshed here, and LuckyBox refreshes them once more after this returns.
        updateLuckySpinner();
    }


    //event
    public void LuckySpinnerBtnResponse(string btnname)
    {


        // While the prize dialog is open only OK is handled; the purchase and back buttons are
        // ignored.
        if (luckyDlgObj.active)
        {
            //ok
            if ("OKBtn".Equals(btnname))
            {
                luckyDlgObj.SetActiveRecursively(false);
                if (luckySpinnerCount > 0)
                {
                    // Starting the next spin sets bFinish false again, and btnEnable stays false
                    // until that spin's dialog appears.
                    StartLuckyBox();
                    luckySpinnerCount--;

                    btnEnable = false;
                }
            }


        }
        else
        {


            //exit
            if ("BackBtn".Equals(btnname) && btnEnable)
            {

                // Back only works when btnEnable is set, which is not the case from a purchase
                // until its prize dialog opens.
                GameData.gameState = preState;
                luckySpinnerObj.SetActiveRecursively(false);
                Messenger<GameState>.Broadcast("ShowStore", GameState.GAMESWITCHWEAPONS);
                if (preState == GameState.GAMECOMPOSE)
                {
                    Messenger<int>.Broadcast("ShowCompose", StoreC.curSelectWP);
                }
            }
            else if ("BXBtn1".Equals(btnname) && bFinish)
            {//250
                // Each purchase checks the coin total first and, if it is short, shows a message
                // without charging.
                if (GameData.coinCount < 250)
                {
                    Messenger<string>.Broadcast("showMsg", GameData.noCoins1);
                    return;
                }
                else
                {
                    // 250 coins buy one spin with none queued; 800 buys one plus 4 more, and 2000
                    // buys one plus 10.
                    luckySpinnerCount = 0;
                    btnEnable = false;
                    
                    GameData.saveCoinCount(GameData.coinCount - 250);
                    updateLuckySpinner();
                    StartLuckyBox();
                }

            }
            else if ("BXBtn2".Equals(btnname) && bFinish)
            {//800
                if (GameData.coinCount < 800)
                {
                    Messenger<string>.Broadcast("showMsg", GameData.noCoins1);
                    return;
                }
                else
                {
                    luckySpinnerCount = 4;
                    btnEnable = false;
                    
                    GameData.saveCoinCount(GameData.coinCount - 800);
                    updateLuckySpinner();
                    StartLuckyBox();
                }

            }
            else if ("BXBtn3".Equals(btnname) && bFinish)
            {//2000
                if (GameData.coinCount < 2000)
                {
                    Messenger<string>.Broadcast("showMsg", GameData.noCoins1);
                    return;
                }
                else
                {
                    luckySpinnerCount = 10;
                    btnEnable = false;
                    
                    GameData.saveCoinCount(GameData.coinCount - 2000);
                    updateLuckySpinner();
                    StartLuckyBox();
                }

            }
        }
    }

    public void ShowLuckySpinner()
    {
        preState = GameData.gameState;
        GameData.gameState = GameState.GAMELUCKYSPINNER;
        luckySpinnerObj.SetActiveRecursively(true);
        updateLuckySpinner();


        // Leaves purchases open each time the wheel is shown.
        bFinish = true;


    }

    public void updateLuckySpinner()
    {
        // Only the first seven mineral counts are shown, one per label.
        oreLabel[0].text = string.Empty + GameData.mineralCount[0];
        oreLabel[1].text = string.Empty + GameData.mineralCount[1];
        oreLabel[2].text = string.Empty + GameData.mineralCount[2];
        oreLabel[3].text = string.Empty + GameData.mineralCount[3];
        oreLabel[4].text = string.Empty + GameData.mineralCount[4];
        oreLabel[5].text = string.Empty + GameData.mineralCount[5];
        oreLabel[6].text = string.Empty + GameData.mineralCount[6];

        coins.text = string.Empty + GameData.coinCount;
    }


    public void ShowLuckyDlg()
    {

        luckyDlgObj.SetActiveRecursively(true);
        luckyCountText.text = "X" + luckyCount;
        luckyObj.spriteName = luckySpriteName;

        // Reopens both gates. If spins are still owed, OK starts the next one and closes them
        // again.
        btnEnable = true;
        bFinish = true;
    }

}
