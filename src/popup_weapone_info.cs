/*
 * Fills a weapon detail popup from the weapon manager's spec and saved data for one weapon number,
 * and lets the player equip or release that weapon. SetWeaponeDataToUi is the entry point. It
 * stores the spec in m_weapone_data, which OnClick_SetEffect_OnOff and
 * onClickEquiptOrReleaseButton later read, so it must run before either of them. It chooses which
 * buttons to show from whether the player already holds the weapon and whether a saved copy
 * exists, and records the first of these in m_AlreadyEquipted. Weapons of type 5 get no grade
 * image and no grade panel, and use the sub exit button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class popup_weapone_info : MonoBehaviour
{
    public Text text_name;
    public Text[] text_specs;
    private WeaponeData m_weapone_data;
    /// <summary>
    /// Labels for attack_type 1 through 5, read at index attack_type minus one, so attack_type 3
    /// shows the entry at index 2.
    /// </summary>
    private String[] _attackTypeName = new String[]
    {
      "일반", "산탄", "관통", "범위", "유도"
    };
    [Header("Button")]
    public Button btn_Equipt;
    public Button btn_Release;
    public Button btn_Exit;
    public Button btn_sub_Exit;
    public Text text_WeaponeType;
    public Text text_WeaponeAmount;
    public Text text_SetEffectCount;
    public GameObject Panel_SetEffect;
    public Image img_weapone_thumb;
    public Image img_weapone_grade;
    /// <summary>
    /// Set by SetWeaponeDataToUi and read by the equip/release click to pick its branch.
    /// </summary>
    private bool m_AlreadyEquipted;

    [Header("Other_Ui's")]
    public Transform ui_panel_grade_enhance;

    void Start()
    {
        // The popup starts hidden until other code activates it.
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Exactly one of the two exit buttons is visible at a time.
    /// </summary>
    public void ShowSubExit(bool flag)
    {
        btn_sub_Exit.gameObject.SetActive(flag);
        btn_Exit.gameObject.SetActive(!flag);
    }

    /// <summary>
    /// Showing the action buttons and grade panel pairs them with the main exit, and hiding them
    /// pairs them with the sub exit.
    /// </summary>
    public void ShowButton(bool flag)
    {
        btn_Equipt.gameObject.SetActive(flag);
        btn_Release.gameObject.SetActive(flag);
        ui_panel_grade_enhance.gameObject.SetActive(flag);
        if (flag == false)
        {
            ShowSubExit(true);
        }
        else
        {
            ShowSubExit(false);
        }
    }

    public void SetWeaponeDataToUi(int weaponeNumber)
    {
        // Starts with every action button shown, and later steps narrow that down for this weapon.
        ShowButton(true);
        WeaponeData spec = GameManager.instance.weaponeManager.GetWeaponeSpecData(weaponeNumber);
        m_weapone_data = spec;

        // An attack_type of 0 has no label, so the type text is hidden.
        if (m_weapone_data.attack_type != 0)
        {
            text_WeaponeType.gameObject.SetActive(true);
            text_WeaponeType.text = _attackTypeName[m_weapone_data.attack_type - 1];
        }
        else
        {
            text_WeaponeType.gameObject.SetActive(false);
        }


        text_specs[0].text = NumberChanger.Get_Percentage_number(spec.damage);
        text_specs[1].text = spec.touch_count.ToString();
        text_specs[2].text = spec.multiple_hit.ToString();
        text_specs[3].text = NumberChanger.Get_Percentage_number(spec.cri_percent);
        text_specs[4].text = NumberChanger.Get_Percentage_number(spec.cri_damage);
        text_specs[5].text = NumberChanger.Get_Percentage_number(spec.all_attack_incresement);
        text_name.text = spec.weapone_name;
        text_SetEffectCount.text = m_weapone_data.Set_Weapone_Equipt_Count + "세트효과 적용중";

        int weaponeGrade = GameManager.instance.weaponeManager.getWeaponeGradeInSavedGameData(weaponeNumber);
        img_weapone_grade.sprite = SpriteManager.getWeaponeGradeSprite(weaponeGrade);

        // Grade 0 or weapon type 5 hides the grade icon, although its sprite is still assigned
        // just above.
        if (weaponeGrade == 0 || m_weapone_data.type == 5)
        {
            img_weapone_grade.gameObject.SetActive(false);
        }
        else
        {
            img_weapone_grade.gameObject.SetActive(true);
        }
        img_weapone_thumb.sprite = SpriteManager.getWeaponeThumbNailSprite(weaponeNumber);

        Weapone_SavedGameData saveData
          = GameManager.instance.weaponeManager.getWeaponeSavedGameDataByWeaponeNumber(weaponeNumber);

        // With no saved record the amount shows zero, and the Equip button is disabled further
        // down.
        if (saveData == null)
        {
            text_WeaponeAmount.text = "0개";
        }
        else
        {
            text_WeaponeAmount.text = saveData.amount + "개";
        }



        // If the weapon is already equipped, Release replaces Equip. Otherwise Equip is shown, but
        // it is enabled and white only when a saved record exists, and black and disabled when
        // not.
        if (GameManager.instance.player.just_CheckExistWeapone(spec.no))
        {
            btn_Equipt.gameObject.SetActive(false);
            btn_Release.gameObject.SetActive(true);
            m_AlreadyEquipted = true;
        }
        else
        {
            btn_Equipt.gameObject.SetActive(true);
            if (saveData == null)
            {
                btn_Equipt.interactable = false;
                btn_Equipt.GetComponent<Image>().color = Color.black;
            }
            else
            {

                btn_Equipt.interactable = true;
                btn_Equipt.GetComponent<Image>().color = Color.white;
            }
            btn_Release.gameObject.SetActive(false);
            m_AlreadyEquipted = false;
        }
        if (saveData != null)
        {
            btn_Equipt.GetComponent<Image>().color = Color.white;
        }

        // Runs after the Equip button's final state is set, so the tutorial sees that state.
        btn_Equipt.GetComponent<Button_Tutor_SetUp>().UpdateDataToTutorialManager();

        // Refreshes the set effect panel's content for this weapon's set. The next line then
        // forces the panel closed, so it always opens hidden whatever its earlier state.
        OnClick_SetEffect_OnOff();
        Panel_SetEffect.SetActive(false);

        // Overrides the grade panel and exit button choice made by ShowButton(true) at the start.
        if (m_weapone_data.type == 5)
        {
            ui_panel_grade_enhance.gameObject.SetActive(false);
            ShowSubExit(true);
        }
        else
        {
            ui_panel_grade_enhance.gameObject.SetActive(true);
            ShowSubExit(false);
        }
        ui_panel_grade_enhance.gameObject.GetComponent<panel_weapone_grade_up>().setGradePanel(weaponeNumber);
        // The grade panel receives these buttons as the ones it must lock.
        Button[] lockButtons = { btn_Equipt, btn_Exit, btn_Release };
        ui_panel_grade_enhance.gameObject.GetComponent<panel_weapone_grade_up>().btn_Must_Locking = lockButtons;


    }

    public void OnClick_SetEffect_OnOff()
    {
        // A set number of 0 keeps the panel hidden and leaves its content unchanged.
        if (m_weapone_data.weapone_set_number == 0)
        {
            Panel_SetEffect.SetActive(false);
        }
        else
        {
            if (Panel_SetEffect.activeSelf == false)
            {
                Panel_SetEffect.SetActive(true);
            }
            else
            {
                Panel_SetEffect.SetActive(false);
            }
            Panel_SetEffect.GetComponent<popup_weapone_set_effect>().setSetEffectUi(m_weapone_data.weapone_set_number);

        }
    }

    public void onClickEquiptOrReleaseButton()
    {
        // The equipped branch passes the weapon's type to checkExistWeapone. The other branch puts
        // the weapon number into the slot for that type. Both then refresh the weapon setting
        // panel.
        if (m_AlreadyEquipted)
        {
            GameManager.instance.player.checkExistWeapone(m_weapone_data.type);
            GameManager.instance.uiManager.Ui_WeaponeSetting.GetComponent<UI_weaponeSetting>().SetWeaponeSpecToPanel();

        }
        else
        {
            GameManager.instance.player.setWeaponeToSlot(m_weapone_data.type,
              m_weapone_data.no);

            GameManager.instance.uiManager.Ui_WeaponeSetting.GetComponent<UI_weaponeSetting>().SetWeaponeSpecToPanel();
        }
        // Rebuilds the popup so that m_AlreadyEquipted and the buttons match the new slot state
        // before the popup is hidden.
        SetWeaponeDataToUi(m_weapone_data.no);
        GameManager.instance.uiManager.HideSubPopup(GameManager.instance.uiManager.Popup_WeaponeInfoNormal);
    }

    public void onClickBtnExit()
    {
        // Stops the weapon rank request before the popup closes.
        GameManager.instance.networkManager.Stop_GetMyWeaponeRank();
        GameManager.instance.uiManager.HideSubPopup(GameManager.instance.uiManager.Popup_WeaponeInfoNormal);
    }
}
