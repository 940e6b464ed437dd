/*
 * Builds the lobby and battle scenes in code and registers each builder under its scene name in
 * UnityPlayer.Scenes. Each builder creates GameObjects through the small helpers and then fills
 * the scripts' fields, public ones directly and private ones by reflection, as a saved scene
 * would. MainUI creates the lasting sound and ability objects only on the first load. InGame
 * builds the walled arena, hero, pet, managers, UI and the prefabs handed to ObjectPoolManager.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The two scenes as Unity scene files would hold them, built in code with blank placeholder art.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Only the builder delegates are stored, so a scene's objects are made anew on each load;
    /// Program registers these before loading MainUI.
    /// </summary>
    public static void Register()
    {
        UnityPlayer.Scenes["MainUI"] = MainUI;
        UnityPlayer.Scenes["InGame"] = InGame;
    }

    static GameObject Obj(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name, components);
        // worldPositionStays false keeps the object's local values as they are; a null parent
        // leaves it at the root.
        go.transform.SetParent(parent, false);
        return go;
    }

    static GameObject Ui(string name, Transform parent, params Type[] components)
    {
        // RectTransform comes first so the object's transform is a RectTransform, which the casts
        // to RectTransform below rely on.
        return Obj(name, parent, new[] { typeof(RectTransform) }.Concat(components).ToArray());
    }

    static Text Label(string name, Transform parent, string text = "")
    {
        Text label = Ui(name, parent, typeof(Text)).GetComponent<Text>();
        label.text = text;
        return label;
    }

    static Button Btn(string name, Transform parent, UnityAction onClick)
    {
        // Each button also gets an Image and BtnScale; AddListener adds the handler alongside any
        // others.
        Button button = Ui(name, parent, typeof(Image), typeof(Button), typeof(BtnScale)).GetComponent<Button>();
        button.onClick.AddListener(onClick);
        return button;
    }

    static GameObject Hidden(GameObject go)
    {
        // Returns the same object so the call can wrap a builder, as in Hidden(Ui(...)).
        go.SetActive(false);
        return go;
    }

    // Sets a private [SerializeField], as the Inspector does.
    static void Serialize(object target, string field, object value)
    {
        // With these flags GetField finds only private fields declared on the runtime type itself,
        // not a base class's; a name it cannot find gives null and the call throws
        // NullReferenceException.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    static AudioSource Audio(string name, Transform parent, float length)
    {
        AudioSource audio = Obj(name, parent, typeof(AudioSource)).GetComponent<AudioSource>();
        // The clip has only a name and a length; the length is how long the source counts as
        // playing after Play, e.g. 0.2 s for the button sound.
        audio.clip = new AudioClip { name = name, length = length };
        return audio;
    }

    static void Resources(Transform parent)
    {
        MNRes res = Obj("MNRes", parent, typeof(MNRes)).GetComponent<MNRes>();
        // Sprite names count from 1: map1 to map3, skill1 to skill12.
        for (int i = 0; i < 3; i++)
            res.MapSprite.Add(new Sprite { name = "map" + (i + 1) });
        for (int i = 0; i < 12; i++)
            res.SkillSprite.Add(new Sprite { name = "skill" + (i + 1) });
    }

    public static void MainUI()
    {
        // Made once: they outlive scene loads.
        if (UnityEngine.Object.FindObjectOfType(typeof(SoundManager)) == null)
        {
            SoundManager sound = new GameObject("SoundManager", typeof(SoundManager)).GetComponent<SoundManager>();
            sound.Bgm_Audio.Add(Audio("BG", sound.transform, 120f));
            sound.Bgm_Audio.Add(Audio("InGame", sound.transform, 120f));
            sound.Eff_Audio.Add(Audio("Btn", sound.transform, 0.2f));
            new GameObject("SetAbility", typeof(SetAbility));
        }
        // MNRes is outside the first-load guard, so every scene load makes a fresh one.
        Resources(null);
        Transform canvas = new GameObject("Canvas", typeof(RectTransform)).transform;
        UIManager ui = Obj("UIManager", null, typeof(UIManager)).GetComponent<UIManager>();
        ScrollController scroll = Obj("ScrollController", null, typeof(ScrollController)).GetComponent<ScrollController>();

        // The three buttons match the first three panels by index: Shop, Equip, Map; AbilityPanel,
        // the fourth, has no entry in _btn.
        ui._btn = new[] { Btn("Shop", canvas, ui.OnShop), Btn("Equip", canvas, ui.OnEquip), Btn("Map", canvas, ui.OnMap) };
        ui._goui = new[] { "ShopPanel", "EquipPanel", "MapPanel", "AbilityPanel" }.Select(n => Ui(n, canvas)).ToArray();
        foreach (GameObject panel in ui._goui)
            Label(panel.name.Replace("Panel", "Title"), panel.transform, panel.name.Replace("Panel", "").ToUpper());
        // Only the map panel starts visible; the ability panel is also scaled to zero.
        Hidden(ui._goui[0]);
        Hidden(ui._goui[1]);
        Hidden(ui._goui[3]).transform.localScale = Vector3.zero;

        Transform map = ui._goui[2].transform;
        scroll.panel = (RectTransform)Ui("Content", map).transform;
        scroll.center = (RectTransform)Ui("Center", map).transform;
        scroll.SelectCheck = Enumerable.Range(1, 3).Select(i => Ui("Select" + i, map)).ToArray();
        scroll._txtRound = new Text[0];
        // ChContent is the same RectTransform as the scroll panel, Content under MapPanel.
        ui.ChContent = scroll.panel;
        ui._btnPlay = Btn("Play", map, ui.OnClickMap);
        // The map cell is built at the root with its two labels and handed to UnityPlayer.Prefab
        // rather than placed under the canvas.
        GameObject cell = new GameObject("MapCell", typeof(RectTransform), typeof(Image), typeof(MapIdx));
        cell.GetComponent<MapIdx>().txt_map = Label("MapName", cell.transform);
        cell.GetComponent<MapIdx>().txtround = Label("MapRound", cell.transform);
        ui.MapCell = UnityPlayer.Prefab(cell);

        string[] names = { "Attack", "Critical", "Exp", "MaxHp", "CtrDamage", "FirstGet" };
        ui._getAbility = names.Select(n => Ui(n, canvas)).ToList();
        // Index i in each array matches _getAbility[i]; Take(5) gives Attack both AttackUp and
        // AttackLv but FirstGet only FirstGetLv.
        ui._txtAbility = names.Take(5).Select((n, i) => Label(n + "Up", ui._getAbility[i].transform)).ToArray();
        ui._txtAbilityCount = names.Select((n, i) => Label(n + "Lv", ui._getAbility[i].transform)).ToArray();
        ui._txtCoin = Label("Coin", canvas);
        ui._txtUseAbilityCount = Label("Price", canvas);
        ui.adimg = Label("AdBanner", canvas, "AD").gameObject;
        ui.LoadingImg = Hidden(Label("Loading", canvas, "Loading...").gameObject);
        Btn("Ability", canvas, ui.OnAbility);
        Btn("AdRemove", canvas, ui.AdRemove);
        Btn("Upgrade", ui._goui[3].transform, ui.OnBtnAbility);
        // A lambda, since activefalse takes an argument and the listener takes none.
        Btn("CloseAbility", ui._goui[3].transform, () => ui.activefalse(4));
    }

    public static void InGame()
    {
        Resources(null);
        GameObject camera = Obj("Camera", null, typeof(Camera), typeof(CameraShakeSimpleScript));
        // The tag lets Camera.main find this camera, set 30 up and 20 back from the origin.
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 30, -20);
        Transform canvas = new GameObject("Canvas", typeof(RectTransform)).transform;

        // Each tuple is x, z, width along x and depth along z: side walls at x = ±15 are 2 by 44
        // and end walls at z = ±21 are 32 by 2, so their inner faces close off x from -14 to 14
        // and z from -20 to 20.
        foreach (var wall in new[] { (-15f, 0f, 2f, 44f), (15f, 0f, 2f, 44f), (0f, -21f, 32f, 2f), (0f, 21f, 32f, 2f) })
        {
            GameObject w = Obj("Wall", null, typeof(BoxCollider), typeof(WallCheck));
            w.tag = "Wall";
            w.transform.position = new Vector3(wall.Item1, 0, wall.Item2);
            w.GetComponent<BoxCollider>().size = new Vector3(wall.Item3, 4, wall.Item4);
            // Height 4 with the centre raised to 2 puts each wall's base on y = 0.
            w.GetComponent<BoxCollider>().center = new Vector3(0, 2, 0);
        }
        MapSpawnPos spawn = Obj("MapSpawnPos", null, typeof(MapSpawnPos)).GetComponent<MapSpawnPos>();
        foreach (Vector3 pos in new[] { new Vector3(-8, 0, 14), new Vector3(8, 0, 14), new Vector3(-10, 0, 6), new Vector3(10, 0, 6) })
        {
            GameObject point = Obj("SpawnPoint", spawn.transform);
            point.transform.position = pos;
            // The points are also listed in spawn.Pos, which GameManager takes as its spawn list.
            spawn.Pos.Add(point);
        }

        GameObject player = Obj("Player", null, typeof(Rigidbody), typeof(BoxCollider), typeof(Animator), typeof(Character));
        player.tag = "Player";
        player.transform.position = new Vector3(0, 0, -12);
        player.GetComponent<BoxCollider>().size = new Vector3(1, 1.5f, 1);
        // A box 1.5 high centred at 0.75 rests its base at the hero's feet, y = 0.
        player.GetComponent<BoxCollider>().center = new Vector3(0, 0.75f, 0);
        Character ch = player.GetComponent<Character>();
        ch.render = Obj("Body", player.transform, typeof(SkinnedMeshRenderer)).GetComponent<SkinnedMeshRenderer>();
        ch._texture = new Texture { name = "hit" };
        ch._petPos = Obj("PetPos", player.transform).transform;
        // The pet below starts at this offset from the hero: (0, 0, -12) plus (1.5, 0, -1.5) gives
        // (1.5, 0, -13.5).
        ch._petPos.localPosition = new Vector3(1.5f, 0, -1.5f);
        ch._txtHp = Label("Hp", canvas);
        ch.sidHp = Ui("HpBar", canvas, typeof(Slider)).GetComponent<Slider>();
        ch.sidHp.value = 1f;

        GameObject pet = Obj("Pet", null, typeof(Animator), typeof(PetManager), typeof(PetBullet));
        pet.transform.position = new Vector3(1.5f, 0, -13.5f);
        pet.GetComponent<PetManager>()._moveSpeed = 5f;
        pet.GetComponent<PetManager>()._moveTime = 2f;

        GameManager game = Obj("GameManager", null, typeof(GameManager)).GetComponent<GameManager>();
        // GameManager.Awake reads Player's Character and looks up MapSpawnPos, so both exist
        // before this object is made.
        game.Player = player;
        game.DamageHpPos = Ui("DamageHp", canvas).transform;
        Obj("SpawnManager", null, typeof(SpawnManager));
        Obj("SeletSkillManager", null, typeof(SeletSkillManager));
        Pools(Obj("ObjectPoolManager", null, typeof(ObjectPoolManager)).GetComponent<ObjectPoolManager>());

        InGameUImanager ui = Obj("InGameUImanager", null, typeof(InGameUImanager)).GetComponent<InGameUImanager>();
        ui.StartUI = Ui("StartUI", canvas);
        ui.StartCount = Label("Count", ui.StartUI.transform);
        ui._txtRound = Label("Round", ui.StartUI.transform);
        ui._txtGetCoin = Label("GetCoin", canvas, "0");
        ui.SkillSelectUI = Hidden(Ui("SkillSelect", canvas));
        ui.ParentSkillCell = Ui("SkillCells", ui.SkillSelectUI.transform).transform;
        // The skill cells' parent, like the result background below, starts at scale zero.
        ui.ParentSkillCell.localScale = Vector3.zero;
        ui.SkillCell = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject skill = Ui("Skill" + (i + 1), ui.ParentSkillCell, typeof(Image), typeof(CellSkill), typeof(Button), typeof(BtnScale));
            CellSkill cellSkill = skill.GetComponent<CellSkill>();
            cellSkill._skillname = Label("SkillName" + (i + 1), skill.transform);
            // Each cell's button calls its own CellSkill, so the three choices stay apart.
            skill.GetComponent<Button>().onClick.AddListener(cellSkill.OnClickSkill);
            ui.SkillCell[i] = skill;
        }
        ui.ResultUI = Hidden(Ui("ResultUI", canvas));
        ui.ResultBG = Ui("ResultBG", ui.ResultUI.transform);
        ui.ResultBG.transform.localScale = Vector3.zero;
        ui._txtResultRound = Label("ResultRound", ui.ResultBG.transform);
        ui._textResultCoin = Label("ResultCoin", ui.ResultBG.transform);
        ui._btnReward = Btn("Reward", ui.ResultBG.transform, ui.Reward);
        ui._btnHome = Btn("Home", ui.ResultBG.transform, ui.OnHome);
    }

    static GameObject Prefab(string name, float life, params Type[] components)
    {
        GameObject go = UnityPlayer.Prefab(new GameObject(name, components));
        // Only prefabs with an EffectManager take the life; DamageText derives from it, so the
        // damage number gets 0.5 s too.
        if (go.GetComponent<EffectManager>() != null)
            go.GetComponent<EffectManager>()._lifeTime = life;
        return go;
    }

    static GameObject Bullet(string name, eObjType objtype, eBulletType type, float speed, params Type[] components)
    {
        // BulletManager goes after the given components; the life of 0 has no effect, as bullets
        // carry no EffectManager.
        GameObject go = Prefab(name, 0, components.Concat(new[] { typeof(BulletManager) }).ToArray());
        BulletManager bullet = go.GetComponent<BulletManager>();
        bullet.objtype = objtype;
        bullet.type = type;
        bullet._bulletSpeed = speed;
        return go;
    }

    static GameObject Enemy(string name, eEnemyType type, bool trigger)
    {
        GameObject go = Prefab(name, 0, typeof(Rigidbody), typeof(BoxCollider), typeof(EnemyManager));
        go.tag = "Enemy";
        go.GetComponent<BoxCollider>().size = new Vector3(1.5f, 3, 1.5f);
        go.GetComponent<BoxCollider>().center = new Vector3(0, 1.5f, 0);
        // A box 3 high centred at 1.5 stands on y = 0; only the Flyer's box is a trigger.
        go.GetComponent<BoxCollider>().isTrigger = trigger;
        go.GetComponent<EnemyManager>().enemytype = type;
        return go;
    }

    static void Pools(ObjectPoolManager pool)
    {
        pool.ArrowObjectToPool = Bullet("Arrow", eObjType.Player, eBulletType.Base, 50, typeof(Rigidbody), typeof(SphereCollider));
        pool.EnemyBulletObjectToPool = Bullet("EnemyBullet", eObjType.Enemy, eBulletType.Bounce, 8, typeof(Rigidbody), typeof(SphereCollider));
        pool.EnemyBulletObjectToPool.GetComponent<SphereCollider>().radius = 0.4f;
        pool.PaintEffectOjectToPool = Prefab("Paint", 2f, typeof(EffectManager));
        pool.SpawnObjectToPool = Prefab("SpawnEffect", 1f, typeof(EffectManager));
        pool.CoinObjectToPool = Prefab("Coin", 1f, typeof(EffectManager));
        pool.TextObjectToPool = Prefab("DamageText", 0.5f, typeof(RectTransform), typeof(Text), typeof(DamageText));

        GameObject gift = Prefab("Gift", 0, typeof(Rigidbody), typeof(BoxCollider), typeof(PresentManager));
        gift.tag = "gift";
        gift.GetComponent<BoxCollider>().size = new Vector3(1.5f, 1.5f, 1.5f);
        gift.GetComponent<BoxCollider>().center = new Vector3(0, 0.75f, 0);
        // The private _goFly and _goShadow fields get the gift's two child objects, as an
        // Inspector assignment would.
        Serialize(gift.GetComponent<PresentManager>(), "_goFly", Obj("Fly", gift.transform));
        Serialize(gift.GetComponent<PresentManager>(), "_goShadow", Obj("Shadow", gift.transform));
        pool.GiftObjectToPool = UnityPlayer.Prefab(gift);

        GameObject ice = Prefab("IceBomb", 1f, typeof(SphereCollider), typeof(IceBomb));
        ice.GetComponent<SphereCollider>().isTrigger = true;
        ice.GetComponent<SphereCollider>().radius = 2f;
        // By index: 0 FireBomb lasting 0.5 s, 1 ShieldBlue 5 s, 2 the ice bomb with a trigger
        // sphere of radius 2, 3 null, 4 PetBullet with speed 0.
        pool.objectToPool = new[] { Prefab("FireBomb", 0.5f, typeof(EffectManager)), Prefab("ShieldBlue", 5f, typeof(EffectManager)), ice, null, Bullet("PetBullet", eObjType.Enemy, eBulletType.Base, 0) };

        // Thirteen slots, of which only 0, 1 and 12 are filled; the rest stay null.
        pool.EnemyobjectToPool = new GameObject[13];
        pool.EnemyobjectToPool[0] = Enemy("Walker", eEnemyType.Normal, false);
        pool.EnemyobjectToPool[1] = Enemy("Flyer", eEnemyType.Fly, true);
        pool.EnemyobjectToPool[12] = Enemy("Splitter", eEnemyType.Normal, false);
    }
}
