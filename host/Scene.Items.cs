// The items part of the main scene: drill drone, potions, quests and the tutorial. It sets what the
// filler can't tell: the prefabs' components, one button a potion, the quest list row, the main-screen
// buttons with their tutorial ids, the tutorial's highlight buttons, and the clicks the scene wires.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneBuilder
{
    static partial void SetUpItems()
    {
        // The grade-up button registers its tutorial id in its own Start, which comes before the weapon
        // popup hides itself in its Start: made first, it is put into the popup once that is built.
        Make("btn_grade_up_by_gold", null, typeof(Button), typeof(Image), typeof(Button_Tutor_SetUp));

        // One use button a potion, each with its own cool-time text and particle.
        GameObject potions = Make("potionManager", named["GameManager"].transform, typeof(PotionManager));
        PotionManager pm = potions.GetComponent<PotionManager>();
        pm.potion_ui = new btn_potion_use[3];
        for (int i = 0; i < pm.potion_ui.Length; i++)
        {
            btn_potion_use b = Make("potion_ui" + i, potions.transform, typeof(btn_potion_use), typeof(Button), typeof(Image)).GetComponent<btn_potion_use>();
            b.potion_number = i;
            b.txt_CoolTime = Make("txt_CoolTime" + i, b.transform, typeof(Text)).GetComponent<Text>();
            b._Particle = Make("_Particle" + i, b.transform);
            pm.potion_ui[i] = b;
        }
    }

    static partial void FinishItems()
    {
        GameManager gm = named["GameManager"].GetComponent<GameManager>();
        UIManager ui = gm.uiManager;

        // Prefabs: the drones (DrillDrone is added at run time), the quest row, the jewel reward.
        foreach (GameObject drone in gm.GetComponent<DrillDroneManager>()._prefabDrillDrones)
        {
            Carry(drone, typeof(Animator));
            Carry(drone, typeof(SpriteRenderer));
        }
        UI_quest quest = ui.UI_Quest.GetComponent<UI_quest>();
        Carry(quest._prefab_ListItem_Quest, typeof(listItemQuest));
        Carry(quest._prefab_ListItem_Quest, typeof(QuestRowName));
        quest._panel = Make("quest_list", quest.transform).transform;   // not the weapon list's _panel
        quest.list_DailyQuestObject = new List<listItemQuest>();   // a serialized list is never null
        quest.list_MainQuestObject = new List<listItemQuest>();
        Carry(ui.Popup_Jewel_Reward.gameObject, typeof(popup_jewel_reward));

        // Main-screen buttons: the menu buttons the tutorial points at, the quest alert and progress text.
        Transform main = ui.Ui_MainScreen;
        string[] menus = { "btn_main_ui_enhance", "btn_main_ui_inventory", "btn_main_ui_dungeon", "btn_main_ui_mission" };
        foreach (string menu in menus)
            Make(menu, main, typeof(btn_main_ui), typeof(Button), typeof(Image), typeof(Button_Tutor_SetUp)).GetComponent<Button_Tutor_SetUp>().String_TutorBtn_Id = menu;
        Carry(named["btn_main_ui_mission"], typeof(UI_Main_BtnQuest));
        Make("txt_main_quest_alert", main, typeof(Text), typeof(UI_Main_QuestAlert));

        // Tutorial ids on the scene buttons that own them.
        UI_weaponeSetting setting = ui.Ui_WeaponeSetting.GetComponent<UI_weaponeSetting>();
        UI_dungeonSelect dungeon = ui.UI_DungeonSelect.GetComponent<UI_dungeonSelect>();
        panel_weapone_grade_up gradeUp = ui.Popup_WeaponeInfoNormal.GetComponentInChildren<panel_weapone_grade_up>(true);
        gradeUp.btn_grade_up_by_gold.transform.SetParent(gradeUp.transform, false);
        var ids = new Dictionary<string, GameObject>
        {
            { "btn_player_attack_enhance", ui.UI_PlayerEnhance.GetComponent<UI_PlayerEnhance>()._btn_Tutor_Enhance.gameObject },
            { "btn_grade_up_by_Gold", gradeUp.btn_grade_up_by_gold.gameObject },
            { "btn_dungeon_enter_by_ticket", dungeon.btn_FreeTimer_DungeonEnter.gameObject },
            { "btn_dungeon_setting_level_up", dungeon.btn_Level_Up.gameObject },
            { "btn_gear_equipt", setting.btn_Gear_Equipt.gameObject },
            { "btn_weapone_setting_gear_mix", setting.btn_Gear_Mix.gameObject },
            { "btn_stage_init_popup_no", ui.Popup_StageInit.GetComponent<popup_Stage_Init>().btn_no },
        };
        GameObject weaponRow = setting.ui_weapone_inventory.GetComponent<InventoryUI>()._prefab_ListItem_Weapone;
        Carry(weaponRow, typeof(Button));    // the pistol rows carry the tutorial's ids (InventoryUI)
        Carry(weaponRow, typeof(Image));
        Carry(weaponRow, typeof(WeaponRowClick));
        foreach (var id in ids)
        {
            Carry(id.Value, typeof(Image));
            ((Button_Tutor_SetUp)Carry(id.Value, typeof(Button_Tutor_SetUp))).String_TutorBtn_Id = id.Key;
        }

        // The tutorial's highlight buttons, one a step of each tutorial ("press tutor_btn_1_2 Click"
        // clicks one), and the finger with its message.
        ui_tutor_screen_black black = ui.UI_Tutor_Screen_Black.GetComponent<ui_tutor_screen_black>();
        black.list_tutor_objects = new List<Tutor_Objects>();
        foreach (var tutor in CSVReader.Read("tutorial").GroupBy(r => int.Parse(r["tutor_number"].ToString())))
            black.list_tutor_objects.Add(new Tutor_Objects
            {
                tutor_number = tutor.Key,
                _objects = tutor.Select(r => Make("tutor_btn_" + tutor.Key + "_" + r["step_number"], black.transform, typeof(Button), typeof(Image), typeof(SceneButton))).ToArray()
            });
        Carry(black._object_FingerPointer, typeof(Animator));
        Carry(black._object_FingerPointer, typeof(Text));

        Fill();

        // The clicks the scene wires on the buttons that the tutorial copies.
        btn_main_ui[] opens = menus.Select(m => named[m].GetComponent<btn_main_ui>()).ToArray();
        opens[0].GetComponent<Button>().onClick.AddListener(opens[0].onClick_PLAYER_ENHANCE_BUTTON);
        opens[1].GetComponent<Button>().onClick.AddListener(opens[1].onClick_INVENTORY_BUTTON);
        opens[2].GetComponent<Button>().onClick.AddListener(opens[2].onClick_DUNGEON_SELECT_BUTTON);
        opens[3].GetComponent<Button>().onClick.AddListener(opens[3].onClick_QUEST_SELECT);
        UI_PlayerEnhance enhance = ui.UI_PlayerEnhance.GetComponent<UI_PlayerEnhance>();
        enhance._btn_Tutor_Enhance.onClick.AddListener(() => enhance.GetComponentsInChildren<EnhanceItemPanel>(true).First(p => p.enhanceItemNumber == 0).upgrade_thisEnhanceItem());
        gradeUp.btn_grade_up_by_gold.onClick.AddListener(gradeUp.onClick_Grade_Gold_Up);
        dungeon.btn_FreeTimer_DungeonEnter.onClick.AddListener(dungeon.OnClick_DungeonEnter);
        dungeon.btn_Level_Up.onClick.AddListener(dungeon.OnClickUpLevel);
        setting.btn_Gear_Equipt.onClick.AddListener(setting.OnClick_ShowGear_EquiptUi);
        setting.btn_Gear_Mix.onClick.AddListener(setting.OnClick_ShowGear_MixUi);
    }
}

/// <summary>
/// The host's part, not the game's: names a quest list row after its quest ("quest_7"), so that a
/// typed command can press one row of the list.
/// </summary>
public class QuestRowName : MonoBehaviour
{
    void Start() { name = "quest_" + GetComponent<listItemQuest>()._csvData.quest_number; }
}

/// <summary>
/// The host's part, not the game's: the weapon list row's button calls the row's click, as the row
/// prefab's button would in the scene (a copy of a button starts with no listeners).
/// </summary>
public class WeaponRowClick : MonoBehaviour
{
    void Awake() { GetComponent<Button>().onClick.AddListener(GetComponent<listItemWeapone>().onClick_ListItemButton); }
}
