/*
 * Hands out dungeon and quest rewards through the managers that GameManager holds. A finished
 * dungeon goes through getDungeonReward, which either opens the gold carriage popup, with a chance
 * that rises with dungeon level, or calls Get_WeaponeReward directly. That method pays gold scaled
 * by dungeon level, picks a weapon from the dungeon's cumulative drop table unless one is passed
 * in, may raise its grade, stores it and shows the new-weapon popup. Get_QuestReward checks a
 * quest's completion, updates quest counters by quest type, pays the reward named by reward_type
 * and, for main quests, refreshes the main quest list.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class RewardManager : MonoBehaviour {
    /// <summary>
    /// Base carriage chance, raised by p_gold_carriage_percent_increase for each dungeon level.
    /// </summary>
    public float p_gold_carriage = 0.25f;
    public float p_gold_carriage_percent_increase = 0.005f;

    /// <summary>
    /// E.g. level 20 gives 0.25 + 0.005 * 20 = 0.35, and from level 150 the value reaches 1.
    /// </summary>
    public float get_GoldCarriagePercent(){
        int p_level = GameManager.instance.GetComponent<DungeonManager>().dungeon_level;
        return (p_gold_carriage + p_gold_carriage_percent_increase * p_level);
    }
    /// <summary>
    /// Draws a weapon by walking the drop items whose level_limit is at most the dungeon level and
    /// adding up their percents until the running total reaches the roll.
    /// </summary>
    public int getDungeonReward_WeaponeNumber(int dungeonNumber) {
        List<DungeonDropItem> _dungeonDropItems = GameManager.instance.GetComponent<DungeonManager>().getDungeonDropItems(dungeonNumber);
        float leftValue = 0;
        float randomValue = Random.Range(0.0f, 1.0f);

        int p_level = GameManager.instance.GetComponent<DungeonManager>().dungeon_level;
        for(int i = 0; i < _dungeonDropItems.Count; i++)
        {
            if (_dungeonDropItems[i].level_limit <= p_level)
            {
                leftValue += _dungeonDropItems[i].percent;

                // E.g. eligible percents 0.3 and 0.5 with a roll of 0.6 give running totals 0.3,
                // then 0.8, so the second item is returned.
                if(randomValue <= leftValue)
                {
                    return _dungeonDropItems[i].weaponeNumber;
                }
            }
        }
        // Returned when no item is eligible or the roll exceeds the sum of the eligible percents.
        return 0;
    }
    public int getDungeonReward_WeaponeGrade() {
        // Cumulative bounds are 0.2, 0.35, 0.5, 0.65, 0.8, 0.93 and 1.0, so a roll of 0.4 returns
        // grade index 2.
        float[] percents = new float[] { 0.2f, 0.15f, 0.15f, 0.15f, 0.15f, 0.13f, 0.07f };
        float left_percent = 0;
        float randomValue = Random.Range(0.0f, 1.0f);

        for(int i =0; i < percents.Length; i++)
        {
            left_percent += percents[i];

            if(randomValue <= left_percent)
            {
                return i;
            }
        }
        return 0;
    }
    /// <summary>
    /// Scales the grade's fusion_percent by dungeon level and doubles it for premium, e.g. 0.1 with
    /// an up rate of 0.05 at level 5 gives 0.1 * 1.2 = 0.12, or 0.24 with premium.
    /// </summary>
    public float Get_Upgrade_Grade_Percent(int gradeNumber, bool premium) {
        WeaponeGradeData _gradeData = GameManager.instance.weaponeGradeManager.getWeaponeGradeData(gradeNumber);
        float fusion_percent = _gradeData.fusion_percent;

        int p_level = GameManager.instance.GetComponent<DungeonManager>().dungeon_level;
        fusion_percent = fusion_percent * (1 + GameManager.instance.GetComponent<DungeonManager>().dungeon_level_Grade_up_percent * (p_level - 1));

        if (premium) {
            fusion_percent = fusion_percent * 2;
        }
        return fusion_percent;
    }
    public void Get_WeaponeReward(bool premium, int p_weaponeNumber)
    {
        int _dungeon_number = GameManager.instance.GetComponent<DungeonManager>().dungeon_number;
        dungeon _DungeonData = GameManager.instance.GetComponent<DungeonManager>().getDungeonData(_dungeon_number);

        // Gold grows linearly with dungeon level, e.g. reward_gold 100 at level 3 pays 300.
        float reward_gold = _DungeonData.reward_gold * GameManager.instance.GetComponent<DungeonManager>().dungeon_level;

        GameManager.instance.resourceManager.updateGold(reward_gold, true);                  //던전 보상 골드 지급
        GameManager.instance.questManager.GetComponent<QuestManager>().UpdateQuestCondition(9, _dungeon_number, true); //퀘스트 - 현재 진행중인 던전 레벨

        int weaponeNumber = 0;
        // This roll is drawn once and is used only for the grade upgrade check below.
        float randomValue = Random.Range(0.0f, 1.0f);

        weaponeNumber = this.getDungeonReward_WeaponeNumber(_dungeon_number);
        // A premium reward, or any nonzero p_weaponeNumber, replaces the weapon drawn from the
        // drop table.
        if (premium || p_weaponeNumber != 0) {
            weaponeNumber = p_weaponeNumber;
        }
        int grade = 1;
        Weapone_SavedGameData _data = GameManager.instance.weaponeManager.getWeaponeSavedGameDataByWeaponeNumber(weaponeNumber);
        // Weapon number 0 adds nothing, so grade stays 1 and the popup still shows the gold.
        if (weaponeNumber != 0)
        { // 던전에서 합성 무기는 나오지 않아서 0으로 처리
            // The weapon starts at its saved grade and goes up one at the carriage's chance.
            if (_data != null)
                grade = _data.weapone_grade_number;
            // The comparison is strict, so a chance of 0 never upgrades and a chance of 1 or more
            // always does.
            if (randomValue < Get_Upgrade_Grade_Percent(grade, premium))
                grade++;

            //퀘스트 - 무기 획득
            GameManager.instance.questManager.GetComponent<QuestManager>().UpdateQuestCondition((int)quest_condition_type.WeaponeGradeGet, grade, true);

            GameManager.instance.weaponeManager.addWeaponeSaveGameData(
                            weaponeNumber, grade);
            //새로운 것으로 설정.
            GameManager.instance.weaponeManager.Update_WeaponeAmount(weaponeNumber);

        }
         Get_Weapone_Reward_animation(reward_gold, weaponeNumber, grade);
    }
    public void getDungeonReward() {
        // The roll is compared with the level-based carriage chance; the carriage popup takes over
        // the weapon reward, while the other path grants an ordinary reward with no forced weapon.
        if (Random.Range(0.0f, 1.0f) < get_GoldCarriagePercent()) {
            GameManager.instance.popupManager.setPopup(2).GetComponent<popup_gold_carriage>().set_Weapone_Rewards();
        } else {
            Get_WeaponeReward(false, 0);
        }
    }
    public void Get_Weapone_Reward_animation(float p_gold, int p_weapone_number, int p_future_grade) {

        // The popup is placed at the world origin and receives only the gold amount and the weapon
        // number.
        GameObject _npop = GameManager.instance.popupManager.setPopup((int)enum_popup_tags.popup_NewWeaponeGet);
        Vector3 temp_pos = new Vector3(0f, 0f, 0f);
        _npop.transform.position = temp_pos;
        _npop.GetComponent<popup_NewWeaponeGet>().start_NewWeaponeGetAnimation(p_gold, p_weapone_number);
    }
    /// <summary>
    /// Returns false with no effect unless the quest's condition count is at least 1; otherwise it
    /// adjusts counters, grants the reward and returns true.
    /// </summary>
    public bool Get_QuestReward(QuestData _csvData)
    {
        if (GameManager.instance.questManager.check_Condition_Complete(_csvData) >= 1)
        {
            if (_csvData.type == 1)
            { // daily
                // Daily quests of need types 7 and 4 update the repeat-counter conditions instead
                // of their own need type; the others update their own need type.
                if (_csvData.need_type == 7)
                {
                    GameManager.instance.questManager.UpdateQuestCondition((int)quest_condition_type.TouchCountForRepeat, _csvData.need, false);
                }
                else if (_csvData.need_type == 4)
                {
                    GameManager.instance.questManager.UpdateQuestCondition((int)quest_condition_type.MonsterKillCountForRepeat, _csvData.need, false);
                }
                else
                {
                    GameManager.instance.questManager.UpdateQuestCondition(_csvData.need_type, _csvData.need, false);
                }
            }
            else if (_csvData.type == 2)
            { // main
                // Among main quests only need types 4, 7, 11 and 13 update their counter, but
                // every completed main quest is saved as complete.
                if (_csvData.need_type == 4 ||
                    _csvData.need_type == 7 ||
                    _csvData.need_type == 11 || _csvData.need_type == 13
                    )
                {
                    GameManager.instance.questManager.UpdateQuestCondition(_csvData.need_type, _csvData.need, false);
                }
                GameManager.instance.questManager.QuestComplete_Save(_csvData.quest_number);
            }

            //보상 받게 하기
            if (_csvData.reward_type == (int)quest_reward_type.jewel)
            {
                // Exactly one branch pays, chosen by reward_type; an unmatched reward_type pays
                // nothing yet the method still returns true.
                GameManager.instance.resourceManager.updateJewel(_csvData.reward, true);
            }
            else if (_csvData.reward_type == (int)quest_reward_type.gold)
            {
                GameManager.instance.resourceManager.updateGold(_csvData.reward, true);
            }else if (_csvData.reward_type == (int)quest_reward_type.ticket)
            {
                GameManager.instance.stageManager.GetSaveData.Update_DungeonTicket(_csvData.reward, false);
            }
            else if (_csvData.reward_type == (int)quest_reward_type.weapone)
            {
                GameObject _npop = GameManager.instance.popupManager.setPopup((int)enum_popup_tags.popup_NewWeaponeGet);
                Vector3 temp_pos = new Vector3(0f, 0f, 0f);
                _npop.transform.position = temp_pos;

                Weapone_SavedGameData _data = GameManager.instance.weaponeManager.getWeaponeSavedGameDataByWeaponeNumber(_csvData.reward);
                int p_grade = 1;
                //무기 다이렉트 획득.
                _npop.GetComponent<popup_NewWeaponeGet>().start_NewWeaponeGetAnimation(0, _csvData.reward);

                // Quest weapons are always stored at grade 1, with no upgrade roll.
                GameManager.instance.weaponeManager.addWeaponeSaveGameData(_csvData.reward, p_grade);

                //새로운 것으로 설정.
                GameManager.instance.weaponeManager.Update_WeaponeAmount(_csvData.reward);
                // The weapon data is saved right away in this branch.
                GameManager.instance.weaponeManager.Save_WeaponeSavedGameData();
            }
            else if (_csvData.reward_type == (int)quest_reward_type.potion)
            {
                // The reward value is offset by one before updatePotion, e.g. reward 1 passes 0.
                GameManager.instance.potionManager.updatePotion(_csvData.reward - 1, true);
            }
            else if (_csvData.reward_type == (int)quest_reward_type.gear)
            {
                bool getNewGear = GameManager.instance.GetComponent<GearManager>().GetGearSave.Update_GearAmount(_csvData.reward, true);  //기어 획득
                // The inventory list gets a new entry only when Update_GearAmount reports the gear
                // as newly obtained; the info popup is shown either way.
                if (getNewGear)
                {
                    GameManager.instance.uiManager.Ui_WeaponeSetting.GetComponent<UI_weaponeSetting>().ui_gear_setting.GetComponent<UI_Gear_Setting>().Ui_Gear_Inventory.GetComponent<Ui_Gear_Inventory>().add_ListItem(_csvData.reward);
                }
                GameManager.instance.uiManager.ShowSubPopup(GameManager.instance.uiManager.Popup_GearInfoPopup);  //기어 정보 표시
                GameManager.instance.uiManager.Popup_GearInfoPopup.GetComponent<ui_Gear_GetInfoPopup>().setGearSpec(_csvData.reward);
            }

            if (_csvData.type == 2)
            { // main
                // A nonzero epic starts the next main quest and shows its alert; otherwise the
                // normal quest clear count goes up by 1.
                if (_csvData.epic != 0)
                {
                    int questNumber = GameManager.instance.uiManager.GetComponent<UIManager>().UI_Quest.GetComponent<UI_quest>().initMainQuest();
                    GameManager.instance.uiManager.Ui_MainScreen.GetComponent<UI_mainScreen>()._txt_NormalQuestAdd_Alert.GetComponent<UI_Main_NormalQuestAlert>().SetNormalQuestAlert(questNumber);
                }
                else
                {
                    GameManager.instance.questManager.UpdateQuestCondition((int)quest_condition_type.NormalQuestClearCount, 1, true); //업적 - 에포급 획득
                }
                GameManager.instance.questManager.Update_SetActiveMainQuestList();
            }
            return true;
        }
        return false;
    }
}
