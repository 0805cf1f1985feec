/*
 * Serializable records for quest tracking: per-dungeon clear counts, per-grade upgrade failure
 * counts, the running counters that quest conditions compare against, the merged target for each
 * condition type, a quest's completion flag and one row of the quest CSV. QuestConditionSaveData
 * grows its two private lists on demand, adding a record with count 1 the first time a dungeon or
 * grade is seen. QuestManager writes it with BinaryFormatter, which also stores the private lists.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class WeaponeGradeUpFailData
{
    public int gradeNumber;
    public int gradeFailCount;

    public WeaponeGradeUpFailData()
    {
        gradeNumber = 0;
        gradeFailCount = 0;
    }
}

[System.Serializable]
public class QuestDungeonClearData
{
    public int dungeonNumber;
    public int dungeonClearCount;

    public QuestDungeonClearData()
    {
        dungeonNumber = 0;
        dungeonClearCount = 0;
    }
}

[System.Serializable]
public class QuestConditionStackState
{
    /// <summary>
    /// condition_number is a need_type from the CSV. For dungeon clears (9), condition_need holds
    /// the dungeon number and condition_sub_need the clear target; for other types, condition_need
    /// is the target.
    /// </summary>
    public int condition_number;
    public int condition_need;
    public int condition_sub_need;
}

[System.Serializable]
public class QuestConditionSaveData
{
    public int _epicLevel;
    /// <summary>
    /// Stored in seconds; quest checks read it as whole minutes.
    /// </summary>
    public int _playTime;
    public int _monsterKillCount;
    /// <summary>
    /// Kept apart from _monsterKillCount so repeat quests count on their own, just as
    /// _RepeatTouchCount is kept apart from _MainTouchCount.
    /// </summary>
    public int _monsterKillCountForRepeat;
    public int _dungeonClearCount;
    public int _ClearStage;
    public int _MainTouchCount;
    public int _RepeatTouchCount;
    public int _potionUseCount;
    public int _weaponeSetCount;
    public int _weaponeGrade;
    List<QuestDungeonClearData> list_dungeonClearCount;
    List<WeaponeGradeUpFailData> list_gradeUpFailData;

	public int _AttackUpgradeLevel;
	public int _PlayerEngineLevel;
	public int _GearMixCount;
	public int _GearGradeLevel;
    public int _NormalQuestClearCount;

	public QuestConditionSaveData ()
	{
		// The epic level starts at 1 and _GearGradeLevel at 5; _weaponeSetCount and _GearMixCount
		// are not set here and stay 0.
		_epicLevel = 1;
		_playTime = 0;
		_monsterKillCount = 0;
        _monsterKillCountForRepeat = 0;
		_dungeonClearCount = 0;
		_ClearStage = 0;
		_MainTouchCount = 0;
		_RepeatTouchCount = 0;
		_potionUseCount = 0;
		_weaponeGrade = 0;
        list_dungeonClearCount = new List<QuestDungeonClearData>();
        list_gradeUpFailData = new List<WeaponeGradeUpFailData>();

		_AttackUpgradeLevel = 0;
		_PlayerEngineLevel = 0;
		_GearGradeLevel = 5;
        _NormalQuestClearCount = 0;
	}

    public void AddDungeonClearCount(int dungeonNumber)
    {
        // Example: the first clear of dungeon 3 adds a record with count 1, and a second clear
        // raises it to 2.
        QuestDungeonClearData dungeonData = GetDungeonClearData(dungeonNumber);
        if(dungeonData !=  null)
        {
            dungeonData.dungeonClearCount++;
        }
        else
        {
            dungeonData = new QuestDungeonClearData();
            dungeonData.dungeonNumber = dungeonNumber;
            dungeonData.dungeonClearCount = 1;
            list_dungeonClearCount.Add(dungeonData);
        }
    }

    public QuestDungeonClearData GetDungeonClearData(int dungeonNumber)
    {
        for(int i = 0; i < list_dungeonClearCount.Count; i++)
        {
            if (list_dungeonClearCount[i].dungeonNumber == dungeonNumber)
                return list_dungeonClearCount[i];
        }
        return null;
    }

    public int GetDungeonClearCount(int dungeonNumber)
    {
        var questDungeonData = GetDungeonClearData(dungeonNumber);
        if (questDungeonData != null)
        {
            return questDungeonData.dungeonClearCount;
        }

        return 0;
    }

    public WeaponeGradeUpFailData GetWeaponeGradeUpFailData(int gradeNumber)
    {
        for(int i = 0; i < list_gradeUpFailData.Count; i++)
        {
            var upgradeData = list_gradeUpFailData[i];
            // Null entries are skipped rather than matched.
            if(upgradeData !=  null)
            {
                if(upgradeData.gradeNumber == gradeNumber)
                {
                    return upgradeData;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the record's gradeFailCount, or 0 when there is none.
    /// </summary>
    public int GetGradeUpFailCount(int gradeNumber)
    {
        var weaponeGradeUpFailData = GetWeaponeGradeUpFailData(gradeNumber);
        if(weaponeGradeUpFailData != null)
        {
            return weaponeGradeUpFailData.gradeFailCount;
        }

        return 0;
    }

    public void UpdateWeaponeGradeUpFailCount(int gradeNumber)
    {
        var gradeUpData = GetWeaponeGradeUpFailData(gradeNumber);

        if(gradeUpData != null)
        {
            gradeUpData.gradeFailCount++;
        }
        else
        {
            gradeUpData = new WeaponeGradeUpFailData();
            gradeUpData.gradeNumber = gradeNumber;
            gradeUpData.gradeFailCount = 1;

            list_gradeUpFailData.Add(gradeUpData);
        }
    }

    public bool Update_EpicLevel()
    {
        // Always returns true; the level rises with no upper bound.
        _epicLevel++;
        return true;
    }
}

[System.Serializable]
public class QuestSaveData
{
    public int quest_number;
    /// <summary>
    /// One record per quest number; QuestManager adds it on first completion and never removes it.
    /// </summary>
    public bool _questComplete;
}

[System.Serializable]
public class QuestData
{
    public int quest_number;
    public int quest_sub_number;
    public string name;
    public int need_type;
    public int need;
    public int need_sub;
    public int reward_type;
    public int reward;
    public int type;
    public int epic;
    public string tutor_text;
    public int character_img_number;
    public string character_comment;

    /// <summary>
    /// Not part of the CSV. It lets QuestManager show the completion alert only once per quest
    /// while this object lives, and because Awake rebuilds the rows from the CSV, it is false again
    /// on each launch.
    /// </summary>
    public bool Condition_Complete;

    public QuestData()
    {
        Condition_Complete = false;
    }
}
