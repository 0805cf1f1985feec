// The start program's scene builder: it does what loading the main scene does in Unity. No scene file
// exists, so the scene is built in code: the managers on their objects, then a reflective filler gives
// each unset serialized field an object, as the scene would. The components an object carries are read
// off the scripts' own GetComponent calls (src/), and a field that the code instantiates is a prefab.
// The tables below hold what the scripts can't tell: array lengths, objects hidden at the start, prefabs
// loaded by path, and the camera and spawn positions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static partial class SceneBuilder
{
    /// <summary>
    /// The game's assembly. The filler fills only components from it, and only the fields it
    /// declares.
    /// </summary>
    static readonly Assembly game = typeof(GameManager).Assembly;
    /// <summary>
    /// Keyed by simple class name. The engine assembly is scanned after the game's, so on a name
    /// clash its type overwrites the game's.
    /// </summary>
    static Dictionary<string, Type> componentTypes;
    /// <summary>
    /// Keys can be field names, class names or local variable names, as the scan finds them in the
    /// source.
    /// </summary>
    static Dictionary<string, HashSet<Type>> carries;     // field or class name -> components it must carry
    static HashSet<string> prefabNames;                   // names the code instantiates
    /// <summary>
    /// A field in this set is left unfilled, except that a null collection becomes empty.
    /// </summary>
    static HashSet<string> assigned;                      // "Class.field" that the class's own code sets
    /// <summary>
    /// A later Make with the same name replaces the earlier entry.
    /// </summary>
    static Dictionary<string, GameObject> named;          // shared scene objects, by field name
    static Dictionary<string, GameObject> prefabs;        // prefabs the filler made, by "Class.field"
    /// <summary>
    /// Components that Carry added and that Fill has not yet filled.
    /// </summary>
    static Queue<Component> toFill;

    // Arrays and lists of objects that the scene sets, with the length the code indexes.
    static readonly Dictionary<string, int> lengths = new Dictionary<string, int>
    {
        { "UI_weaponeSetting.img_GearSlotIcons", 12 }, { "UI_weaponeSetting.top_menu_buttons", 3 },
        { "UI_weaponeSetting.weapone_equipt_slots", 5 }, { "UI_weaponeSetting.weapone_dmg_specs", 5 },
        { "UI_weaponeSetting.weapone_explain_texts", 5 },
        { "UI_Gear_Setting.img_Weapone_Thumbs", 4 },
        { "PotionManager.m_list_Text", 3 }, { "DrillDroneManager._prefabDrillDrones", 4 }, { "PatternManager._listPrefabPatterns", 7 },
        { "Player.weapone_bones_animators", 5 }, { "MonsterManager.monster_sprite", 5 },
        { "ResourceManager.text_gold_displays", 2 }, { "ResourceManager.text_jewel_displays", 2 },
        { "UIManager.list_WeaponeSlotButtons", 2 }, { "popup_weapone_info.text_specs", 8 },
        { "list_item_rank.img_gear", 3 }, { "ui_rank.img_my_gears", 3 }, { "panel_weapone_grade_up.btn_Must_Locking", 2 },
        { "ui_weapone_setting_drill_panel.drill_images", 4 }, { "btn_popup_exit.Images", 3 },
    };

    // Objects that start hidden in the scene.
    static readonly HashSet<string> hidden = new HashSet<string>
    {
    };

    static string SourceDir()
    {
        // Walks up from the program's base directory to the first folder that holds Game.csproj
        // and uses its src folder. It throws if no such folder exists.
        for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
            if (File.Exists(Path.Combine(d.FullName, "Game.csproj"))) return Path.Combine(d.FullName, "src");
        throw new DirectoryNotFoundException("src/ beside Game.csproj");
    }

    /// <summary>
    /// StartGame runs this only while carries is null, so the source is scanned once per process.
    /// </summary>
    static void ScanScripts()
    {
        componentTypes = new Dictionary<string, Type>();
        foreach (Assembly a in new[] { game, typeof(GameObject).Assembly })
            foreach (Type t in a.GetTypes())
                if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract) componentTypes[t.Name] = t;
        carries = new Dictionary<string, HashSet<Type>>();
        // Seeded with "prefab" so a field called exactly that is treated as a prefab.
        prefabNames = new HashSet<string> { "prefab" };
        Regex classDecl = new Regex(@"\bclass\s+(\w+)");
        // Group 1 is the owner written before GetComponent. It can be "x.", "x[i].", or either of
        // those followed by .gameObject or .transform: "arr[i].transform.GetComponent<Text>()"
        // gives owner "arr". A bare call, with no word character, dot or "]" before it, leaves
        // group 1 empty and means the enclosing class. The InChildren form is credited to the
        // owner itself.
        Regex getComp = new Regex(@"(?:(\w+)(?:\[[^\]]*\])?\s*(?:\.\s*(?:gameObject|transform))?\s*\.\s*|(?<![\w.\]]))GetComponent(?:InChildren)?\s*<\s*([\w.]+)\s*>");
        // Components that the code adds itself at run time, to objects that start without them.
        HashSet<string> runtimeAdded = new HashSet<string> { "MoveStraight", "MoveAiming", "BossBullet_MoveStraight",
            "BossBullet_CrazyGuide", "DrillDrone", "FontTargetObject", "BossStatusPatternIcon", "btn_tutor_trans" };
        // "Instantiate(prefabs[i], p)" captures "prefabs[i]". The index is stripped at the Add,
        // and only the last dotted part is kept.
        Regex inst = new Regex(@"Instantiate\s*(?:<[^>]*>)?\s*\(\s*([\w.]+(?:\[[^\]]*\])?)");
        // Reads only the .cs files directly in src; subfolders are not searched.
        string[] texts = Directory.GetFiles(SourceDir(), "*.cs").Select(File.ReadAllText).ToArray();
        assigned = new HashSet<string>();
        // Matches a name followed by "=" but not "==", where the name is not preceded by a dot or
        // word character. "a.b = 1" and "x += 1" are not counted.
        Regex assign = new Regex(@"(?<![\w.])(?:this\.)?(\w+)\s*=(?!=)");
        // What the code fetches from an instance it made (x = Instantiate(prefab); x.GetComponent<T>()) the prefab carries.
        Regex alias = new Regex(@"(\w+)\s*=\s*(?:\(\w+\)\s*)?(?:GameObject\.)?Instantiate\s*(?:<[^>]*>)?\s*\(\s*([\w.]+)");
        // Matches an Instantiate(field...) whose result has GetComponent<T> called on it in the
        // same expression, with an optional closing cast parenthesis. T is credited to the field.
        Regex instGet = new Regex(@"Instantiate\s*(?:<[^>]*>)?\s*\(\s*([\w.]+)[^;]*?\)\s*\)?\s*\.\s*(?:gameObject\s*\.\s*)?GetComponent\s*<\s*(\w+)\s*>");
        foreach (string text in texts)
        {
            // Class declarations with their positions, so each later match is credited to the
            // nearest class declared before it.
            List<Match> classes = classDecl.Matches(text).Cast<Match>().ToList();
            Dictionary<string, string> made = new Dictionary<string, string>();
            // Per file, maps a variable to the field it was instantiated from. A later assignment
            // to the same variable replaces the entry.
            foreach (Match m in alias.Matches(text)) made[m.Groups[1].Value] = m.Groups[2].Value.Split('.').Last();
            foreach (Match m in instGet.Matches(text))
            {
                Type t;
                string prefab = m.Groups[1].Value.Split('.').Last();
                // Type names that are not known components are ignored.
                if (!componentTypes.TryGetValue(m.Groups[2].Value, out t)) continue;
                if (!carries.ContainsKey(prefab)) carries[prefab] = new HashSet<Type>();
                carries[prefab].Add(t);
            }
            foreach (Match m in assign.Matches(text))
            {
                Match owner = classes.LastOrDefault(c => c.Index < m.Index);
                if (owner != null) assigned.Add(owner.Groups[1].Value + "." + m.Groups[1].Value);
            }
            foreach (Match m in getComp.Matches(text))
            {
                Type t;
                string typeName = m.Groups[2].Value.Split('.').Last();
                if (!componentTypes.TryGetValue(typeName, out t) || runtimeAdded.Contains(typeName)) continue;
                string owner = m.Groups[1].Success ? m.Groups[1].Value : "this";
                if (owner == "this" || owner == "base" || owner == "gameObject" || owner == "transform")
                    owner = classes.LastOrDefault(c => c.Index < m.Index)?.Groups[1].Value;
                // An owner written as "instance" is credited to GameManager.
                if (owner == "instance") owner = "GameManager";
                // Null when the match comes before any class declaration in the file.
                if (owner == null) continue;
                // A variable made by Instantiate passes the type to both its own name and the
                // source field, so the prefab carries what is fetched from its copies.
                foreach (string key in made.ContainsKey(owner) ? new[] { owner, made[owner] } : new[] { owner })
                {
                    if (!carries.ContainsKey(key)) carries[key] = new HashSet<Type>();
                    carries[key].Add(t);
                }
            }
            foreach (Match m in inst.Matches(text))
                prefabNames.Add(Regex.Replace(m.Groups[1].Value, @"\[.*$", "").Split('.').Last());
        }
    }

    /// <summary>Builds the main scene (a fresh engine state) and sends it Awake and OnEnable.</summary>
    public static void StartGame()
    {
        // The invariant culture keeps number parsing and formatting the same on any machine.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // Clears the engine state before building.
        EngineLoop.Reset();
        if (carries == null) ScanScripts();
        named = new Dictionary<string, GameObject>();
        prefabs = new Dictionary<string, GameObject>();
        toFill = new Queue<Component>();
        // Loading "Gear_get_scene" later calls BuildGearScene.
        SceneManager.Register("Gear_get_scene", BuildGearScene);

        EngineLoop.BeginLoad("main");
        BuildMain();
        // The SetUp parts run before the filler, so the objects, lengths and fields they set are
        // seen by it. The Finish parts run after it.
        SetUpWeapons(); SetUpItems(); SetUpNetwork(); SetUpShop();
        Fill();
        FinishWeapons(); FinishItems(); FinishNetwork(); FinishShop();
        // Every managed screen has its close button.
        UIManager ui = named["uiManager"].GetComponent<UIManager>();
        // Transform.Find looks at direct children by name, so a screen that already has a btn_exit
        // child gets no second one.
        foreach (Transform screen in new[] { ui.Ui_WeaponeSetting, ui.UI_PlayerEnhance, ui.UI_DungeonSelect, ui.UI_Quest, ui.UI_Jewel_Shop, ui.UI_Rank, ui.UI_Option })
            if (screen.Find("btn_exit") == null) Make("btn_exit", screen, typeof(btn_exit), typeof(Button));
        // Hidden objects are switched off only after everything is built and filled, and before
        // EndLoad.
        foreach (string name in hidden)
            if (named.ContainsKey(name)) named[name].SetActive(false);
        EngineLoop.EndLoad();
    }

    static void BuildMain()
    {
        GameObject camera = Make("main_camera", null, typeof(Camera));
        // The camera is tagged MainCamera and sits at z -10, in front of the sprites at z 0.
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
        Make("Canvas", null, typeof(Canvas));
        GameManager gm = Make("GameManager", null, typeof(GameManager)).GetComponent<GameManager>();
        // The player's Start makes its weapon list, so it comes before the weapon manager's Start fills it.
        Player player = Make("player", null, typeof(Player), typeof(BoxCollider2D)).GetComponent<Player>();
        // The player sits on the left at x -6. The monster centre is at x 3.5.
        player.transform.position = new Vector3(-6f, 0, 0);
        player.tag = "Player";
        player.GetComponent<BoxCollider2D>().size = new Vector2(2f, 4f);
        // AimRig turns the weapon bones toward the focus point every LateUpdate.
        player.gameObject.AddComponent<AimRig>().player = player;
        string[] bones = { "Pos_Weapone_Basic", "Pos_Weapone_Upper", "Pos_Weapone_Lower", "Pos_Weapone_Auto", "Pos_Weapone_Ammo" };
        // heights[i] is the local height of bones[i]: Upper is 1.5 above the player's centre and
        // Lower 1.5 below.
        float[] heights = { 0f, 1.5f, -1.5f, 0.75f, -0.75f };
        for (int i = 0; i < bones.Length; i++)
            Make(bones[i], player.transform, typeof(Anima2D.Bone2D)).transform.localPosition = new Vector3(0, heights[i], 0);

        Make("weaponeManager", null, typeof(WeaponeManager));

        // Bullets, damage numbers and effects: prefabs handed out by the pools.
        GameObject bullet = Prefab("Bullet", typeof(bullet_fire), typeof(SpriteRenderer), typeof(BoxCollider2D));
        bullet.tag = "Bullet";
        GameObject bossBullet = Prefab("BossBullet", typeof(BossBullet), typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Rigidbody2D));
        GameObject bossCriBullet = Prefab("BossCriBullet", typeof(BossBullet), typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Rigidbody2D));
        // Pool reads FontObjectPool.prefab from the prefab's FontPooledObject component, which
        // Carry adds through the prefab class's carries.
        gm.PlayerBulletObjectPool = Pool("PlayerBulletObjectPool", bullet);
        gm.BossBulletObjectPool = Pool("BossBulletObjectPool", bossBullet);
        gm.BossCriticalObjectPool = Pool("BossCriticalObjectPool", bossCriBullet);
        gm.FakeEffectObjectPool = Pool("FakeEffectObjectPool", Prefab("FakeObject", typeof(FakeObject), typeof(SpriteRenderer)));
        // Each damage-number prefab is registered under a Resources path and also pooled. Those
        // two pools are assigned to no field here; Make records them by name for the filler to
        // match.
        FloatingText normal = FontPrefab("PopupTextParent"), critical = FontPrefab("PopupTextCritiParent");
        Resources.Register("Prefab/font/PopupTextParent", normal.gameObject);
        Resources.Register("Prefab/font/PopupTextCritiParent", critical.gameObject);
        Pool("FontNormalObjectPool", normal.gameObject);
        Pool("FontCriticalObjectPool", critical.gameObject);
        BulletManager bullets = Make("bulletManager", null, typeof(BulletManager)).GetComponent<BulletManager>();
        bullets.Bullet = bullet.GetComponent<bullet_fire>();
        bullets.pre_BossBullet = bossBullet.GetComponent<BossBullet>();
        bullets.pre_BossCriBullet = bossCriBullet.GetComponent<BossBullet>();
        bullets.bullet_names = new[] { "bullet_1", "bullet_2", "bullet_3", "bullet_4", "bullet_5" };
        EffectManager effects = Make("effectManager", null, typeof(EffectManager)).GetComponent<EffectManager>();
        effects._effectGoldObjectPool = Pool("_effectGoldObjectPool", Prefab("EffectReward", typeof(EffectReward), typeof(SpriteRenderer), typeof(Rigidbody2D)));
        effects._effectObjectPool = Make("_effectObjectPool", null, typeof(EffectObjectPool)).GetComponent<EffectObjectPool>();
        effects._effectObjectPool.prefab = Prefab("SpriteEffect", typeof(SpriteEffectObject), typeof(SpriteRenderer)).GetComponent<SpriteEffectObject>();
        effects.list_animation_sprite_data = new List<AnimationSpriteData>();
        for (int i = 1; i <= 3; i++)
            effects.list_animation_sprite_data.Add(new AnimationSpriteData { list_sprite = new List<Sprite> { Resources.Load<Sprite>("Effect/" + i + "/1"), Resources.Load<Sprite>("Effect/" + i + "/2") } });
        // The lucky strike plays its frames once; having no pool, it is then destroyed.
        SpriteEffectObject lucky = Prefab("LuckyStrike", typeof(SpriteEffectObject), typeof(SpriteRenderer)).GetComponent<SpriteEffectObject>();
        lucky.frames = new List<Sprite> { Resources.Load<Sprite>("Effect/LuckyStrike/1"), Resources.Load<Sprite>("Effect/LuckyStrike/2") };
        // The frame time comes from the component's own fps value.
        lucky.frameTime = 1f / lucky.fps;
        effects.Prefab_LuckyStrikeObject = lucky.gameObject;

        // Monsters spawn on the right of the screen; the tank's weapons sit on the left and fire to the right.
        MonsterManager monsters = gm.GetComponent<MonsterManager>();
        GameObject monster = Prefab("Monster", typeof(Monster), typeof(SpriteRenderer), typeof(BoxCollider2D));
        monster.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
        monsters.monster = new[] { monster.GetComponent<Monster>() };
        monsters.prefab_BossMonster = Prefab("BossMonster", typeof(BossMonster), typeof(SpriteRenderer));
        monsters.prefab_BossMonster.transform.localScale = new Vector3(3f, 3f, 1f);
        monsters.MonsterCenterPos = Make("MonsterCenterPos", null);
        monsters.MonsterCenterPos.transform.position = new Vector3(3.5f, 0, 0);
        // One boss sprite prefab for each dungeon table row, registered under that row's "no" and
        // scaled 3x.
        foreach (var d in CSVReader.Read("dungeon"))
            Resources.Register("BossSprite/" + d["no"], Scale(Prefab("BossSprite" + d["no"], typeof(SpriteRenderer)), 3f));
        Resources.Register("Sprites/ranking_guarder/ranking_guarder", Scale(Prefab("ranking_guarder", typeof(SpriteRenderer)), 3f));
        foreach (var w in CSVReader.Read("weapone"))
        {
            // One weapon prefab for each weapon table row, numbered from the row's "no" and
            // registered by that number.
            GameObject weapon = Prefab("Weapone" + w["no"], typeof(Weapone), typeof(SpriteRenderer));
            weapon.GetComponent<Weapone>().weaponeNumber = int.Parse(w["no"].ToString());
            Resources.Register("Prefab/Weapone/" + w["no"], weapon);
        }
        Make("Exploder2D", null, typeof(Exploder2D.Exploder2DObject), typeof(Exploder2D.Exploder2DSingleton));

        // The main screen's buttons that no field points at, and the popups that carry their script.
        Transform main = Make("Ui_MainScreen", null, typeof(UI_mainScreen)).transform;
        // The main menu and stage-init buttons go under the main screen.
        Make("btn_main_menu", main, typeof(btn_main_ui));
        Make("btn_stage_init", main, typeof(UI_Main_BtnStageInit), typeof(Button), typeof(Image));
        Make("popup_NewWeaponeGet", null, typeof(popup_NewWeaponeGet));
    }

    static GameObject Scale(GameObject go, float s) { go.transform.localScale = new Vector3(s, s, 1f); return go; }

    /// <summary>A prefab: a template outside the scene, carrying the given components.</summary>
    static GameObject Prefab(string name, params Type[] types)
    {
        GameObject go = new GameObject(name);
        // Registering the object as a prefab keeps it a template rather than part of the scene.
        EngineLoop.MakePrefab(go);
        foreach (Type t in types) Carry(go, t);
        // Every collider on a prefab is made a trigger.
        foreach (Collider2D c in go.GetComponents<Collider2D>()) c.isTrigger = true;
        return go;
    }

    static FontObjectPool Pool(string name, GameObject prefab)
    {
        FontObjectPool pool = Make(name, null, typeof(FontObjectPool)).GetComponent<FontObjectPool>();
        pool.prefab = prefab.GetComponent<FontPooledObject>();
        return pool;
    }

    /// <summary>A damage number: the text sits on the first child, with its outline.</summary>
    static FloatingText FontPrefab(string name)
    {
        GameObject go = Prefab(name, typeof(FloatingText));
        GameObject text = new GameObject("Text");
        text.transform.SetParent(go.transform, false);
        // The child is registered as a prefab as well, like its parent.
        EngineLoop.MakePrefab(text);
        Carry(text, typeof(Text));
        Carry(text, typeof(CustomOutline));
        return go.GetComponent<FloatingText>();
    }

    // Each part of the scene that needs more than the filler gives sets itself up in its own file:
    // SetUp* runs before the filler (make objects, set fields, array lengths), Finish* after it.
    static partial void SetUpWeapons(); static partial void FinishWeapons();
    static partial void SetUpItems(); static partial void FinishItems();
    static partial void SetUpNetwork(); static partial void FinishNetwork();
    static partial void SetUpShop(); static partial void FinishShop();

    static void BuildGearScene()
    {
        // An existing named table is kept, so fields of the gear scene can resolve to objects of
        // the main scene.
        named = named ?? new Dictionary<string, GameObject>();
        Make("Gear_GetScene", null, typeof(Gear_GetScene));
        Fill();
    }

    /// <summary>A scene object carrying the given components (and what their scripts fetch from it).</summary>
    static GameObject Make(string name, Transform parent, params Type[] types)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        // Each given type comes with what its class carries, and then the object's own name adds
        // what that name carries.
        foreach (Type t in types) Carry(go, t);
        Carry(go, name);
        named[name] = go;
        return go;
    }

    static void Carry(GameObject go, string name)
    {
        foreach (Type t in Carried(name).ToArray()) Carry(go, t);
    }

    static Component Carry(GameObject go, Type t)
    {
        // Every GameObject already has its Transform, so neither transform type is added.
        if (t == typeof(Transform) || t == typeof(RectTransform)) return go.transform;
        Component c = go.GetComponent(t);
        // A component that is already there is returned without being queued again, so it is
        // filled once. This also ends the recursion through Carry by name.
        if (c != null) return c;
        c = go.AddComponent(t);
        // New components wait for Fill, and what their class fetches from itself is added in turn.
        toFill.Enqueue(c);
        Carry(go, t.Name);
        return c;
    }

    static void Fill()
    {
        // Filling can carry new components onto objects and queue them, so the loop runs until the
        // queue is drained.
        while (toFill.Count > 0)
        {
            Component c = toFill.Dequeue();
            // Engine components keep their defaults.
            if (c.GetType().Assembly != game) continue;
            foreach (FieldInfo f in EngineLoop.AllFields(c.GetType()))
            {
                // Inherited fields come through too, but only those declared in the game assembly
                // and serialized.
                if (f.DeclaringType.Assembly != game || !EngineLoop.IsSerialized(f)) continue;
                // A field hidden in the inspector, or set by its class's own code, is not filled.
                // If it is a null array it becomes a zero-length array; if it is a null list it
                // becomes an empty one.
                if (f.IsDefined(typeof(HideInInspector), false) || assigned.Contains(f.DeclaringType.Name + "." + f.Name))
                {
                    // Not set in the scene: a serialized list or array still loads empty, never null.
                    if (f.GetValue(c) == null && (f.FieldType.IsArray || typeof(IList).IsAssignableFrom(f.FieldType)))
                        f.SetValue(c, f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType));
                    continue;
                }
                {
                    object v = f.GetValue(c);
                    // The key uses the runtime class name, "PotionManager.m_list_Text" for
                    // example, and that key is what lengths is looked up by.
                    object filled = FillValue(c, f.Name, f.FieldType, v, c.GetType().Name + "." + f.Name);
                    // The value is written back only when a new one was made.
                    if (!ReferenceEquals(filled, v)) f.SetValue(c, filled);
                }
            }
        }
    }

    static bool IsObject(Type t) { return typeof(UnityEngine.Object).IsAssignableFrom(t); }

    static object FillValue(Component owner, string name, Type t, object v, string key, string goName = null)
    {
        // A live Unity object is kept; a null or destroyed one is resolved. Array and list entries
        // pass goName as the field name plus the index.
        if (IsObject(t)) return v is UnityEngine.Object o && o ? v : Resolve(owner, name, t, goName ?? name);
        if (t.IsArray)
        {
            Array a = (Array)v;
            Type e = t.GetElementType();
            int len;
            // A non-empty array of plain values is kept as it is. A non-empty array of objects
            // keeps its length and has its empty slots filled.
            if (a != null && a.Length > 0) { if (!IsObject(e)) return v; len = a.Length; }
            else len = key != null && lengths.TryGetValue(key, out len) ? len : 0;
            Array result = a != null && a.Length == len ? a : Array.CreateInstance(e, len);
            // Entry keys are null, so nested arrays never take a length.
            for (int i = 0; i < len; i++) result.SetValue(FillValue(owner, name, e, result.GetValue(i), null, name + i), i);
            return result;
        }
        if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
        {
            IList list = (IList)(v ?? Activator.CreateInstance(t));
            Type e = t.GetGenericArguments()[0];
            int len;
            // A list is filled only while it is empty and its length is known.
            // "UIManager.list_WeaponeSlotButtons" gives 2 entries, list_WeaponeSlotButtons0 and
            // list_WeaponeSlotButtons1, which SetUpWeapons made.
            if (list.Count == 0 && key != null && lengths.TryGetValue(key, out len))
                for (int i = 0; i < len; i++) list.Add(FillValue(owner, name, e, null, null, name + i));
            return list;
        }
        if (v == null && t.IsClass && t != typeof(string) && t.IsDefined(typeof(SerializableAttribute), false))
        {
            // A null [Serializable] class gets an instance, which may come from a non-public
            // constructor, and its public instance fields are filled under "Type.field" keys.
            object inst = Activator.CreateInstance(t, true);
            foreach (FieldInfo f in EngineLoop.AllFields(t))
                if (!f.IsStatic && f.IsPublic) f.SetValue(inst, FillValue(owner, f.Name, f.FieldType, f.GetValue(inst), t.Name + "." + f.Name));
            return inst;
        }
        // Any other value is left as it is: numbers, strings, structs and non-null objects.
        return v;
    }

    static UnityEngine.Object Resolve(Component owner, string name, Type t, string goName)
    {
        if (!(t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)))
            return Resources.Load(owner.GetType().Name + "/" + goName, t);   // art: a blank placeholder
        bool inPrefab = EngineLoop.IsPrefab(owner.gameObject);
        // A field counts as a prefab when its name is instantiated somewhere in the source or
        // contains "prefab" in any case.
        bool prefab = prefabNames.Contains(name) || name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0;
        GameObject go;
        if (!inPrefab && !prefab)
        {
            // A scene object already recorded under this name is reused.
            if (named.TryGetValue(goName, out go) && go) return As(go, t);
            // These are the types used to look for one existing object that already carries them.
            // An array entry looks for none. A field of a game MonoBehaviour type looks for its
            // own type. A GameObject or Transform field looks for the game types its name carries.
            Type[] wanted = goName != name ? new Type[0]   // an array's entries are objects of their own
                : typeof(MonoBehaviour).IsAssignableFrom(t) && t.Assembly == game ? new[] { t }
                : t == typeof(GameObject) || t == typeof(Transform) ? Carried(name).Where(ct => ct.Assembly == game).ToArray()
                : new Type[0];
            foreach (Type ct in wanted)
            {
                GameObject single = Single(ct);
                // A single match also gets what the field's name carries and is recorded under
                // that name.
                if (single != null) { Carry(single, name); named[goName] = single; return As(single, t); }
            }
        }
        string asset = owner.GetType().Name + "." + goName;
        // Prefab objects are cached by owner class and field, so every component of one class that
        // shares the field gets the same asset.
        if (prefab && prefabs.TryGetValue(asset, out go)) return As(go, t);   // one asset, however many users
        go = new GameObject(goName);
        if (prefab) prefabs[asset] = go;
        // Prefabs get no parent; scene objects become children of the owner.
        go.transform.SetParent(prefab ? null : owner.transform, false);
        if (t != typeof(GameObject)) Carry(go, t);
        Carry(go, name);
        if (prefab || inPrefab) EngineLoop.MakePrefab(go);
        else if (t == typeof(GameObject) || t == typeof(Transform) || t.Assembly == game) named[goName] = go;
        return As(go, t);
    }

    static IEnumerable<Type> Carried(string name)
    {
        HashSet<Type> types;
        return carries.TryGetValue(name, out types) ? types : Enumerable.Empty<Type>();
    }

    static GameObject Single(Type t)
    {
        GameObject found = null;
        foreach (GameObject g in named.Values)
            if (g && g.GetComponent(t) != null) { if (found != null && found != g) return null; found = g; }
        return found;
    }

    static UnityEngine.Object As(GameObject go, Type t)
    {
        if (t == typeof(GameObject)) return go;
        // A component is returned through Carry, so the object gets it if it lacks it.
        return Carry(go, t);
    }
}
