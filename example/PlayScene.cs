// The play side of the scene: HUD, tutorial steps, notices, weapons, maps with their tagged points, the
// player, enemy prefabs and the managers that spawn them.
using System;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public partial class GameHost
{
    /// <summary>
    /// Every HUD button sends "ResponsePlayBtn" through its BtnClick, and each name given to Fill
    /// becomes a child widget of the type its PlayLineFire field declares.
    /// </summary>
    void BuildHud()
    {
        const string PB = "ResponsePlayBtn";
        var pl = Ctl<PlayLineFire>();
        var hud = pl.playObj = Panel("Play");
        Fill(pl, hud, "bloodValue", "killCount", "rounds", "pastTime", "coinsCount", "sjSlider");
        Buttons(hud, PB, "SlightBtn ReloadBtn JumpBtn");
        pl.switchObj = Button("SwitchBtn", hud, PB);
        pl.backObj = Button("BackBtn", hud, PB);
        pl.hideObj = Button("HideBtn", hud, PB);     // shown while hiding: stands up
        pl.nohideObj = Button("ShootBtn", hud, PB);  // shown while standing: hides
        // A counter is a button that carries a sliced sprite, stored in the field named by ss (Set
        // does nothing if that field is missing), plus a child count widget.
        GameObject Counter(string name, GameObject parent, string ss, string count)
        {
            var b = Button(name, parent, PB);
            Set(pl, ss, Add<UISlicedSprite>(b));
            Fill(pl, b, count);
            return b;
        }
        Counter("ClipBtn", hud, "clipSS", "gunClip");
        Counter("MedicalBtn", hud, "medicalSS", "medicalCount");
        // The grenade and egg counters also get a cooldown child; the egg button sits under
        // eggObj, so switching eggObj off hides the button with its count.
        Fill(pl, Counter("GenageBtn", hud, "gSS", "gCount"), "gCool");
        pl.eggObj = Go("eggObj", hud);
        Fill(pl, Counter("EggBtn", pl.eggObj, "eggSS", "eggCount"), "eggCool");
        pl.gCool.spriteName = pl.eggCool.spriteName = "cooldown";
        // The field-of-view slider starts at 0.5 and reports to DoCameraFovS on the PlayLineFire
        // object.
        pl.cameraFovS = Slider("cameraFovS", hud, pl, "DoCameraFovS", 0.5f);

        var radar = Go("Radar", hud);
        // One radar sprite per map: with n counted from 1, radarMapn shows sprite radarn, so
        // pl.maps[0] belongs to map 1.
        pl.maps = Enumerable.Range(1, GameData.MapCount).Select(n => { var m = W<UISprite>("radarMap" + n, radar); m.spriteName = "radar" + n; return m.gameObject; }).ToArray();
        pl.playerpoint = Go("playerpoint", radar, 60, -60);
        pl.enemypoint = Go("enemypoint", radar, -60, 60);
        pl.noRadar = Go("noRadar", radar);
        Button("AddRadarBtn", pl.noRadar, PB);
        // A panel of its own rather than a HUD child, so Screen lists it and the lookup stacks it
        // like any other panel.
        pl.soulStoneDlg = Panel("SoulStoneDlg");
        W<UISprite>("soulStone", pl.soulStoneDlg).spriteName = "SoulStone";

        var decoy = Go("egg");
        Add<Egg>(decoy);
        Add<Rigidbody>(decoy);
        Add<BoxCollider>(decoy).size = new Vector3(0.3f, 0.3f, 0.3f);
        pl.egg = Engine.MakeAsset(decoy);

        var stick = Go("Joystick", hud);  // lower left; touch it at (90, 90)
        // The inset covers x and y from 40 to 140, centred on (90, 90); the tutorial's "touch 130
        // 90" lands inside it, 40 pixels right of centre.
        Add<GUITexture>(stick).pixelInset = new Rect(40, 40, 100, 100);
        Add<BoxCollider>(stick);
        Add<Joystick>(stick);
        Add<FireBtnClick>(Go("FireBtn", hud)).gameObject.AddComponent<BoxCollider>();
        Add<BoxCollider>(Go("DragArea", hud, 200));  // the tutorial's drag step points here
    }

    void BuildLead()
    {
        var lead = Lead = Ctl<Lead>();
        var lo = lead.lObj = Go("LeadPointer", uiRoot);
        lead.lead0 = Go("lead0", lo).transform;
        lead.lead1 = W<TweenScale>("lead1", lo).transform;
        lead.lead2 = Go("lead2", lo, -300, -150).transform;
        lead.lead3 = Go("lead3", lo, 200, 0).transform;
        // Each path is resolved once, here, and a missing or inactive one throws with its name, so
        // every panel on the list must exist when BuildLead runs. Where active siblings share a
        // name the first built wins: "Store/Weapons/UnlockBtn" gives the coin button and
        // "Store/Equip/item1Obj/BuyBtn1" gives buyBtn1.
        Transform[] Steps(string paths) => paths.Split(' ').Select(p => (Find(p) ?? throw new InvalidOperationException("no " + p)).transform).ToArray();
        // The new player's path (a fresh save owns the M4A1 and the Glock): map, store (buy and equip the AWP as
        // side gun, buy grenades, turn coins into defence), loadout, level select, the match (sight on and off,
        // reload, grenade, switch, ammo, 21 the joystick, 22 a drag), pause and out to the store.
        lead.leadsObj = Steps("First/StartBtn Map/mapBtn1 Map/EnterBtn Store/EuipedBtn Store/Equip/Item7Btn " +
            "Store/Weapons/UnlockBtn Store/Weapons/EquipBtn Store/Equip/Item4Btn Store/Equip/item1Obj/BuyBtn1 " +
            "Store/ProfileBtn Store/Profile/AddDefenseBtn Msg/CloseBtn Store/PlayBtn Recommend/PlayBtn ZombieLevel/StartBtn " +
            "Play/SlightBtn Play/SlightBtn Play/ReloadBtn Play/GenageBtn Play/SwitchBtn Play/ClipBtn " +
            "Play/Joystick Play/DragArea Play/BackBtn Pause/ExitBtn");
        // The second visit to the store: the mode panel (closing it under this tutorial picks zombie mode).
        lead.leads2ModeObj = Steps("Store/ModeBtn Mode/CloseBtn Store/PlayBtn");
    }

    // ---- play objects ---------------------------------------------------------------------------------------

    void BuildPlay()
    {
        // One atlas for the whole scene; the loop at the end hands it to every sprite that still
        // has none.
        var atlas = Add<UIAtlas>(Go("Atlas", uiRoot));

        var notices = Panel("Notices");
        var q = Add<QDT>(notices);
        q.rounds = W<TweenPosition>("rounds", notices);
        Fill(q, q.rounds.gameObject, "roundCount");
        q.headShot = W<TweenAlpha>("headShot", notices);
        Add<UISprite>(q.headShot.gameObject).spriteName = "headshot";
        q.warning = W<TweenAlpha>("warning", notices);
        Add<UISprite>(q.warning.gameObject).spriteName = "warning";
        q.result = W<UISprite>("result", notices);
        q.resultTS = Add<TweenScale>(q.result.gameObject);
        // With no names, Fill creates every QDT field still empty; the ones set just above are
        // already filled and are skipped.
        Fill(q, notices);
        // The notices all start hidden; the children are copied into a list before they are
        // switched off.
        foreach (var c in Children(notices).ToList()) c.gameObject.SetActive(false);

        W<GameSoundResPlayR>("GameSoundResPlayR", null);
        W<TargetCamera>("TargetCamera", null);

        var gs = W<GameSniper>("GameSniper", null);
        gs.hitWallEffect = Effect("hitWallEffect");
        gs.bloodOutEffect = Effect("bloodOutEffect");
        gs.playerbloodOutEffect = Effect("playerbloodOutEffect");
        // Weapon prefabs are indexed by GUNS value, 0 to 23, and maps by their number minus one.
        gs.weapons = Enumerable.Range(0, 24).Select(Weapon).ToArray();
        gs.maps = Enumerable.Range(1, GameData.MapCount).Select(MapPrefab).ToArray();
        // Each map gets 3 player spots, 6 gangster spots, 4 hiding spots and 2 destroy spots, each
        // set with its own seed so the sets do not fall on the same places.
        for (int n = 1; n <= GameData.MapCount; n++)
        {
            Points("PlayerPos" + n, n, 3, 0.1f);
            Points("GangstersPoint" + n, n, 6, 0.3f);
            Points("GangstersHidePoint" + n, n, 4, 0.6f);
            Points("DestroyObjPos" + n, n, 2, 0.8f);
        }
        var playerObj = Go("PlayerObj");
        // Needs the points made above: the player starts on the first PlayerPos1 point, and an
        // empty result would throw here.
        playerObj.transform.position = GameObject.FindGameObjectsWithTag("PlayerPos1")[0].transform.position;
        // The player is a copy of the hands-only weapon prefab, renamed "_Player" and placed at
        // PlayerObj's origin.
        var player = (GameObject)Object.Instantiate(gs.weapons[(int)GUNS.NULL]);
        player.name = "_Player";
        player.transform.parent = playerObj.transform;
        player.transform.localPosition = Vector3.zero;

        var mm = W<MixedModeManager>("MixedModeManager", null);
        mm.zombie1 = Enemy<ZombieForMixedMode>("zombie1", "Zombie");
        mm.zombie2 = Enemy<SangShiForMixedMode>("zombie2", "Zombie");
        mm.ganster = Enemy<GangsterCS>("ganster", "Gangsters");
        mm.ganster2 = Enemy<GangsterCS>("ganster2", "Gangsters");
        mm.boss = Enemy<BossForMixedMode>("boss", "Zombie");
        // The HUD radar, found by path; zombieMapPoint is a template radar mark with the shared
        // atlas set on it directly.
        mm.playGui = Find("Play/Radar").transform;
        var mark = W<UISprite>("enemyPoint", null);
        mark.spriteName = "enemypoint";
        mark.atlas = atlas;
        mm.zombieMapPoint = Engine.MakeAsset(mark.gameObject).transform;

        var zm = W<ZombieModeManager>("ZombieModeManager", null);
        zm.zombie = Enemy<ZombieForZombieMode>("zombie", "Zombie");
        zm.sangshi = Enemy<SangShiForZombieMode>("sangshi", "Zombie");
        zm.boss = Enemy<BossForZombieMode>("boss", "Zombie");

        var gm = W<GangsterManagerS>("GangsterManagerS", null);
        gm.gangster = Enemy<GangsterCS>("gangster", "Gangsters");
        gm.zombie = Enemy<Zombie>("zombie", "Zombie");

        var fe = W<FingerEvent>("FingerEvent", null);
        Fill(fe, fe.gameObject, "joyStickBg", "joyStick");
        fe.joyStickBg.pixelInset = new Rect(40, 40, 100, 100);
        fe.joyStick.pixelInset = new Rect(75, 75, 30, 30);
        // The background matches the HUD stick's 40..140 square, and the 30-pixel knob at 75 is
        // centred on (90, 90). The four arms form a cross round (400, 240): vertical bars span y
        // 216..232 and 248..264, horizontal ones x 376..392 and 408..424, leaving 8 pixels clear
        // on each side of the centre.
        fe.arms = new[] { new Rect(398, 248, 4, 16), new Rect(398, 216, 4, 16), new Rect(376, 238, 16, 4), new Rect(408, 238, 16, 4) }
            .Select((r, i) => { var a = W<GUITexture>("arm" + i, fe.gameObject); a.pixelInset = r; return a; }).ToArray();

        foreach (var go in Engine.SceneObjects)
            foreach (var s in go.GetComponents<UISprite>())
                if (s.atlas == null) s.atlas = atlas;
    }

    static GameObject Effect(string name)
    {
        var e = Go(name);
        Add<ParticleSystem>(e);
        return Engine.MakeAsset(e);
    }

    /// <summary>A weapon prefab: "_Player" (Player, "towardto") > "PlayerController" > camera (MainCamera) > gun model (GunAnim).</summary>
    static GameObject Weapon(int index)
    {
        var root = Go("_Player");
        var player = Add<Player>(root);
        Go("towardto", root, 0, 1.2f);  // where the enemies aim: it walks with the player
        // The camera rides on PlayerController 1.6 up; the gun hangs 0.25 right, 0.25 down and 0.5
        // ahead of the camera, named "hands" for GUNS.NULL and after the GUNS value otherwise.
        var controller = Go("PlayerController", root, 0, 1.6f);
        var cam = Go("Camera", controller);
        cam.tag = "MainCamera";
        Add<Camera>(cam);
        var gun = Go(index == (int)GUNS.NULL ? "hands" : ((GUNS)index).ToString(), cam, 0.25f, -0.25f, 0.5f);
        Add<Animation>(gun);
        Add<GunAnim>(gun);
        player.gunObject = gun;
        return Engine.MakeAsset(root);
    }

    /// <summary>Map n (1..5): the ground of its area from GameData.mapWH (x 0..width, z offset-height..offset).</summary>
    static GameObject MapPrefab(int n)
    {
        var map = Go("Map" + n);
        map.tag = "MAP";
        float w = GameData.mapWH[n - 1, 0], h = GameData.mapWH[n - 1, 1], off = GameData.mapWH[n - 1, 3];
        // The ground box, w by 1 by h, is centred at (w/2, -0.5, off - h/2), so its top face lies
        // at y 0 and covers x 0..w and z off-h..off.
        var ground = Go("Ground", map, w / 2, -0.5f, off - h / 2);
        ground.layer = WallLayer;
        Add<BoxCollider>(ground).size = new Vector3(w, 1, h);
        return Engine.MakeAsset(map);
    }

    /// <summary>Lasting tagged points spread over map n's area (the enemies cache them, so they outlive the map).</summary>
    static void Points(string tag, int n, int count, float seed)
    {
        float w = GameData.mapWH[n - 1, 0], h = GameData.mapWH[n - 1, 1], off = GameData.mapWH[n - 1, 3];
        for (int k = 0; k < count; k++)
        {
            // Each fraction stays within 0.15..0.85 of the map. For seed 0.1, point 0 has fx 0.15
            // + 0.7 * 0.1 = 0.22 and fz 0.15 + 0.7 * 0.05 = 0.185; point 1 has fx 0.15 + 0.7 *
            // 0.718 ≈ 0.65 and fz 0.15 + 0.7 * 0.432 ≈ 0.45.
            float fx = 0.15f + 0.7f * ((seed + k * 0.618f) % 1f), fz = 0.15f + 0.7f * ((seed * 0.5f + k * 0.382f) % 1f);
            // Points are root objects at ground height, not children of a map.
            var p = Go(tag + "_" + k, null, w * fx, 0, off - h * fz);
            p.tag = tag;
        }
    }

    /// <summary>An enemy prefab: the AI with agent, controller, animation, sounds and a "head" collider.</summary>
    static GameObject Enemy<T>(string name, string tag) where T : MonoBehaviour
    {
        var e = Go(name);
        e.tag = tag;
        var ai = Add<T>(e);
        Add<NavMeshAgent>(e);
        var cc = Add<CharacterController>(e);
        // The controller is 1.8 high around a centre at 0.9, so it spans y 0 to 1.8, with the head
        // box just below its top at 1.7.
        cc.height = 1.8f;
        cc.radius = 0.4f;
        cc.center = new Vector3(0, 0.9f, 0);
        Add<Animation>(e);
        Add<ZBSound>(e);
        if (tag == "Gangsters") Add<GangsterAnimNew>(e); else Add<ZombieAnim>(e);
        var head = Go("head", e, 0, 1.7f);
        Add<BoxCollider>(head).size = new Vector3(0.3f, 0.3f, 0.3f);
        // Set skips fields the AI type lacks; the mask 1 << 8 = 256 selects the wall layer alone.
        Set(ai, "headobj", head.transform);
        Set(ai, "layerMask", (LayerMask)(1 << WallLayer));
        Fill(ai, e);  // the other parts: gun models, body, skill effect and its position
        // Read after Fill so a fireEffect it created as a GameObject gets its particle system; a
        // missing field, or one of another type, is left alone.
        var fire = ai.GetType().GetField("fireEffect")?.GetValue(ai) as GameObject;
        if (fire != null) Add<ParticleSystem>(fire);
        return Engine.MakeAsset(e);
    }
}
