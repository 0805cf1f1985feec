// The network part of the main scene: dungeon select, ranking, id registration, gifts,
// cloud save and load, the ban screen and the gold carriage. It sets what the filler can't tell: the
// rows that these screens instantiate, the boss status pattern icons and attack pattern values, the id
// input field, the option popups that stand beside the save panel (it hides itself when they open), and
// the clicks the scene wires to methods of other objects.
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneBuilder
{
    static partial void FinishNetwork()
    {
        GameManager gm = named["GameManager"].GetComponent<GameManager>();
        UIManager ui = gm.uiManager;

        // Rows: ranking, gifts, dungeon drops, gold carriage rewards.
        ui.UI_Rank.GetComponent<ui_rank>().prefab_rank_list_item = Prefab("list_item_rank", typeof(list_item_rank));
        UI_Option option = ui.UI_Option.GetComponent<UI_Option>();
        option.panel_gifts.GetComponent<panel_gift>()._prefab_Gift_ListItem = Prefab("listitem_gift", typeof(listitem_gift));
        UI_dungeonSelect dungeon = ui.UI_DungeonSelect.GetComponent<UI_dungeonSelect>();
        dungeon.prefab_Dungeon_Get_weapone_listItem = Prefab("prefab_DungeonWeaponeGetItemList", typeof(prefab_DungeonWeaponeGetItemList));
        dungeon.MAX_DUNGEON_NUMBER = CSVReader.Read("dungeon").Count;
        popup_gold_carriage carriage = (popup_gold_carriage)Carry(gm.popupManager.popup_GoldCarriage, typeof(popup_gold_carriage));
        carriage.prefab_weapone_reward_item = Prefab("list_item_gold_carriage_reward", typeof(list_item_gold_carriage_reward));

        // A boss's status pattern icons sit in a row spaced by the icon sprite's width.
        foreach (GameObject icon in gm.GetComponent<PatternManager>()._listPrefabPatterns)
            ((SpriteRenderer)Carry(icon, typeof(SpriteRenderer))).sprite = Resources.Load<Sprite>("Pattern/" + icon.name);

        // The id is typed into an input field that shows in the register panel's text.
        ui_id_register register = ui.UI_Rank.GetComponent<ui_rank>().ui_input_regi.GetComponent<ui_id_register>();
        Make("input_id", register.transform, typeof(InputField)).GetComponent<InputField>().textComponent = register.txt_input_text_id;
        register.txt_warning.text = "이미 사용중인 아이디입니다.";

        // The save panel's popups: beside the panel, with their buttons.
        panel_option_save_load save = option.panel_save_and_load.GetComponent<panel_option_save_load>();
        foreach (Transform popup in new[] { save._popup_Load_Panel, save._popup_Init_Warning, save._popup_Force_Restart })
            popup.SetParent(option.transform, false);
        Wire(Make("btn_init_yes", save._popup_Init_Warning, typeof(Button)), save.Process_Init);
        Wire(Make("btn_init_no", save._popup_Init_Warning, typeof(Button)), save.ReturnTo_SaveLoadPanel);
        Wire(save._popup_Load_Panel.GetComponent<panel_option_load_progress>().btn_restart.gameObject, save.RebootGame);
        Wire(Make("btn_force_restart", save._popup_Force_Restart, typeof(Button)), save.RebootGame);
        Make("txt_force_restart", save._popup_Force_Restart, typeof(Text)).GetComponent<Text>().text = "기기 초기화 완료. 게임을 재시작해주세요.";

        // The retreat button gives up the dungeon fight.
        StageManager stage = gm.stageManager;
        Wire(stage.btn_Dungeon_Retreat.gameObject, stage.fail_HuntingBoss);

        // The boss's attack patterns: bullets a pattern and per pattern level, the terms between shots,
        // and the hack pattern's ring around the boss.
        BossAttackPatternManager patterns = gm.bossAttackPatternManager;
        patterns.AttackPatternStraight_bullet_amount = 3; patterns.AttackPatternStraight_fire_term = 0.3f; patterns.AttackPatternStraight_level_increase_amount = 2;
        patterns.AttackPatternRadial_bullet_amount = 12; patterns.AttackPatternRadial_level_increase_amount = 4;
        patterns.AttackPatternHack_bullet_amount = 6; patterns.AttackPatternHack_radious_distance = 1.5f; patterns.AttackPatternHack_hack_amount = 3;
        patterns.AttackPatternHack_fire_term = 0.5f; patterns.AttackPatternHack_level_increase_amount = 1;
        patterns.AttackPatternGuide_bullet_amount = 3; patterns.AttackPatternGuide_fire_term = 0.5f; patterns.AttackPatternGuide_level_increase_amount = 1;
        patterns.AttackPatternShotGun_bullet_amount = 5; patterns.AttackPatternShotGun_fire_term = 0.2f; patterns.AttackPatternShotGun_level_increase_amount = 1;

        Make("txt_ban", ui.UI_Badman_ban_popup, typeof(Text)).GetComponent<Text>().text = "이용이 제한된 아이디입니다.";
        Fill();
    }

    static void Wire(GameObject button, UnityEngine.Events.UnityAction call)
    {
        Carry(button, typeof(SceneButton));
        button.GetComponent<Button>().onClick.AddListener(call);
    }
}

/// <summary>
/// The host's part, not the game's: a typed "press BUTTON Click" clicks a scene button, which calls
/// what the scene wires to it, as a click in Unity does (press refuses a button that is not interactable).
/// </summary>
public class SceneButton : MonoBehaviour
{
    public void Click()
    {
        GetComponent<Button>().onClick.Invoke();
    }
}
