/*
 * Plays the network features against a GameServerHost started in-process on port 0, so the
 * operating system picks the port and server.Url carries it; the game finds the server through
 * GAME_SERVER_URL. Each test builds the game in a fresh data folder and drives it by presses, taps
 * and waited frames, while the server's Log hook collects every request it receives. Most tests
 * end by checking the engine's error list, so a failed request or exception shows even when the
 * visible result looks right. Some tests post to the server over HTTP themselves to give it rows
 * the game must then read.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Dungeons, ranking, cloud save, gifts and the ban check against the game-server stand-in on a free loopback port; and the rules under them.</summary>
public class NetworkTests : GameTest, IDisposable
{
    readonly GameServerHost server;
    /// <summary>
    /// A concurrent queue, so the server can log into it from any thread while a test reads it.
    /// </summary>
    readonly ConcurrentQueue<string> requests = new ConcurrentQueue<string>();

    public NetworkTests()
    {
        DirectoryInfo root = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(root.FullName, "Game.csproj"))) root = root.Parent;
        server = GameServerHost.Start(0, Path.Combine(root.FullName, "stubs", "GameServer", "operator.json"));
        server.Log = requests.Enqueue;
        // The base constructor has already run and cleared GAME_SERVER_URL, so setting it here,
        // after the server starts, is what points the game at it.
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
    }

    /// <summary>
    /// NetworkTests lists IDisposable again, so this explicit method is what the interface call
    /// reaches; it runs the shared cleanup, then stops the server and clears the static quit flag
    /// the restart button sets in the cloud-save test.
    /// </summary>
    void IDisposable.Dispose()
    {
        Dispose();
        server.Stop();
        Application.QuitRequested = false;
    }

    void StartAndCloseComment()
    {
        StartGame();
        Press("Popup_CharacterComment", "OnClick_Exit");
    }

    /// <summary>Types the id into the ranking screen's register panel and registers it.</summary>
    void Register(string id)
    {
        Press("btn_main_menu", "onClick_RANK_PANEL");
        GameObject.Find("input_id").GetComponent<InputField>().text = id;
        Press("ui_input_regi", "OnClick_Regist_Id");
        // The wait gives the server's reply a second to arrive and reach the screen before the
        // test checks it.
        Wait(1);
    }

    static Text Find(string name) { return GameObject.Find(name).GetComponent<Text>(); }

    /// <summary>
    /// The joined errors are the failure message, so a failing test prints what went wrong.
    /// </summary>
    void NoErrors() { Assert.True(EngineLoop.Errors.Count == 0, string.Join("\n", EngineLoop.Errors)); }

    [Fact]
    public void DungeonEnteredWithATicketOrJewelsIsClearedForItsRewardOrRetreatedAndRanked()
    {
        StartAndCloseComment();
        // An id makes the clear post a ranking entry, and ClearStage 3 unlocks dungeon 1.
        GM.networkManager.setId("diver", "ABCDE123");
        GM.stageManager.GetSaveData.ClearStage = 3;   // past dungeon 1's stage
        RewardManager reward = GM.GetComponent<RewardManager>();
        // Both gold-carriage chances are zeroed so a clear shows the new-weapon popup and not the
        // carriage (see the gold carriage test).
        reward.p_gold_carriage = reward.p_gold_carriage_percent_increase = 0;
        DungeonManager dungeons = GM.GetComponent<DungeonManager>();
        UI_dungeonSelect select = GM.uiManager.UI_DungeonSelect.GetComponent<UI_dungeonSelect>();

        Press("btn_main_menu", "onClick_DUNGEON_SELECT_BUTTON");
        Wait(1);
        Assert.Equal("고철 골렘", select.txt_dungeon_name.text);
        Assert.Equal(3, select.panel_weapone_enable_to_get.transform.childCount);
        Assert.Equal("아직 없음", select.txt_Ranker_Best_best_id.text);
        // Level 2 is shown, but its free entry stays disabled until level 1 is cleared; the test
        // steps back to level 1 and enters with a ticket, which costs one.
        Press("UI_DungeonSelect", "OnClickUpLevel");
        Assert.Equal("Lv2", select.txt_Level.text);
        Assert.False(select.btn_FreeTimer_DungeonEnter.interactable);   // level 1 not cleared yet
        Press("UI_DungeonSelect", "OnClickDownLevel");
        int tickets = GM.stageManager.GetSaveData.Get_DungeonTicket();
        Press("UI_DungeonSelect", "OnClick_DungeonEnter");
        Assert.True(dungeons.dungeon_mode);
        Assert.Equal(tickets - 1, GM.stageManager.GetSaveData.Get_DungeonTicket());

        // At half health the boss takes on a status pattern and shows its icon.
        Assert.True(TapUntil(() => EngineLoop.Roots().Any(r => r.GetComponent<BossStatusPatternIcon>() != null), 3000));
        // Clearing level 1 raises clear_level to 2 and pays 100 gold, shown in the game's number
        // format.
        Assert.True(TapUntil(() => !dungeons.dungeon_mode, 3000));
        Assert.Equal(2, dungeons.getDungeonSaveData(1).clear_level);
        Assert.Equal(NumberChanger.Get_ABC_number(100), Find("popup_NewWeaponeGet/txt_reward_gold").text);
        Press("popup_NewWeaponeGet", "OnClick_Exit");

        // Reopened after the clear, the select screen reads the ranking back from the server:
        // diver is the only entry, so best and first.
        Press("btn_main_menu", "onClick_DUNGEON_SELECT_BUTTON");
        Wait(1);
        Assert.Equal("diver", select.txt_Ranker_Best_best_id.text);
        Assert.Equal("1위", select.txt_my_rank.text);

        // The jewel entry costs 50, all that was given; retreating ends the dungeon without a
        // clear, so clear_level stays 2.
        GM.resourceManager.updateJewel(50, true);
        Press("UI_DungeonSelect", "OnClick_DungeonJewelEnter");
        Assert.True(dungeons.dungeon_mode);
        Assert.Equal(0, GM.resourceManager.getCurJewel());
        Press("btn_Dungeon_Retreat", "Click");
        Assert.False(dungeons.dungeon_mode);
        Assert.Equal(2, dungeons.getDungeonSaveData(1).clear_level);
        NoErrors();
    }

    [Fact]
    public async Task RegisteredIdIsRankedAndTheRankTestPostsItsHonorScore()
    {
        StartAndCloseComment();
        // Posting straight to the server registers "taken" under another save code first, so the
        // game's own registration of that id must fail: the warning shows and no id is kept.
        await new HttpClient().PostAsync(server.Url + "/tank_clicker_add_id.php",
            new FormUrlEncodedContent(new Dictionary<string, string> { { "id", "taken" }, { "save_code", "AAAAA111" } }));
        Register("taken");
        Assert.True(Find("ui_input_regi/txt_warning").gameObject.activeSelf);
        Assert.Equal("", GM.networkManager.getId());

        // A free id is kept, the register panel closes and the ranking lists the new id first.
        Register("tester");
        Assert.Equal("tester", GM.networkManager.getId());
        Assert.False(GM.uiManager.UI_Rank.GetComponent<ui_rank>().ui_input_regi.gameObject.activeSelf);
        Assert.Equal("tester", Find("list_item_rank(Clone)/txt_user_name").text);
        Assert.Equal("1위", Find("UI_Rank/txt_rank").text);

        // The rank test runs on 300 taps and a minute of frames; its result popup must show first
        // place and a nonzero score, and the ranking screen must later show the same score, read
        // back from the server.
        Press("UI_Rank", "OnClick_Go_RankGuardDungeon");
        Tap(300);
        Wait(60);
        ui_rank_test_result result = GM.uiManager.Popup_Stage_Rank_Test_Result.GetComponent<ui_rank_test_result>();
        Assert.True(result.gameObject.activeSelf);
        Assert.Equal("1위", result.txt_my_rank.text);
        Assert.NotEqual("0", result.txt_my_grace_Score.text);

        Press("Popup_Stage_Rank_Test_Result", "onClick_Exit");
        Press("btn_main_menu", "onClick_RANK_PANEL");
        Wait(1);
        Assert.Equal(result.txt_my_grace_Score.text, Find("UI_Rank/txt_honor_score").text);
        NoErrors();
    }

    [Fact]
    public void CloudSaveUploadsAndALoadWithIdAndCodeBringsBackAllFilesAfterADeviceReset()
    {
        StartAndCloseComment();
        Register("cloudy");
        Press("uiManager", "HideUi");
        panel_option_save_load save = GM.uiManager.UI_Option.GetComponent<UI_Option>().panel_save_and_load.GetComponent<panel_option_save_load>();
        Wait(10);   // the upload 10 s after the start
        Assert.NotEqual("", save._txt_last_save_time.text);
        // The save code is read from the network save data after the upload.
        string code = GM.networkManager._saveData._SaveCode;

        Press("btn_main_menu", "onClick_INFO_BUTTON");
        // The label is cleared by hand so the next assert proves that opening the save panel fills
        // it again.
        save._txt_last_save_time.text = "";
        Press("UI_Option", "OnClick_SaveAndLoad");
        Assert.NotEqual("", save._txt_last_save_time.text);
        Assert.Equal(code, save._txt_cur_save_code.text);
        // Confirming the reset deletes every .gd file and shows the forced-restart popup.
        Press("panel_save_and_load", "SetInitWarning_Popup");
        Press("btn_init_yes", "Click");
        Wait(1);
        Assert.True(save._popup_Force_Restart.gameObject.activeSelf);
        Assert.Empty(Directory.GetFiles(DataDir, "*.gd"));

        // A new folder under DataDir plays the second device and is still removed with DataDir;
        // switching GAME_DATA_DIR before the start makes the new game save there.
        string other = Path.Combine(DataDir, "other");
        Directory.CreateDirectory(other);
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", other);
        StartAndCloseComment();
        Press("btn_main_menu", "onClick_INFO_BUTTON");
        Press("UI_Option", "OnClick_SaveAndLoad");
        GameObject.Find("_Input_field_load_id").GetComponent<InputField>().text = "cloudy";
        GameObject.Find("_Input_field_save_code").GetComponent<InputField>().text = code;
        // Loading with the id and save code fetches all 14 files into the new folder and asks for
        // a restart; the restart button only raises Application.QuitRequested, so the test starts
        // again itself and finds the loaded id.
        Press("panel_save_and_load", "OnClick_Load");
        Wait(1);
        Assert.Equal("불러오기 완료\n게임을 재시작해주세요.", Find("_popup_Load_Panel/txt_progress").text);
        Assert.Equal(14, Directory.GetFiles(other, "*.gd").Length);
        Press("btn_restart", "Click");
        Assert.True(Application.QuitRequested);

        StartGame();
        Assert.Equal("cloudy", GM.networkManager.getId());
        NoErrors();
    }

    [Fact]
    public void CloudUploadSkipsAFileNotWrittenYetAndALoadKeepsTheLocalCopyOfAFileTheServerLacks()
    {
        StartAndCloseComment();
        Register("partial");
        Press("uiManager", "HideUi");
        // The engine save is deleted before the 10 s upload, so the server ends up without that
        // file.
        File.Delete(Path.Combine(DataDir, "engineSaveData.gd"));
        panel_option_save_load save = GM.uiManager.UI_Option.GetComponent<UI_Option>().panel_save_and_load.GetComponent<panel_option_save_load>();
        Wait(10);   // the upload 10 s after the start
        Assert.NotEqual("", save._txt_last_save_time.text);
        string code = GM.networkManager._saveData._SaveCode;
        Press("btn_main_menu", "onClick_INFO_BUTTON");
        Press("UI_Option", "OnClick_SaveAndLoad");
        Press("panel_save_and_load", "SetInitWarning_Popup");
        Press("btn_init_yes", "Click");
        Wait(1);

        string other = Path.Combine(DataDir, "other"), engine = Path.Combine(other, "engineSaveData.gd");
        Directory.CreateDirectory(other);
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", other);
        StartAndCloseComment();
        Press("btn_main_menu", "onClick_INFO_BUTTON");
        Press("UI_Option", "OnClick_SaveAndLoad");
        // The new game has written its own engine file in the new folder; its bytes are kept to
        // compare after the load.
        byte[] local = File.ReadAllBytes(engine);
        GameObject.Find("_Input_field_load_id").GetComponent<InputField>().text = "partial";
        GameObject.Find("_Input_field_save_code").GetComponent<InputField>().text = code;
        Press("panel_save_and_load", "OnClick_Load");
        Wait(1);
        // The load leaves the local engine file untouched, and its progress stops at 13 of 14, the
        // one file the server lacks.
        Assert.Equal(local, File.ReadAllBytes(engine));
        Assert.Equal("불러오는 중(13/14)", Find("_popup_Load_Panel/txt_progress").text);
        NoErrors();
    }

    [Fact]
    public void GiftsListedFromTheServerAreClaimedOneOfEachType()
    {
        StartAndCloseComment();
        // An id lets the gift panel ask the server for this id's gifts.
        GM.networkManager.setId("gifted", "ABCDE123");
        double gold = GM.resourceManager.getCurGold(), jewel = GM.resourceManager.getCurJewel();
        int potions = GM.potionManager.getPotionData(0).amount, gears = GM.GetComponent<GearManager>().GetGearSave.GetGearAmountData(1).amount;
        Press("btn_main_menu", "onClick_INFO_BUTTON");
        Press("UI_Option", "onClick_GiftPanel");
        Wait(1);
        Transform list = GM.uiManager.UI_Option.GetComponent<UI_Option>().panel_gifts.GetComponent<panel_gift>()._parent;
        Assert.Equal(6, list.childCount);
        for (int i = 0; i < 6; i++)
        {
            // Press takes the first row named listitem_gift(Clone), and each claim removes that
            // row, so six presses claim every gift in turn, each given a second for the server.
            Press("listitem_gift(Clone)", "OnClick_GetReward");
            Wait(1);
        }
        Assert.Equal(0, list.childCount);
        // One gift of each type: 100000 gold, 500 jewels, weapon 2 at grade 1, one of gear 1,
        // three of potion 0 and drone level 1.
        Assert.Equal(gold + 100000, GM.resourceManager.getCurGold());
        Assert.Equal(jewel + 500, GM.resourceManager.getCurJewel());
        Assert.Equal(1, GM.weaponeManager.getWeaponeGradeInSavedGameData(2));
        Assert.Equal(1, GM.GetComponent<GearManager>().GetGearSave.GetGearAmountData(1).amount - gears);
        Assert.Equal(potions + 3, GM.potionManager.getPotionData(0).amount);
        Assert.Equal(1, GM.GetComponent<DrillDroneManager>()._saveData.drillDrone_Level);

        Press("UI_Option", "onClick_GiftPanel");
        Wait(1);
        Assert.Equal(0, list.childCount);   // claimed on the server

        // Claimed under the options screen's save lock; closing the screen saves them.
        Press("btn_exit", "onClick");
        // A fresh start reads the files again, so the claimed weapon, gear, potions and drone
        // level must have reached disk.
        StartGame();
        Assert.Equal(1, GM.weaponeManager.getWeaponeGradeInSavedGameData(2));
        Assert.Equal(1, GM.GetComponent<GearManager>().GetGearSave.GetGearAmountData(1).amount - gears);
        Assert.Equal(potions + 3, GM.potionManager.getPotionData(0).amount);
        Assert.Equal(1, GM.GetComponent<DrillDroneManager>()._saveData.drillDrone_Level);
        NoErrors();
    }

    [Fact]
    public void BannedIdGetsTheBanScreenOverTheOpeningComment()
    {
        // The comment is left open: the ban screen must appear over it once the ban check has run,
        // within 11 s.
        StartGame();
        GM.networkManager.setId("bad_user", "ABCDE123");
        Wait(11);
        Assert.True(GM.uiManager.UI_Badman_ban_popup.gameObject.activeSelf);
    }

    [Fact]
    public void PotionGiftGoesToThePotionItNames()
    {
        StartAndCloseComment();
        // A gift row is made from the panel's prefab and filled by hand, with no server involved.
        // A type 5 gift with spec_sub 2 must add 2 to slot spec_main - 1 only; for example potion
        // 2 raises slot 1 by 2 and leaves slots 0 and 2.
        listitem_gift row = UnityEngine.Object.Instantiate(GM.uiManager.UI_Option.GetComponent<UI_Option>().panel_gifts.GetComponent<panel_gift>()._prefab_Gift_ListItem).GetComponent<listitem_gift>();
        for (int potion = 1; potion <= 3; potion++)
        {
            int[] before = Enumerable.Range(0, 3).Select(i => GM.potionManager.getPotionData(i).amount).ToArray();
            row.setSpec(new Gift_Data { type = 5, spec_main = potion, spec_sub = 2 });
            row.GetReward();
            for (int i = 0; i < 3; i++)
                Assert.Equal(before[i] + (i == potion - 1 ? 2 : 0), GM.potionManager.getPotionData(i).amount);
        }
    }

    [Fact]
    public void GoldCarriageOpensAtChanceOneNeverAtZeroAndItsPremiumPickNeedsJewels()
    {
        StartAndCloseComment();
        RewardManager reward = GM.GetComponent<RewardManager>();
        DungeonManager dungeons = GM.GetComponent<DungeonManager>();
        // Dungeon number and level are set as if dungeon 1 level 2 had just been cleared, so
        // getDungeonReward runs without a fight.
        dungeons.dungeon_number = 1;
        dungeons.dungeon_level = 2;
        popup_gold_carriage carriage = GM.popupManager.popup_GoldCarriage.GetComponent<popup_gold_carriage>();

        // At chance 1 the carriage opens in place of the new-weapon popup and lists six rows.
        reward.p_gold_carriage = 1;
        reward.getDungeonReward();
        Assert.True(carriage.gameObject.activeSelf);
        Assert.False(GM.popupManager.popup_NewWeaponeGet.activeSelf);
        list_item_gold_carriage_reward[] rows = carriage.parent_ui_reward_weapone_list.GetComponentsInChildren<list_item_gold_carriage_reward>();
        Assert.Equal(6, rows.Length);

        Press("popup_GoldCarriage", "OnClick_Exit");
        Assert.False(carriage.gameObject.activeSelf);
        Press("btn_main_menu", "onClick_INVENTORY_BUTTON");   // screens open again
        Assert.True(GM.uiManager.Ui_WeaponeSetting.gameObject.activeSelf);
        Press("uiManager", "HideUi");
        // setPopup(2) brings the carriage back with the same rows.
        GM.popupManager.setPopup(2);

        Assert.True(rows[1].premium);   // the first weapon's premium pick, as the start program's "#2" takes it
        Press("list_item_gold_carriage_reward(Clone)#2", "onClick_GetReward");   // no jewels
        Assert.True(carriage.gameObject.activeSelf);
        Assert.Single(GM.weaponeManager.list_weapone_GameData);
        // With 1000 jewels the premium pick takes its grade-upgrade fee, closes the carriage,
        // opens the new-weapon popup and adds the weapon named on the row as the second weapon.
        GM.resourceManager.updateJewel(1000, true);
        Press("list_item_gold_carriage_reward(Clone)#2", "onClick_GetReward");
        Assert.Equal(1000 - rows[1].get_GradeUpgradeFee(), GM.resourceManager.getCurJewel());
        Assert.False(carriage.gameObject.activeSelf);
        Assert.True(GM.popupManager.popup_NewWeaponeGet.activeSelf);
        Assert.Equal(rows[1].txt_weapone_name.text, GM.weaponeManager.GetWeaponeData(GM.weaponeManager.list_weapone_GameData[1].weapone_number).weapone_name);

        GM.popupManager.AllHide();
        // With both chances at 0 the carriage never opens and the new-weapon popup shows instead.
        reward.p_gold_carriage = reward.p_gold_carriage_percent_increase = 0;
        reward.getDungeonReward();
        Assert.False(carriage.gameObject.activeSelf);
        Assert.True(GM.popupManager.popup_NewWeaponeGet.activeSelf);
    }

    [Fact]
    public void GoldCarriagePickRollsTheGradeItShowsAndPremiumDoublesTheChance()
    {
        StartAndCloseComment();
        DungeonManager dungeons = GM.GetComponent<DungeonManager>();
        dungeons.dungeon_number = 1;
        dungeons.dungeon_level = 1;
        GM.weaponeManager.addWeaponeSaveGameData(2, 7);   // grade 7 goes up at 0.3
        GM.resourceManager.updateJewel(10000, true);
        popup_gold_carriage carriage = GM.popupManager.setPopup(2).GetComponent<popup_gold_carriage>();
        // set_Weapone_Rewards fills the rows again; among the rows with this name, the plain pick
        // shows 30%.
        carriage.set_Weapone_Rewards();
        list_item_gold_carriage_reward[] rows = carriage.parent_ui_reward_weapone_list.GetComponentsInChildren<list_item_gold_carriage_reward>()
            .Where(r => r.txt_weapone_name.text == "헤드 권총").ToArray();
        Assert.Equal("30%", rows.First(r => !r.premium).txt_grade_up_percent.text);

        // The roll is seeded into [0.3, 0.6): the plain pick at 30% fails on it and the grade
        // stays 7, while the premium pick doubles the chance to 60%, so the same range succeeds
        // and the grade becomes 8. The carriage is reopened between, since a pick closes it.
        NextRoll(r => r >= 0.3 && r < 0.6);
        rows.First(r => !r.premium).onClick_GetReward();
        Assert.Equal(7, GM.weaponeManager.getWeaponeGradeInSavedGameData(2));
        GM.popupManager.setPopup(2);
        NextRoll(r => r >= 0.3 && r < 0.6);
        rows.First(r => r.premium).onClick_GetReward();
        Assert.Equal(8, GM.weaponeManager.getWeaponeGradeInSavedGameData(2));
        NoErrors();
    }

    [Fact]
    public void GearGiftBeforeTheGearTabFirstOpensLeavesOneRowForItsType()
    {
        StartAndCloseComment();
        listitem_gift row = UnityEngine.Object.Instantiate(GM.uiManager.UI_Option.GetComponent<UI_Option>().panel_gifts.GetComponent<panel_gift>()._prefab_Gift_ListItem).GetComponent<listitem_gift>();
        row.setSpec(new Gift_Data { type = 4, spec_main = 3 });
        row.GetReward();
        Press("Popup_GearInfoPopup", "OnClickExit");
        Press("btn_main_menu", "onClick_INVENTORY_BUTTON");
        Press("Ui_WeaponeSetting", "OnClick_ShowGear_EquiptUi");
        List_Item_Gear[] gears = GM.uiManager.Ui_WeaponeSetting.GetComponentsInChildren<List_Item_Gear>();
        Assert.Equal(CSVReader.Read("gear").Count, gears.Length);
        Assert.Single(gears, g => g.GearNumber == 3);
    }

    [Fact]
    public void DungeonBossFiresItsAttackPatternBulletsAtThePlayer()
    {
        StartAndCloseComment();
        GM.stageManager.GetSaveData.ClearStage = 3;
        Press("btn_main_menu", "onClick_DUNGEON_SELECT_BUTTON");
        Wait(1);
        Press("UI_DungeonSelect", "OnClick_DungeonEnter");
        MonsterManager monsters = GM.GetComponent<MonsterManager>();
        Assert.True(TapUntil(() => monsters.ObjectBossMonster, 3000));   // the wave first, then the boss
        BossMonster boss = monsters.ObjectBossMonster.GetComponent<BossMonster>();
        // Bullets come from a pool and are reused, so one counts when active now but not in the
        // previous frame, and only while the boss is attacking; the loop also ends once the boss
        // is destroyed, as its bool turns false.
        HashSet<FontPooledObject> flying = new HashSet<FontPooledObject>();
        int patternBullets = 0;
        for (int frame = 0; frame < 20 * 60 && boss; frame++)
        {
            EngineLoop.Frame();
            FontPooledObject[] pool = GM.BossBulletObjectPool.GetComponentsInChildren<FontPooledObject>(true);
            foreach (FontPooledObject b in pool.Where(b => b.gameObject.activeSelf && !flying.Contains(b)))
                if (boss._state == BossMonster.eState.attack) patternBullets++;
            flying = new HashSet<FontPooledObject>(pool.Where(b => b.gameObject.activeSelf));
        }
        Assert.True(patternBullets >= 5, "pattern bullets: " + patternBullets);
    }

    [Fact]
    public void ShotgunBossPlaysEachLuckyStrikeOnceAndItIsGone()
    {
        StartAndCloseComment();
        GM.stageManager.GetSaveData.ClearStage = 21;   // past dungeon 3's stage; its boss opens with the shotgun
        Press("btn_main_menu", "onClick_DUNGEON_SELECT_BUTTON");
        Press("UI_DungeonSelect", "OnClick_RightDungeon");
        Press("UI_DungeonSelect", "OnClick_RightDungeon");
        GM.resourceManager.updateJewel(10000, true);
        Press("UI_DungeonSelect", "OnClick_DungeonJewelEnter");
        MonsterManager monsters = GM.GetComponent<MonsterManager>();
        for (int frame = 0; frame < 600 && !monsters.ObjectBossMonster; frame++)   // the wave falls at once
        {
            // Each monster takes a hit of 1e30 so it dies at once; the list is copied first so
            // killing cannot change it mid-loop.
            foreach (GameObject m in monsters.list_Monsters.ToArray()) m.GetComponent<Monster>().hit(1e30);
            EngineLoop.Frame();
        }
        Assert.True(monsters.ObjectBossMonster);
        // Every root object named as a lucky-strike clone over the next 900 frames is gathered; a
        // set keeps each one once.
        string clone = GM.effectManager.Prefab_LuckyStrikeObject.name + "(Clone)";
        HashSet<GameObject> lucky = new HashSet<GameObject>();
        for (int frame = 0; frame < 15 * 60; frame++)
        {
            EngineLoop.Frame();
            lucky.UnionWith(EngineLoop.Roots().Where(g => g.name == clone));
        }
        Wait(1);
        Assert.True(lucky.Count >= 5, "lucky strikes: " + lucky.Count);
        Assert.DoesNotContain(lucky, g => g);   // each one played its frames and was destroyed
        NoErrors();
    }

    [Fact]
    public void RankTestBossLeavesEveryAttackItStarts()
    {
        StartAndCloseComment();
        Register("guard");
        Press("UI_Rank", "OnClick_Go_RankGuardDungeon");
        MonsterManager monsters = GM.GetComponent<MonsterManager>();
        for (int frame = 0; frame < 600 && !monsters.ObjectBossMonster; frame++) EngineLoop.Frame();
        EngineLoop.Frame();
        BossMonster boss = monsters.ObjectBossMonster.GetComponent<BossMonster>();
        NextRoll(r => r >= 5.0 / 6);   // the last of the fixed patterns
        // The boss is forced into its attack state with the last pattern rolled, and must leave
        // that state within 10 s.
        boss._state = BossMonster.eState.attack;
        Wait(10);
        Assert.NotEqual(BossMonster.eState.attack, boss._state);
        NoErrors();
    }

    [Fact]
    public void OfflineRegistrationAndMyRankFailQuietlyAndAnIdWithNoRankShowsNone()
    {
        StartAndCloseComment();
        // Clearing GAME_SERVER_URL after the start makes requests fail: registration keeps no id
        // and the register panel stays up.
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
        Register("later");
        Assert.Equal("", GM.networkManager.getId());
        Assert.True(GM.uiManager.UI_Rank.GetComponent<ui_rank>().ui_input_regi.gameObject.activeSelf);
        Press("uiManager", "HideUi");

        // With the URL back and an id the server has no row for, the rank panel shows an empty
        // rank.
        GM.networkManager.setId("unranked", "ABCDE123");
        Press("btn_main_menu", "onClick_RANK_PANEL");
        Press("uiManager", "HideUi");
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
        Press("btn_main_menu", "onClick_RANK_PANEL");   // the server has no row for this id
        Wait(1);
        Assert.Equal("", Find("UI_Rank/txt_rank").text);
        NoErrors();
    }

    [Fact]
    public async Task RankingReadsTheServersDotDecimalsUnderACommaLocale()
    {
        StartAndCloseComment();
        // The server gets values written with dots; de-DE uses a comma as its decimal separator,
        // so the shown numbers match only if the game reads the reply with the invariant format.
        // The expected text comes from the same NumberChanger calls under the same culture.
        await new HttpClient().PostAsync(server.Url + "/tank_clicker_update_honor_score.php", new FormUrlEncodedContent(new Dictionary<string, string> {
            { "id", "comma" }, { "weapone_no", "1" }, { "gear_numbers", "" }, { "grade", "1" }, { "attack_percent", "0.5" }, { "honor_score", "1234567.5" }, { "stage", "3" } }));
        GM.networkManager.setId("comma", "ABCDE123");
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            Press("btn_main_menu", "onClick_RANK_PANEL");
            Wait(1);
            Assert.Equal(NumberChanger.Get_Percentage_number(0.5f), Find("list_item_rank(Clone)/txt_spec").text);
            Assert.Equal(NumberChanger.Get_ABC_number(1234567.5), Find("list_item_rank(Clone)/txt_honor_score").text);
            Assert.Equal(NumberChanger.Get_Percentage_number(0.5f), Find("UI_Rank/txt_attack_point").text);
            Assert.Equal(NumberChanger.Get_ABC_number(1234567.5), Find("UI_Rank/txt_honor_score").text);
        }
        finally { CultureInfo.CurrentCulture = CultureInfo.InvariantCulture; }
        NoErrors();
    }

    [Fact]
    public void WithoutAnIdTheRankingAndGiftScreensSendNoRequests()
    {
        // With no id set, neither the rank panel nor the gift panel may contact the server, so
        // requests must stay empty.
        StartAndCloseComment();
        Press("btn_main_menu", "onClick_RANK_PANEL");
        Press("uiManager", "HideUi");
        Press("btn_main_menu", "onClick_INFO_BUTTON");
        Press("UI_Option", "onClick_GiftPanel");
        Wait(1);
        Assert.Empty(requests);
        NoErrors();
    }
}
