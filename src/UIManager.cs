/*
 * Controls which screens are visible. At most one managed screen is open at a time, recorded in
 * Selected_UI_Transform and flagged by m_popup_on, plus at most one sub popup flagged by
 * m_popup_sub_on. ShowUi opens screens by tag string: it refuses in dungeon mode or while any
 * popup is open, refreshes the chosen screen and shows it through ShowInventoryUI. HideUi closes
 * the recorded screen and runs the work tied to leaving it. Player reads POPUP_ON and IsPopupOn to
 * pause touches and automatic firing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour {
    /// <summary>
    /// Screens hidden on Awake. Ui_MainScreen is not in the list, so AllHide leaves it as the scene
    /// set it.
    /// </summary>
    private List<Transform> list_UIs;

    [Header("UI's")]
    public Transform Ui_MainScreen;
    public Transform Ui_WeaponeSetting;
    public Transform Ui_WeaponeInventoryListUi;
    public Transform UI_PlayerEnhance;
    public Transform UI_DungeonSelect;
    public Transform UI_Quest;
    public Transform UI_Jewel_Shop;
    public Transform UI_Rank;
    public Transform UI_Option;
    public Transform UI_Tutor_Screen_Black;
    public Transform UI_Badman_ban_popup;

    Transform Selected_UI_Transform;

    [Header("Popup")]
    public Transform Popup_WeaponeInfoNormal;
    public Transform Popup_EpicTutor;
    public Transform Popup_CharacterComment;
    public Transform Popup_GearInfoPopup;
    public Transform Popup_StageInit;
    public Transform Popup_Stage_Rank_Test_Result;
    public Transform Popup_Jewel_Reward;
    public Transform Popup_Potion_Buy;
    [Header("WeaponeSlotButtons")]
    public List<GameObject> list_WeaponeSlotButtons;
    /// <summary>
    /// m_popup_on marks an open managed screen and m_popup_sub_on an open sub popup. Deactivating
    /// objects directly does not reset either flag.
    /// </summary>
    bool m_popup_on;
    bool m_popup_sub_on;

    public bool POPUP_ON {
        get { return m_popup_on; }
    }

    private void Awake() {
        list_UIs = new List<Transform>();
        list_UIs.Add(Ui_WeaponeSetting);
        list_UIs.Add(Ui_WeaponeInventoryListUi);
        list_UIs.Add(UI_PlayerEnhance);
        list_UIs.Add(UI_DungeonSelect);
        list_UIs.Add(UI_Quest);
        list_UIs.Add(UI_Jewel_Shop);
        list_UIs.Add(UI_Rank);
        list_UIs.Add(UI_Option);
        list_UIs.Add(UI_Tutor_Screen_Black);
        list_UIs.Add(UI_Badman_ban_popup);

        AllHide();
    }

    /// <summary>
    /// Only deactivates objects. The popup flags and the recorded screen stay as they were, so
    /// callers that need input back must also clear them.
    /// </summary>
    public void AllHide() {
        for (int i = 0; i < list_UIs.Count; i++) {
            list_UIs[i].gameObject.SetActive(false);
        }
        Popup_EpicTutor.gameObject.SetActive(false);
        Popup_GearInfoPopup.gameObject.SetActive(false);
        Popup_StageInit.gameObject.SetActive(false);
        Popup_Stage_Rank_Test_Result.gameObject.SetActive(false);
        Popup_CharacterComment.gameObject.SetActive(false);
        Popup_Potion_Buy.gameObject.SetActive(false);
    }

    public bool IsPopupOn() {
        if (m_popup_on || m_popup_sub_on) {
            return true;
        }

        return false;
    }
    [Header("Tag Values")]
    public string tag_str_inventory = "inventory";
    public string tag_str_player_enhance = "player_enhance";
    public string tag_str_dungeon_select = "dungeon_select";
    public string tag_str_quest = "quest";
    public string tag_str_gear = "gear_setting";
    public string tag_str_jewel_shop = "jewel_shop";
    public string tag_str_rank = "ranking";
    public string tag_str_option = "option";
    public string tag_str_tutor_black = "tutor_black";
    public string tag_str_badman_ban_popup = "badman_popup";
    public void ShowUi(string TAG_STR) {
        // There are three guards: dungeon mode, an open popup from popupManager, and this class's
        // own flags. Any one of them makes the call do nothing.
        if (GameManager.instance.GetComponent<DungeonManager>().dungeon_mode) {
            return;
        }

        if (GameManager.instance.popupManager.checkIsPopupOn()) {
            return;
        }

        if (IsPopupOn()) {
            return;
        }

        if (TAG_STR == tag_str_inventory) {
            Ui_WeaponeSetting.GetComponent<UI_weaponeSetting>().SetWeaponeSpecToPanel();
            Ui_WeaponeSetting.GetComponent<UI_weaponeSetting>().ui_weapone_inventory.GetComponent<InventoryUI>().Update_CurUi();
            ShowInventoryUI(Ui_WeaponeSetting);
        } else if (TAG_STR == tag_str_player_enhance) {
            UI_PlayerEnhance.GetComponent<UI_PlayerEnhance>().Update_TutorialButton();
            UI_PlayerEnhance.GetComponent<UI_PlayerEnhance>().Update_All_FeeText();
            ShowInventoryUI(UI_PlayerEnhance);
        } else if (TAG_STR == tag_str_dungeon_select) {
            UI_DungeonSelect.GetComponent<UI_dungeonSelect>().update_TutorButton();
            ShowInventoryUI(UI_DungeonSelect);
            UI_DungeonSelect.GetComponent<UI_dungeonSelect>().SetDungeonUi(UI_DungeonSelect.GetComponent<UI_dungeonSelect>().dungeon_number);
            UI_DungeonSelect.GetComponent<UI_dungeonSelect>().Update_StageCanChallenge();
        } else if (TAG_STR == tag_str_quest) {
            UI_Quest.GetComponent<UI_quest>().OnVisibleUpdate();
            ShowInventoryUI(UI_Quest);
        } else if (TAG_STR == tag_str_jewel_shop) {
            UI_Jewel_Shop.GetComponent<UI_Shop>().update_DrillDronePanel();
            ShowInventoryUI(UI_Jewel_Shop);
        } else if (TAG_STR == tag_str_rank) {
            ShowInventoryUI(UI_Rank);
            UI_Rank.GetComponent<ui_rank>().UpdateUi();
            UI_Rank.GetComponent<ui_rank>().ui_input_regi.GetComponent<ui_id_register>().update_ThisPanelStatus();
        } else if (TAG_STR == tag_str_option) {
            GameManager.instance.SaveLockOn(true);
            ShowInventoryUI(UI_Option);
        } else if (TAG_STR == tag_str_tutor_black) {
            // The tutorial cover is shown without being recorded and without setting m_popup_on.
            // Input stays unblocked, HideUi() won't close it, and HideUi(Transform) turns it off.
            ShowInventoryUI(UI_Tutor_Screen_Black);
            m_popup_on = false;
            UI_Tutor_Screen_Black.GetComponent<ui_tutor_screen_black>().Off(false);
        } else if (TAG_STR == tag_str_badman_ban_popup) {
            ShowInventoryUI(UI_Badman_ban_popup);
        }
    }

    /// <summary>
    /// AllHide and HideUi clear the managed screen, and the sub popup flag is cleared with the
    /// sub popups AllHide closed, so the IsPopupOn check in ShowUi passes.
    /// </summary>
    public void Show_BadHuman_Popup() {
        AllHide();
        HideUi();
        m_popup_sub_on = false;
        ShowUi(tag_str_badman_ban_popup);
    }

    public void Hide_BadHuman_Popup() {
        AllHide();
        HideUi();
    }

    /// <summary>
    /// Ignored while a managed screen is open, so a second screen never replaces the first. Every
    /// screen except the tutorial cover is recorded for HideUi. Showing also moves the screen to
    /// world position (0, 0, 10).
    /// </summary>
    public void ShowInventoryUI(Transform uiFormat) {
        if (!m_popup_on) {
            if (uiFormat == UI_Tutor_Screen_Black) {
                uiFormat.gameObject.SetActive(true);
                uiFormat.transform.position = new Vector3(0, 0, 10);
            } else {
                Selected_UI_Transform = uiFormat;
                m_popup_on = true;
                uiFormat.gameObject.SetActive(true);
                uiFormat.transform.position = new Vector3(0, 0, 10);
            }
        }
    }

    /// <summary>
    /// 서브팝업은 un-managed 팝업이다. 그러므로 닫지 못할 수 있다.
    /// </summary>
    public void ShowSubPopup(Transform uiFormat) {
        // A second sub popup is ignored until HideSubPopup runs.
        if (!m_popup_sub_on) {
            m_popup_sub_on = true;
            uiFormat.gameObject.SetActive(true);
            uiFormat.transform.position = new Vector3(0, 0, 10);
        }
    }

    public void Update_SlotButtonsStatus() {
        for (int i = 0; i < list_WeaponeSlotButtons.Count; i++) {
            list_WeaponeSlotButtons[i].gameObject.GetComponent<btn_main_slotChange>().Update_SlotButtonActive();
        }
    }

    /// <summary>
    /// Clears the flag whichever popup is passed, so closing any sub popup lets the next one open.
    /// </summary>
    public void HideSubPopup(Transform uiFormat) {
        m_popup_sub_on = false;
        uiFormat.gameObject.SetActive(false);
    }

    /// <summary>
    /// Closes only the screen recorded by ShowInventoryUI. Leaving the dungeon screen stops its
    /// network posting, and leaving the option screen lifts the save lock taken in ShowUi and makes
    /// the saves it skipped (gifts claimed there).
    /// </summary>
    public void HideUi() {
        // With nothing recorded this does nothing, and clearing the record makes a repeated call a
        // no-op.
        if (Selected_UI_Transform != null) {
            if (Selected_UI_Transform == UI_DungeonSelect) {
                GameManager.instance.GetComponent<DungeonNetworkManager>().Stop_Posting();
            } else if (Selected_UI_Transform == UI_Option) {
                GameManager.instance.SaveLockOn(false);
                GameManager.instance.weaponeManager.Save_WeaponeSavedGameData();
                GameManager.instance.potionManager.SavePotionData();
                GameManager.instance.GetComponent<DrillDroneManager>().Save_DrillDroneSaveData();
                GameManager.instance.GetComponent<GearManager>().Save_GearData();
            }
            m_popup_on = false;
            Selected_UI_Transform.gameObject.SetActive(false);
            Selected_UI_Transform = null;
        }
    }
    /// <summary>
    /// Only deactivates the given screen. It clears neither m_popup_on nor the recorded screen, so
    /// using it on the managed screen keeps touches and ShowUi blocked until HideUi() runs.
    /// </summary>
    public void HideUi(Transform ui) {
        if (ui == UI_Tutor_Screen_Black) {
            ui.GetComponent<ui_tutor_screen_black>().Off(true);
        } else {
            ui.gameObject.SetActive(false);
        }
    }

    public void Set_WeaponeInventoryList(int weapone_type_number) {
        Ui_WeaponeInventoryListUi.GetComponent<InventoryUI>().UpdateUi(weapone_type_number);
    }
}
