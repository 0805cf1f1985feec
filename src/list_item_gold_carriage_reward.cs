/*
 * Shows one weapon reward choice from a dungeon drop, with the current and next grade and a
 * grade-up chance. setSpec must run first: it stores the drop and the premium flag, reads the
 * saved grade (0 is treated as 1) and shows either the normal or the premium button. The chance
 * scales the grade's fusion_percent by dungeon level and doubles it for premium. A premium claim
 * spends jewels equal to 100 times the weapon's ui_order_number before RewardManager grants the
 * weapon.
 */
using UnityEngine;
using UnityEngine.UI;

public class list_item_gold_carriage_reward : MonoBehaviour
{
    public Image img_icon;
    public Image img_cur_grade;
    public Image img_future_grade;
    public Image img_jewel_icon;
    public Text txt_grade_up_percent;
    public Text txt_weapone_name;
    public Text txt_premium_get_fee;
    public Button btn_normal;
    public Button btn_premium;


    public bool premium = false;
    private DungeonDropItem _dungeonDropItem;
    /// <summary>
    /// This starts at 1 and is replaced in setSpec with the saved grade, where 0 becomes 1.
    /// </summary>
    private int curGradeLevel = 1;


    public float get_cal_GradeUpPercent()
    {

        WeaponeGradeData data = GameManager.instance.weaponeManager.GetComponent<WeaponeGradeManager>().getWeaponeGradeData(curGradeLevel);
        // The chance grows linearly with dungeon level. For example, fusion_percent 0.1, a
        // per-level bonus of 0.05 and dungeon level 4 give 0.1 × 1.2 = 0.12, or 0.24 for premium.
        float target_percent = data.fusion_percent * (1f + GameManager.instance.GetComponent<DungeonManager>().dungeon_level_Grade_up_percent * GameManager.instance.GetComponent<DungeonManager>().dungeon_level);
        if(premium==true)
        {
            return target_percent * 2f;
        }
        return target_percent;
    }

    public void onClick_GetReward()
    {
        // For premium, if updateJewel with the fee and false returns false, the method exits:
        // popups stay open and no weapon is granted.
        if (premium == true && !GameManager.instance.resourceManager.updateJewel(get_GradeUpgradeFee(), false))
            return;
        // All popups are hidden before the reward is granted.
        GameManager.instance.popupManager.AllHide();
        if (premium == true)
        {
            GameManager.instance.GetComponent<RewardManager>().Get_WeaponeReward(premium, _dungeonDropItem.weaponeNumber);
        }
        else
        {
            GameManager.instance.GetComponent<RewardManager>().Get_WeaponeReward(premium, _dungeonDropItem.weaponeNumber);
        }
    }

    public float get_GradeUpgradeFee()
    {
        WeaponeData data = GameManager.instance.weaponeManager.GetWeaponeData(_dungeonDropItem.weaponeNumber);
        // For example, ui_order_number 7 gives a fee of 700.
        return 100f * data.ui_order_number;
    }

    public void setSpec(DungeonDropItem p_dropData, bool p_premium)
    {
        premium = p_premium;
        _dungeonDropItem = p_dropData;

        WeaponeData data = GameManager.instance.weaponeManager.GetWeaponeData(_dungeonDropItem.weaponeNumber);
        img_icon.sprite = SpriteManager.getWeaponeThumbNailSprite(_dungeonDropItem.weaponeNumber);
        txt_weapone_name.text = data.weapone_name;


        curGradeLevel = GameManager.instance.weaponeManager.getWeaponeGradeInSavedGameData(_dungeonDropItem.weaponeNumber);
        // A saved grade of 0 is shown and computed as grade 1.
        if(curGradeLevel==0)
        {
            curGradeLevel = 1;
        }

        img_cur_grade.sprite = SpriteManager.getWeaponeGradeSprite(curGradeLevel);
        if(curGradeLevel==0)
        {
            img_icon.gameObject.SetActive(false);
        }
        else
        {
            img_icon.gameObject.SetActive(true);
        }
        // The future grade is always shown one step above the current one.
        img_future_grade.sprite = SpriteManager.getWeaponeGradeSprite(curGradeLevel + 1);
        txt_grade_up_percent.text = NumberChanger.Get_Percentage_number(get_cal_GradeUpPercent());
        txt_grade_up_percent.color = Color.cyan;




        // Premium rows show the fee and the premium button, and normal rows hide the fee text and
        // the jewel icon.
        if (p_premium)
        {
            txt_premium_get_fee.text = NumberChanger.Get_ABC_number(get_GradeUpgradeFee());
            btn_normal.gameObject.SetActive(false);
            btn_premium.gameObject.SetActive(true);
        }
        else
        {
            txt_premium_get_fee.gameObject.SetActive(false);
            img_jewel_icon.gameObject.SetActive(false);
            btn_normal.gameObject.SetActive(true);
            btn_premium.gameObject.SetActive(false);
        }
    }
}
