// The scene a Unity scene file would hold, built in code: the menu panels with their controllers, widgets
// and buttons, the tutorial, the HUD and the play objects (weapons, maps, points, enemies, managers).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public partial class GameHost
{
    // ---- helpers ------------------------------------------------------------------------------------------

    static GameObject Go(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
    {
        // The layer is copied from the parent, so everything under UI Root ends up on UILayer; the
        // position is local to the parent.
        var go = new GameObject(name);
        if (parent != null) { go.transform.parent = parent.transform; go.layer = parent.layer; }
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static T Add<T>(GameObject go) where T : Component => go.AddComponent<T>();
    static T W<T>(string name, GameObject parent) where T : Component => Add<T>(Go(name, parent));

    /// <summary>
    /// Registration order is build order: it fixes Screen's listing and which of two panels opened
    /// in the same frame lies on top.
    /// </summary>
    GameObject Panel(string name)
    {
        var p = Go(name, uiRoot);
        panels.Add(p);
        return p;
    }

    /// <summary>A controller on its own always-active object (its listeners must live while panels hide).</summary>
    T Ctl<T>() where T : Component => W<T>(typeof(T).Name, ctlRoot);

    /// <summary>An NGUI button: a 1x1x1 collider (the tutorial measures it) and BtnClick with its panel's message.</summary>
    static GameObject Button(string name, GameObject parent, string responseMsg)
    {
        // responseMsg is shared by all buttons of one panel; the TJWp buttons pass null.
        var b = Go(name, parent);
        Add<BoxCollider>(b).size = Vector3.one;
        Add<BtnClick>(b).responseMsg = responseMsg;
        return b;
    }

    static GameObject[] Buttons(GameObject parent, string responseMsg, string names) =>
        names.Split(' ').Select(n => Button(n, parent, responseMsg)).ToArray();

    /// <summary>
    /// The slider reports to function on the receiver's object and starts at value, 0 unless one is
    /// given.
    /// </summary>
    static UISlider Slider(string name, GameObject parent, Component receiver, string function, float value = 0)
    {
        var s = W<UISlider>(name, parent);
        s.sliderValue = value;
        s.eventReceiver = receiver.gameObject;
        s.functionName = function;
        return s;
    }

    /// <summary>Creates a child widget (or plain child object) for public fields of a component that are
    /// still empty, named after the field: the listed ones ("name" or "name:count" for arrays), or all
    /// single fields when none are listed.</summary>
    static void Fill(object c, GameObject parent, params string[] specs)
    {
        // With no specs only non-array public fields are considered, so array fields always need a
        // "name:count" spec; an array spec without a count makes an empty array, and a name the
        // type lacks throws MissingFieldException. "stars:5" makes stars0..stars4.
        var t = c.GetType();
        var list = specs.Length == 0
            ? t.GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => !f.FieldType.IsArray).Select(f => (f, 0))
            : specs.Select(s => s.Split(':')).Select(p => (t.GetField(p[0]) ?? throw new MissingFieldException(t.Name, p[0]), p.Length > 1 ? int.Parse(p[1]) : 0));
        foreach (var (f, n) in list)
        {
            // Fields already set are skipped, so Fill can follow explicit assignments, or run
            // again with no specs, and only fill what is left.
            if (f.GetValue(c) != null) continue;
            var ft = f.FieldType;
            if (ft.IsArray)
            {
                var arr = Array.CreateInstance(ft.GetElementType(), n);
                for (int i = 0; i < n; i++) arr.SetValue(Make(ft.GetElementType(), f.Name + i, parent), i);
                f.SetValue(c, arr);
            }
            else if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft)) f.SetValue(c, Make(ft, f.Name, parent));
        }
    }

    static object Make(Type t, string name, GameObject parent)
    {
        var go = Go(name, parent);
        // A GameObject field gets the bare object, a Transform field its transform, and any other
        // type a newly added component of that type.
        if (t == typeof(GameObject)) return go;
        if (t == typeof(Transform)) return go.transform;
        var comp = go.AddComponent(t);
        if (comp is UIInput input) { input.label = W<UILabel>(name, go); input.label.text = ""; }  // typed text shows under the input's name
        return comp;
    }

    static GameObject Caption(string name, GameObject parent, string text)
    {
        var l = W<UILabel>(name, parent);
        l.text = text;
        return l.gameObject;
    }

    /// <summary>
    /// One widget per parent, numbered from 0: Each&lt;UILabel&gt;(levelBtns, "level") puts level0
    /// under LevelBtn1 through level7 under LevelBtn8.
    /// </summary>
    static T[] Each<T>(GameObject[] parents, string name) where T : Component =>
        parents.Select((p, i) => W<T>(name + i, p)).ToArray();

    /// <summary>
    /// A field the type lacks is skipped silently; a value of the wrong type makes SetValue throw.
    /// </summary>
    static void Set(object o, string field, object value) => o.GetType().GetField(field)?.SetValue(o, value);

    // ---- menus --------------------------------------------------------------------------------------------

    void BuildMenus()
    {
        // UI Root sits 10000 below the origin, and its layer reaches every panel through Go.
        // Controllers is not a panel, so it stays on and never appears on the screen.
        uiRoot = Go("UI Root", null, 0, -10000);
        uiRoot.layer = UILayer;
        ctlRoot = Go("Controllers");

        var first = Ctl<FirstC>();
        first.firstObj = Panel("First");
        Button("StartBtn", first.firstObj, "FirstBtnResponse");

        const string MB = "MapBtnResponse";
        var map = Ctl<MapC>();
        var mp = map.mapObj = Panel("Map");
        Buttons(mp, MB, "mapBtn1 mapBtn2 mapBtn3 mapBtn4 mapBtn5 FKBtn ExitBtn");
        map.enterBtn = Button("EnterBtn", mp, MB);
        map.backBtn = Button("BackBtn", mp, MB);
        map.unlockBtn = Button("UnlockBtn", mp, MB);
        map.unlockAllMapsBtn = Button("UnlockAllMapBtn", mp, MB);
        Fill(map, mp);

        // The store is built here, so its panel comes between Map and Recommend in build order.
        BuildStore();

        const string RB = "RecommendBtnResponse";
        var re = Ctl<RecommendC>();
        var rp = re.recommendObj = Panel("Recommend");
        Buttons(rp, RB, "PlayBtn BackBtn ChangeMainGun ChangeSubGun BuyArmor BuyGloves BuyGrenade BuyMedical AddCoinsBtn AddSTBtn");
        re.buyWP = Button("BuyWPBtn", rp, RB);
        re.buyWP2 = Button("BuyWPBtn2", rp, RB);
        re.buyWP3 = Button("BuyWPBtn3", rp, RB);
        re.equip = Button("Equip", rp, RB);
        re.decoyObj = Go("decoyObj", rp);
        Button("BuyDecoy", re.decoyObj, RB);
        // "decoyLabel:2" makes decoyLabel0 and decoyLabel1 under decoyObj; the two prices go under
        // the buttons they belong to.
        Fill(re, re.decoyObj, "decoy", "decoyLabel:2");
        Fill(re, re.buyWP, "recommandPrice");
        Fill(re, re.buyWP2, "soulStonePrice");
        Fill(re, rp, "armorLabel:2", "glovesLabel:2", "grenadeLabel:2", "medicalLabel:2");
        // Runs after the targeted Fill calls so only the fields they left empty are made at the
        // panel root.
        Fill(re, rp);

        const string ZB = "ZombieLevelBtnResponse";
        var zl = Ctl<ZombieLevelC>();
        var zp = zl.zombieLevelObj = Panel("ZombieLevel");
        Buttons(zp, ZB, "StartBtn preBtn nextBtn");
        var levelBtns = Enumerable.Range(1, 8).Select(i => Button("LevelBtn" + i, zp, ZB)).ToArray();
        // The sliced sprite goes on each level button itself, in the order LevelBtn1..LevelBtn8.
        zl.levelBoxs = levelBtns.Select(Add<UISlicedSprite>).ToArray();
        zl.levels = Each<UILabel>(levelBtns, "level");
        zl.ranks = Each<UILabel>(levelBtns, "rank");
        Fill(zl, zp);

        // The HUD is built here, so Play comes after ZombieLevel and before Pause in build order.
        BuildHud();

        const string PaB = "PauseBtnResponse";
        var pa = Ctl<PauseC>();
        var pap = pa.pauseObj = Panel("Pause");
        Buttons(pap, PaB, "CBtn ExitBtn");
        pa.musicOn = Button("MusicOnBtn", pap, PaB);
        pa.musicOff = Button("MusicOffBtn", pap, PaB);
        // The slider starts from the saved sensitivity, which GameData.Load read before the scene
        // was built.
        pa.sensitivity = Slider("sensitivity", pap, pa, "OnSensitivity2", GameData.sensitivityValue);

        var go = Ctl<GameOverC>();
        var gp = go.gameOver = Panel("GameOver");
        Button("CBtn", gp, "ResponseGameOverBtn");
        // Rows killsRow, headShotsRow, timeRow and rewardRow; stripping "Row" from each name fills
        // the field of that name as the row's child.
        go.resultItems = "kills headShots time reward".Split(' ').Select(n => W<TweenPosition>(n + "Row", gp)).ToArray();
        foreach (var row in go.resultItems) Fill(go, row.gameObject, row.name.Replace("Row", ""));
        go.levelObj = Go("levelObj", gp);
        Fill(go, go.levelObj, "level");
        go.ts = W<TweenScale>("ts", gp);
        Fill(go, go.ts.gameObject, "getScore");
        Fill(go, gp, "resultSS2");
        var result = Panel("Result");  // the success/fail banner shown over the HUD before the results
        // result holds a single TweenScale, on the Result panel itself.
        go.result = new[] { Add<TweenScale>(result) };
        Fill(go, result, "resultSS", "resultBg");

        const string MoB = "ModeBtnResponse";
        var mo = Ctl<ModeC>();
        var mop = mo.mode = Panel("Mode");
        Button("CloseBtn", mop, MoB);
        mo.popUpList = W<UIPopupList>("popUpList", mop);
        // The list offers the three mode names from GameData and reports to the ModeC object.
        mo.popUpList.items = new List<string> { GameData.cMode, GameData.zMode, GameData.mMode };
        mo.popUpList.eventReceiver = mo.gameObject;
        mo.cMode = Go("cMode", mop);
        // Competitive and mixed mode each get their own reduce and add buttons, two filled fields
        // and a slider; the zombie part gets only a description.
        Buttons(mo.cMode, MoB, "ReduceBtn AddBtn");
        Fill(mo, mo.cMode, "cTCount", "ctAi");
        mo.ctUISlider = Slider("ctUISlider", mo.cMode, mo, "OnIntelligentC");
        mo.mMode = Go("mMode", mop);
        Buttons(mo.mMode, MoB, "ReduceBtn1 AddBtn1");
        Fill(mo, mo.mMode, "mTCount", "mtAi");
        mo.mtUISlider = Slider("mtUISlider", mo.mMode, mo, "OnIntelligentM");
        mo.zMode = Go("zMode", mop);
        Fill(mo, mo.zMode, "zombieModeDesc");

        const string SeB = "SettingBtnResponse";
        var se = Ctl<SettingC>();
        var sep = se.setting = Panel("Setting");
        Button("CloseBtn", sep, SeB);
        se.musicOn = Button("MusicOnBtn", sep, SeB);
        se.musicOff = Button("MusicOffBtn", sep, SeB);
        se.sensitivity = Slider("sensitivity", sep, se, "OnSensitivity", GameData.sensitivityValue);

        const string CB = "ComposeBtnResponse";
        var co = Ctl<ComposeC>();
        var cop = co.gameObj = Panel("Compose");
        Buttons(cop, CB, "CloseBtn ComposeBtn");
        co.add1Obj = Button("add1Btn", cop, CB);
        co.add2Obj = Button("add2Btn", cop, CB);
        co.add3Obj = Button("add3Btn", cop, CB);
        Fill(co, cop, "stars:5", "unstars:5");
        Fill(co, cop);

        const string LB = "LuckySpinnerBtnResponse";
        var lu = Ctl<LuckySpinnerC>();
        var lup = lu.luckySpinnerObj = Panel("LuckySpinner");
        Buttons(lup, LB, "BXBtn1 BXBtn2 BXBtn3 BackBtn");
        // Thirteen boxes on a circle of radius 100 round the panel's centre, 0.4833 radians apart:
        // box0 at (100, 0), box1 at about (88.6, 46.5).
        lu.boxs = Enumerable.Range(0, 13).Select(i => Go("box" + i, lup, 100 * Mathf.Cos(i * 0.4833f), 100 * Mathf.Sin(i * 0.4833f))).ToArray();
        lu.luckyBox = Go("luckyBox", lup);
        Fill(lu, lup, "oreLabel:7", "coins");
        lu.luckyDlgObj = Panel("LuckyDlg");  // the prize dialog, over the wheel (not inside it: opening the wheel would open it)
        Button("OKBtn", lu.luckyDlgObj, LB);
        Fill(lu, lu.luckyDlgObj, "luckyObj", "luckyCountText");

        var ms = Ctl<MsgC>();
        msgPanel = ms.msgObj = Panel("Msg");
        Fill(ms, msgPanel);
        Button("CloseBtn", msgPanel, "MsgBtnResponse");
        // TuiJian and TJWp come later: opened in the same frame as a message, they lie on it.

        const string TB = "TuiJianBtnResponse";
        var tj = Ctl<TuiJian>();
        var tjp = tj.tjObj = Panel("TuiJian");
        Button("CloseBtn", tjp, TB);
        tj.rObj = Go("rObj", tjp);
        tj.unlockBtn = Button("BuyWPBtn", tj.rObj, TB);
        tj.unlockBtn2 = Button("BuyWPBtn2", tj.rObj, TB);
        Fill(tj, tj.unlockBtn2, "gunPrice");
        tj.equiped = Caption("equiped", tj.rObj, "Equipped");
        Fill(tj, tj.rObj, "tjGun", "rGunText", "attaceForce", "attaceSlider", "reloadTime", "shootTime", "clipSize");
        tj.addDefenseObj = Go("addDefenseObj", tjp);
        Button("AddDefenseBtn", tj.addDefenseObj, TB);
        Fill(tj, tj.addDefenseObj, "addDefenseText", "addDefenseText2");

        var tw = Ctl<TJWpUI>();
        var twp = tw.tJWpUI = Panel("TJWp");
        Fill(tw, Go("nameBg", twp), "gunName");
        Fill(tw, twp, "gunSprite", "price");
        foreach (var n in new[] { "OK", "Unlock" })
        {
            var b = Button(n, twp, null);  // BtnClick first: it records the name TJWpBtnResponse reads
            // UIButtonMessage on the same object calls TJWpBtnResponse on the TJWpUI object.
            var um = Add<UIButtonMessage>(b);
            um.target = tw.gameObject;
            um.functionName = "TJWpBtnResponse";
        }

        // TJWpUI hides and shows its panel with SetActive (the root only): a recursive hide would leave its children off.
        first.guiObjs = panels.Where(p => p != first.firstObj && p != tw.tJWpUI).ToArray();
        // Dialogs: a full-screen background under each catches the touches meant for the screens below.
        dialogs.UnionWith(new[] { msgPanel, tj.tjObj, tw.tJWpUI, mo.mode, se.setting, co.gameObj, lu.luckyDlgObj, pa.pauseObj, go.gameOver });
        // Last, because the tutorial's paths reach panels made throughout this method, Msg and
        // Mode included.
        BuildLead();
    }

    void BuildStore()
    {
        // Every store button, in every tab, sends "ResponseStoreBtn".
        const string SB = "ResponseStoreBtn";
        var st = Ctl<StoreC>();
        var s = st.storesObj = Panel("Store");
        Buttons(s, SB, "PlayBtn MapBtn WPBtn EuipedBtn ShopBtn ProfileBtn ModeBtn SettingBtn LuckySpinnerBtn AddCoinsBtn AddSTBtn BackBtn");
        Fill(st, s, "coins", "soulStone", "ssMode");

        var wp = st.wpObj = Go("Weapons", s);
        st.leftItemsBtn = Buttons(wp, SB, "Item1Btn Item2Btn Item3Btn Item4Btn Item5Btn Item6Btn Item1BtnMainGun Item2BtnSubGun");
        Buttons(wp, SB, "preBtn nextBtn");
        var slots = Buttons(wp, SB, "gunbg1 gunbg2 gunbg3");
        // The three gun slots are buttons with a background sprite on themselves and a child
        // sprite, wp0..wp2.
        st.wpBgs = slots.Select(Add<UISprite>).ToArray();
        st.wps = Each<UISprite>(slots, "wp");
        Fill(st, wp, "gunName", "mainwp", "dmg", "dmgSlider", "frate", "reload", "cip", "clipr", "stars:5", "unstars:5");
        st.equipBtnObj = Button("EquipBtn", wp, SB);
        st.equipedObj = Caption("equiped", wp, "Equipped");
        st.buyBulletBtnObj = Button("BulletBtn", wp, SB);
        st.unlockBtnObj = Button("UnlockBtn", wp, SB);    // coins
        st.unlockBtnObj2 = Button("UnlockBtn", wp, SB);   // real money (guns 0, 1, 2, 18)
        st.unlock2BtnObj = Button("UnlockBtn2", wp, SB);  // soul stones
        st.upgradeBtnObj = Button("LvUpGradeBtn", wp, SB);
        // Each price label is a child of its button, so hiding the button hides its price too.
        Fill(st, st.buyBulletBtnObj, "bulletsCoins");
        Fill(st, st.unlockBtnObj, "unlockCoins");
        Fill(st, st.unlock2BtnObj, "unlockSoulStone");
        Fill(st, st.upgradeBtnObj, "upgrade");

        var eq = st.equipedTabObj = Go("Equip", s);
        var gear = Buttons(eq, SB, "Item1Btn Item2Btn Item3Btn Item4Btn Item5Btn Item6Btn Item7Btn Item8Btn");
        st.equipedSprite = Each<UISprite>(gear, "equipedSprite");
        st.emptyLabel = Each<UILabel>(gear, "emptyLabel");
        // item1Obj is kept only in this array; the per-item widgets are numbered from 0, so pName0
        // belongs to item1Obj.
        var items = new[] { Go("item1Obj", eq), st.item2Obj = Go("item2Obj", eq), st.item3Obj = Go("item3Obj", eq) };
        st.pSprite = Each<UISprite>(items, "pSprite");
        st.pName = Each<UILabel>(items, "pName");
        st.pDesc = Each<UILabel>(items, "pDesc");
        st.pCount = Each<UILabel>(items, "pCount");
        st.pPrice = Each<UILabel>(items, "pPrice");
        // Two active buttons share this name: the path "Store/Equip/item1Obj/BuyBtn1" reaches
        // buyBtn1, and reaches buyBtn2 only while buyBtn1 is off.
        st.buyBtn1 = Button("BuyBtn1", items[0], SB);
        st.buyBtn2 = Button("BuyBtn1", items[0], SB);     // the radar's buy button (real money)
        Button("BuyBtn2", items[1], SB);
        Button("BuyBtn3", items[2], SB);
        st.buyCount = Each<UILabel>(items, "buyCount");
        st.equipBtns = items.Select((p, i) => Button("EquipBtn" + (i + 1), p, SB)).ToArray();

        var shop = st.shopObj = Go("Shop", s);
        Buttons(shop, SB, "item1 item2");
        st.bank = Go("bank", shop);
        Buttons(st.bank, SB, "CBuyBtn1 CBuyBtn2 CBuyBtn3 CBuyBtn4 CBuyBtn5");
        st.suite = Go("suite", shop);
        // The six suite buttons each get a child price label, suitePrice0..suitePrice5.
        st.suitePrice = Each<UILabel>(Buttons(st.suite, SB, "suite1BuyBtn suite2BuyBtn suite3BuyBtn suite4BuyBtn suite5BuyBtn suite6BuyBtn"), "suitePrice");

        var pr = st.profile = Go("Profile", s);
        // "oresCount:7" makes oresCount0..oresCount6 directly under Profile.
        Fill(st, pr, "defense", "defenseInput", "defense2", "defense3", "competitiveMode", "mixedMode", "zombieMode", "oresCount:7");
        Button("AddDefenseBtn", pr, SB);
    }
}
