/*
 * Drives the drill drone shop, potions, quests and tutorials through the GameTest helpers. Each
 * test starts the game in its own data folder, acts by named presses, taps and waited frames, and
 * then checks manager state, on-screen text and the .gd files the game writes into DataDir. To
 * reach a state quickly, several tests add jewels or gold or raise quest conditions directly
 * instead of playing for them.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>The drill drone, potions, quests and the tutorial, and the rules they rest on.</summary>
public class ItemTests : GameTest
{
    /// <summary>
    /// The opening character comment popup is up after the start (the quest test reads its text),
    /// so most tests close it before pressing anything else.
    /// </summary>
    void StartAndCloseComment()
    {
        StartGame();
        Press("Popup_CharacterComment", "OnClick_Exit");
    }

    /// <summary>
    /// These are read through GM on every use, so after a second StartGame in the same test they
    /// reach the new scene's managers.
    /// </summary>
    DrillDroneManager Drones { get { return GM.GetComponent<DrillDroneManager>(); } }
    double Jewels { get { return GM.resourceManager.getCurJewel(); } }
    /// <summary>
    /// Sums slots 0 to 2, so the boss-drop check sees a drop whichever potion it is.
    /// </summary>
    int PotionCount { get { return Enumerable.Range(0, 3).Sum(i => GM.potionManager.getPotionData(i).amount); } }
    string Text(string name) { return GameObject.Find(name).GetComponent<Text>().text; }

    [Fact]
    public void DrillDroneFirstPurchaseGoesToTheStoreThenJewelsUpgradeItToFourAndItFights()
    {
        StartAndCloseComment();
        Press("uiManager", "ShowUi", "jewel_shop");
        // At level 0 the buy goes to the store and not to jewels: the press only records a
        // "drill_drone" request, and the level rises only when StoreStandIn pays.
        Press("_panel_DrillDroneShop", "OnClick_Buy");
        Assert.Equal(0, Drones._saveData.drillDrone_Level);
        Assert.Equal("drill_drone", StoreStandIn.Requests.Last());
        // PayForTests is static, so the finally puts it back even if the press fails, keeping
        // later tests from buying for free.
        StoreStandIn.PayForTests = true;
        try { Press("_panel_DrillDroneShop", "OnClick_Buy"); }
        finally { StoreStandIn.PayForTests = false; }
        Assert.Equal(1, Drones._saveData.drillDrone_Level);

        // updateJewel with true adds to the jewels held (the tutorial test gets 120 + 500 = 620).
        // 1900 pays exactly for levels 2, 3 and 4: the 3-to-4 step costs 1000 (see the upgrade
        // test), so the first two steps cost 900 together, and the 0 left shows nothing more is
        // taken.
        GM.resourceManager.updateJewel(1900, true);
        for (int i = 0; i < 3; i++) Press("_panel_DrillDroneShop", "OnClick_Buy");
        Assert.Equal(4, Drones._saveData.drillDrone_Level);
        Assert.Equal(0, Jewels);
        Assert.Equal("구매완료", Text("txt_drill_drone_buy_explain"));
        // The new level is already in drillDroneSaveData.gd right after the presses.
        Assert.Contains("\"drillDrone_Level\":4", File.ReadAllText(Path.Combine(DataDir, "drillDroneSaveData.gd")));

        // With the shop closed the frames run the normal battle; within 8 s the drone must both
        // move and add at least 10 kills to the repeat-quest counter read before.
        Press("uiManager", "HideUi");
        Vector3 start = Drones._drillDrone.transform.position;
        int kills = GM.questManager.QuestConditionSaveData._monsterKillCountForRepeat;
        Wait(8f);
        Assert.NotEqual(start, Drones._drillDrone.transform.position);
        Assert.True(GM.questManager.QuestConditionSaveData._monsterKillCountForRepeat - kills >= 10);
        Assert.Equal(3, EngineLoop.Roots().Sum(r => r.GetComponentsInChildren<DrillDrone>().Length));   // two helpers at level 4
    }

    [Fact]
    public void PotionRunsItsTimeIsBoughtWithJewelsWhenNoneLeftAndABossDropsOne()
    {
        StartAndCloseComment();
        PotionManager potions = GM.potionManager;
        // Potion 1 starts with one: using it leaves 0 and lifts GetMoneyPumping from 1 to 2; by 31
        // s later the effect has ended.
        Press("potion_ui1", "onClickBtn");
        Assert.Equal(0, potions.getPotionData(1).amount);
        Assert.Equal(2f, potions.GetMoneyPumping);
        Wait(31f);
        Assert.Equal(1f, potions.GetMoneyPumping);

        // With none left the same button opens the buy popup at 50 jewels. A Yes with 0 jewels
        // changes nothing; with 60 the potion is bought, leaving 60 - 50 = 10, and the popup
        // closes.
        Press("potion_ui1", "onClickBtn");
        Assert.Equal("50", Text("txt_potion_price"));
        Press("Popup_Potion_Buy", "OnClick_Yes");          // no jewels: nothing bought
        Assert.Equal(0, potions.getPotionData(1).amount);
        GM.resourceManager.updateJewel(60, true);
        Press("Popup_Potion_Buy", "OnClick_Yes");
        Assert.Equal(1, potions.getPotionData(1).amount);
        Assert.Equal(10, Jewels);
        Assert.False(GM.uiManager.Popup_Potion_Buy.gameObject.activeSelf);
        // The bought amount is already on disk, read with the same type the game saves.
        PotionSaveData saved = JsonUtility.FromJson<PotionSaveData>(File.ReadAllText(Path.Combine(DataDir, "loadPotionSaveData.gd")));
        Assert.Equal(1, saved.m_list_potions[1].amount);

        potions.potion_get_percent = 0f;                    // the scene's drop chance, set to always
        // The count is taken only once the boss battle has started, so the single extra potion is
        // compared across the boss fight alone, which ends when stage 2 is reached.
        Press("potion_ui0", "onClickBtn");
        Press("potion_ui2", "onClickBtn");
        Assert.True(TapUntil(() => GM.stageManager._BossBattle, 3000));
        int before = PotionCount;
        Assert.True(TapUntil(() => GM.stageManager.GetSaveData.CurStage == 2, 3000));
        Assert.Equal(before + 1, PotionCount);
    }

    [Fact]
    public void QuestListsShowProgressAlertOnCompletionAndPayTheReward()
    {
        StartGame();
        Wait(1f);
        // One second after the start the opening comment shows; the quest button then opens the
        // epic tutorial popup first, which must be closed before the list is used.
        Assert.Equal("쉽탱 출격! 공격력을 강화해서 더 강해지자.", Text("txt_character_comment"));
        Press("Popup_CharacterComment", "OnClick_Exit");
        Press("btn_main_ui_mission", "onClick_QUEST_SELECT");
        Wait(1f);
        Assert.Equal("강화 화면에서 공격력을 5번 강화하세요.", Text("txt_tutor_content"));
        Press("Popup_EpicTutor", "onClickBtnExit");
        // The main list shows quest 7 at 0/100 and no quest 16; setDailyQuest swaps in the daily
        // list, which shows quest 16 at 0/200 and drops quest 7.
        Assert.Equal("0/100", Text("quest_7/txt_QuestCondition"));
        Assert.Null(GameObject.Find("quest_16"));
        Press("UI_Quest", "setDailyQuest");
        Assert.Equal("0/200", Text("quest_16/txt_QuestCondition"));
        Assert.Null(GameObject.Find("quest_7"));
        Press("uiManager", "HideUi");

        Tap(220);                                        // a touch counts every other frame (double-touch lock)
        // 220 taps count as 110 touches, past the 100 quest 7 needs; the wait lets the completion
        // alert and the button's badge appear.
        Wait(5f);
        Assert.True(GameObject.Find("btn_main_ui_mission").GetComponent<UI_Main_BtnQuest>().img_alert.gameObject.activeSelf);
        Assert.Equal("화면 100번 터치", Text("popup_Quest_Complete_Alert/txt_Quest_Content"));
        Press("btn_main_ui_mission", "onClick_QUEST_SELECT");
        Press("Popup_EpicTutor", "onClickBtnExit");
        Press("UI_Quest", "setMainQuest");
        Assert.Equal("100/100", Text("quest_7/txt_QuestCondition"));
        // Claiming pays 50 jewels from a start of 0, removes the row and marks quest 7 complete in
        // its save data.
        Press("quest_7", "OnClickGetReward");
        Assert.Equal(50, Jewels);
        Assert.Null(GameObject.Find("quest_7"));
        Assert.True(GM.questManager.getQuestSaveData(7)._questComplete);
    }

    [Fact]
    public void TutorialStepsPointAtTheEnhanceButtonsAndFinishingPaysJewels()
    {
        StartAndCloseComment();
        Assert.Equal("화면을 터치해서 공격하세요", Text("_object_FingerPointer"));
        // Waiting 4.5 s moves the pointer from its first step to its second.
        Wait(4.5f);
        Assert.Equal("강화 버튼을 누르세요", Text("_object_FingerPointer"));
        // The tutorial button holds the very same onClick event object as the real enhance button
        // (Button.onClick has a setter), so clicking it runs the real button's listeners; step 3
        // shares the enhance screen's tutorial button in the same way.
        Assert.Same(GameObject.Find("btn_main_ui_enhance").GetComponent<Button>().onClick, GameObject.Find("tutor_btn_1_2").GetComponent<Button>().onClick);
        Press("tutor_btn_1_2", "Click");
        Assert.True(GM.uiManager.UI_PlayerEnhance.gameObject.activeSelf);
        Assert.Same(GM.uiManager.UI_PlayerEnhance.GetComponent<UI_PlayerEnhance>()._btn_Tutor_Enhance.onClick, GameObject.Find("tutor_btn_1_3").GetComponent<Button>().onClick);

        // 10 gold is enough for the first attack upgrade; that upgrade ends the first tutorial,
        // which pays 500 jewels, removes the finger pointer and saves ClearTutorNumber 1.
        GM.resourceManager.updateGold(10, true);
        Press("tutor_btn_1_3", "Click");
        Assert.Equal(1, GM.upgradeManager.getLevel(0));
        Assert.Equal(500, Jewels);
        // A GameObject converts to false when null or destroyed, so this passes once the pointer
        // is gone.
        Assert.False(GameObject.Find("_object_FingerPointer"));
        Assert.Equal("{\"ClearTutorNumber\":1}", File.ReadAllText(Path.Combine(DataDir, "tutorialSaveData.gd")));
    }

    [Fact]
    public void SecondTutorialLeadsThroughTheWeaponListToTheGradeUpButtonInItsPopup()
    {
        StartAndCloseComment();
        Wait(4.5f);
        Press("tutor_btn_1_2", "Click");
        // Enough gold that step 3's upgrade goes through; btn_exit then closes the enhance screen.
        GM.resourceManager.updateGold(100000, true);
        Press("tutor_btn_1_3", "Click");
        Press("btn_exit", "onClick");
        GM.GetComponent<TutorialManager>().Set_TutorData(2);   // as the second epic quest opens
        Press("tutor_btn_2_1", "Click");
        Press("tutor_btn_2_2", "Click");
        // The label is searched with includeInactive true, so it is found even while its object is
        // inactive.
        Assert.Equal("골드로 승급하세요", GM.uiManager.UI_Tutor_Screen_Black.GetComponent<ui_tutor_screen_black>()._object_FingerPointer.GetComponentInChildren<Text>(true).text);
        Press("tutor_btn_2_3", "Click");
        Assert.Equal("{\"ClearTutorNumber\":2}", File.ReadAllText(Path.Combine(DataDir, "tutorialSaveData.gd")));
        Assert.Empty(EngineLoop.Errors);

        // The fourth tutorial opens with the weapon button again: one tap is one step.
        GM.uiManager.HideUi();
        GM.GetComponent<TutorialManager>().Set_TutorData(4);
        Press("tutor_btn_4_1", "Click");
        Assert.Equal("기어 탭을 누르세요", GM.uiManager.UI_Tutor_Screen_Black.GetComponent<ui_tutor_screen_black>()._object_FingerPointer.GetComponentInChildren<Text>(true).text);
    }

    // The rules they rest on.

    [Fact]
    public void TutorialRewardAddsToTheJewelsHeldAndAClearedTutorialIsNotReplayed()
    {
        StartAndCloseComment();
        // The 120 is added before the tutorial ends, so the 500 reward lands on top: 120 + 500 =
        // 620.
        GM.resourceManager.updateJewel(120, true);
        Wait(4.5f);
        Press("tutor_btn_1_2", "Click");
        Press("tutor_btn_1_3", "Click");
        Assert.Equal(620, Jewels);

        // A second start on the same DataDir rebuilds the scene from the saved files; with
        // ClearTutorNumber 1 saved, the first tutorial must not come back, even after the 4.5 s
        // that brought its second step before.
        StartAndCloseComment();
        Wait(4.5f);
        Assert.False(GM.uiManager.UI_Tutor_Screen_Black.gameObject.activeSelf);
        Assert.False(GM.GetComponent<TutorialManager>()._isTutorPlaying);
    }

    [Fact]
    public void DrillDroneUpgradeNeedsTheWholePriceAndStopsAtFour()
    {
        // Writing the save file before the start makes the game load at level 3, and the drone
        // itself carries that level.
        File.WriteAllText(Path.Combine(DataDir, "drillDroneSaveData.gd"), "{\"drillDrone_Level\":3}");
        StartAndCloseComment();
        Assert.Equal(3, Drones._drillDrone.GetComponent<DrillDrone>().drill_level);
        // 999 jewels are one short of the 3-to-4 price, so the press leaves both level and jewels
        // unchanged.
        GM.resourceManager.updateJewel(999, true);
        Press("uiManager", "ShowUi", "jewel_shop");
        Press("_panel_DrillDroneShop", "OnClick_Buy");
        Assert.Equal(3, Drones._saveData.drillDrone_Level);
        Assert.Equal(999, Jewels);

        // 999 + 1001 = 2000; the first press pays 1000 for level 4 and the second, at the top
        // level, takes nothing, leaving 1000. The price text is gone once no upgrade is left.
        GM.resourceManager.updateJewel(1001, true);
        Press("_panel_DrillDroneShop", "OnClick_Buy");
        Press("_panel_DrillDroneShop", "OnClick_Buy");
        Assert.Equal(4, Drones._saveData.drillDrone_Level);
        Assert.Equal(1000, Jewels);
        Assert.Null(GameObject.Find("txt_drill_drone_price_txt"));
    }

    [Fact]
    public void QuestRewardsPayEachTypeAndTheEpicOpensTheNextComment()
    {
        StartAndCloseComment();
        QuestManager quests = GM.questManager;
        RewardManager rewards = GM.GetComponent<RewardManager>();
        double gold = GM.resourceManager.getCurGold();
        int tickets = GM.stageManager.GetSaveData.dungeon_ticket;
        // Each call raises one condition type far enough for the quests claimed next;
        // Get_QuestReward returns true only when it pays.
        quests.UpdateQuestCondition(7, 100, true);
        quests.UpdateQuestCondition(4, 50, true);
        quests.UpdateQuestCondition(8, 1, true);
        quests.UpdateQuestCondition(5, 5, true);
        quests.UpdateQuestCondition(11, 5, true);
        // Quest 1 is the epic one and moves _epicLevel from 1 to 2; a second claim of quest 7 is
        // refused.
        Assert.All(new[] { 7, 6, 8, 9, 1 }, n => Assert.True(rewards.Get_QuestReward(quests.getQuestCsvData(n))));
        Assert.Equal(350, Jewels);                                       // 1: jewels
        Assert.Equal(gold + 500, GM.resourceManager.getCurGold());       // 6: gold
        Assert.Equal(11, GM.potionManager.getPotionData(0).amount);      // 3: potion 1 is the first
        Assert.Equal(tickets + 3, GM.stageManager.GetSaveData.dungeon_ticket);   // 7: tickets
        Assert.Equal(2, quests.QuestConditionSaveData._epicLevel);
        Assert.False(rewards.Get_QuestReward(quests.getQuestCsvData(7)));        // paid once

        // Quest 12 needs this condition and weapon 1 at grade 7; it pays gear 3, and quest 2 pays
        // weapon 6.
        quests.UpdateQuestCondition(3, 6, true);
        GM.weaponeManager.addWeaponeSaveGameData(1, 7);
        Assert.True(rewards.Get_QuestReward(quests.getQuestCsvData(12)));
        Assert.Equal(1, GM.GetComponent<GearManager>().GetGearSave.GetGearAmountData(3).amount); // 5: a gear
        Assert.True(rewards.Get_QuestReward(quests.getQuestCsvData(2)));
        Assert.NotNull(GM.weaponeManager.getWeaponeSavedGameDataByWeaponeNumber(6)); // 2: a weapon
        Assert.NotEqual("", Text("_txt_NormalQuestAdd_Alert"));
    }

    [Fact]
    public void GradeUpFailuresAreCountedPerGradeOnceTheirQuestIsOpen()
    {
        StartAndCloseComment();
        QuestManager quests = GM.questManager;
        quests.UpdateQuestCondition(20, 7, true);                       // epic 1: the quest is not open yet
        Assert.Equal(0, quests.QuestConditionSaveData.GetGradeUpFailCount(7));

        // Claiming quest 1 moves to epic 2, which opens the fail-count quest; from then on each
        // condition-20 update counts one failure at the grade passed: 7 twice, 8 once, 9 none.
        quests.UpdateQuestCondition(11, 5, true);
        GM.GetComponent<RewardManager>().Get_QuestReward(quests.getQuestCsvData(1));
        quests.UpdateQuestCondition(20, 7, true);
        quests.UpdateQuestCondition(20, 7, true);
        quests.UpdateQuestCondition(20, 8, true);
        Assert.Equal(2, quests.QuestConditionSaveData.GetGradeUpFailCount(7));
        Assert.Equal(1, quests.QuestConditionSaveData.GetGradeUpFailCount(8));
        Assert.Equal(0, quests.QuestConditionSaveData.GetGradeUpFailCount(9));
        // Quest 11 reads its current value 2 from these counts and reports itself fully met (1f).
        Assert.Equal(2, quests.get_CurValue(quests.getQuestCsvData(11)));
        Assert.Equal(1f, quests.check_Condition_Complete(quests.getQuestCsvData(11)));
    }
}
