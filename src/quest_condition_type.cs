/// <summary>
/// Quest condition codes passed to the quest manager as integers, as WeaponeManager does with
/// WeaponeGradeGet (3). Values follow declaration order, so inserting a member shifts every later
/// code.
/// </summary>
public enum quest_condition_type
{
    none = 0,
    playTime = 1,
    WeaponeSetComplete,
    WeaponeGradeGet,
    MonsterKillCount,
    StageClear,
    DungeonClearCount,
    TouchCount,
    PotionUseCount,
    FirstDungeonClear,
    FullWeaponeSetComplete,
    AttackUpgradeLevel,
    PlayerEngineLevel,
    GearMixCount,
    GearGradeLevel,
    NormalQuestClearCount,
    InfiniteWarLevel,

    TouchCountForRepeat,
    MonsterKillCountForRepeat,

    Dungeon_Specific_Level_Clear,

    Weapone_Grade_Up_Fail,
    Weapone_Specific_Grade_Complete,

}
