/*
 * Checks the combat loop by tapping and waiting: bullets killing monsters for gold, auto-fire,
 * wave and stage progress with the boss and its timer, the stage lock, the stage reset cooldown,
 * and the fever bar. Progress is reached with TapUntil, given a condition and a limit, and the
 * outcome is read from the stage, resource and monster managers. The stage test also parses the
 * saved StageSaveData.gd file to prove the new stage was written, not only held in memory.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Firing, auto-fire, stages and the boss, stage lock and reset, fever.</summary>
public class StageTests : GameTest
{
    void StartAndCloseComment()
    {
        StartGame();
        Press("Popup_CharacterComment", "OnClick_Exit");
    }

    /// <summary>
    /// Counts live monsters through the monster manager's list, which a killed monster leaves, as
    /// the first test asserts.
    /// </summary>
    int MonsterCount { get { return GM.GetComponent<MonsterManager>().list_Monsters.Count; } }

    [Fact]
    public void TapsFireBulletsThatKillMonstersForGold()
    {
        StartAndCloseComment();
        int monsters = MonsterCount;
        // At least four monsters must be up at start so that a drop in the count after kills can
        // be seen.
        Assert.True(monsters >= 4);
        Assert.True(TapUntil(() => GM.resourceManager.getCurGold() > 0, 300));
        Assert.True(MonsterCount < monsters);
        Monster m = GM.GetComponent<MonsterManager>().list_Monsters[0].GetComponent<Monster>();
        // hit must return false when the damage equals the monster's HP, and the monster must
        // leave the list.
        Assert.False(m.hit(m.HP));   // exactly its health: it dies
        Assert.DoesNotContain(m.gameObject, GM.GetComponent<MonsterManager>().list_Monsters);
        // Inactive floating texts are included; at least one must carry non-empty text after the
        // kills.
        Assert.Contains(GameObject.Find("Canvas").GetComponentsInChildren<FloatingText>(true), t => t.GetComponentInChildren<Text>().text != "");
        Assert.True(EngineLoop.Errors.Count == 0, string.Join("\n", EngineLoop.Errors));
    }

    [Fact]
    public void AutoFireKillsWithoutTapsAndTheAutoWeaponFiresOnItsOwn()
    {
        StartAndCloseComment();
        // Weapon 4 is added to the save data and put into the player's slots so that it fires
        // without taps.
        GM.weaponeManager.addWeaponeSaveGameData(4, 1);
        GM.player.setWeaponeToSlot(4, 4);
        Wait(0.6f);   // before the player's first auto touch at 1 s: only the auto weapon has fired
        Assert.NotEmpty(GM.PlayerBulletObjectPool.GetComponentsInChildren<bullet_fire>());

        // Twenty seconds without taps must earn gold, and the player's focus point must be off the
        // origin.
        Wait(20f);
        Assert.True(GM.resourceManager.getCurGold() > 0);
        Vector3 focus = GM.player.ShiptangBody_Focus_point.transform.position;
        Assert.NotEqual(Vector3.zero, focus);
    }

    [Fact]
    public void WavesMoveTheSubStageOnABossKillMovesTheStageUpAndATimeoutFails()
    {
        StartAndCloseComment();
        StageManager stage = GM.stageManager;
        // The status text counts waves out of seven; reaching 1/7 shows that one wave advanced the
        // sub-stage.
        Assert.True(TapUntil(() => stage.stageStatusDisplay.text.StartsWith("1/7"), 900));
        Assert.True(TapUntil(() => stage._BossBattle, 5000));
        Wait(0.3f);
        // The boss may die within 0.3 s, so either its timer bar is up or the stage has already
        // moved to 2.
        Assert.True(stage.Boss_Timer_Bar.gameObject.activeSelf || stage.GetSaveData.CurStage == 2);
        Assert.True(TapUntil(() => stage.GetSaveData.CurStage == 2, 3000));
        StageSaveData saved = JsonUtility.FromJson<StageSaveData>(File.ReadAllText(Path.Combine(DataDir, "StageSaveData.gd")));
        Assert.Equal(2, saved.CurStage);

        // A screen opened as the boss comes makes the tank hold its fire: a boss that outlasts the
        // bullets already flying runs out its timer.
        bool timedOut = false;
        // Up to eight bosses are tried because bullets already flying can still kill one; the loop
        // stops at the first boss whose stage did not advance.
        for (int boss = 0; boss < 8 && !timedOut; boss++)
        {
            int at = stage.GetSaveData.CurStage;
            Assert.True(TapUntil(() => stage._BossBattle, 9000));
            Press("btn_main_menu", "onClick_QUEST_SELECT");
            Wait(0.5f);
            Assert.True(stage.Boss_Timer_Bar.gameObject.activeSelf || stage.GetSaveData.CurStage > at);
            // Sixty seconds with the quest screen open must outlast the boss timer.
            Wait(60f);
            Press("btn_exit", "onClick");
            timedOut = stage.GetSaveData.CurStage == at;
        }
        // After the timeout the boss battle flag must be off and no boss object may remain.
        Assert.True(timedOut);
        Assert.False(stage._BossBattle);
        Assert.False(GM.GetComponent<MonsterManager>().ObjectBossMonster);
    }

    [Fact]
    public void StageLockKeepsTheWaveCountAndResetPaysGoldAfterItsCooldown()
    {
        StartAndCloseComment();
        Press("btn_stage_lock", "OnClick_Lock");
        Assert.True(GM.stageManager.StageLOCK);
        Assert.Equal("스테이지 고정", GameObject.Find("txt_lock_state").GetComponent<Text>().text);
        Assert.True(TapUntil(() => GM.resourceManager.getCurGold() > 20, 2000));
        // While locked, the wave count stays at 0/7 even after enough kills to earn over 20 gold.
        Assert.StartsWith("0/7", GM.stageManager.stageStatusDisplay.text);
        Press("btn_stage_lock", "OnClick_Lock");
        Assert.False(GM.stageManager.StageLOCK);

        Button init = GameObject.Find("btn_stage_init").GetComponent<Button>();
        // The reset button starts disabled; 30 minutes of waiting enables it and also adds 15
        // dungeon tickets.
        Assert.False(init.interactable);
        int tickets = GM.stageManager.GetSaveData.Get_DungeonTicket();
        Wait(30 * 60f);
        Assert.True(init.interactable);
        Assert.Equal(tickets + 15, GM.stageManager.GetSaveData.Get_DungeonTicket());

        double gold = GM.resourceManager.getCurGold();
        Press("btn_stage_init", "OnClick_StageInit");
        Press("Popup_StageInit", "OnClick_StageInit");
        // Confirming in the popup pays gold, disables the button again and returns to stage 1.
        Assert.True(GM.resourceManager.getCurGold() > gold);
        Assert.False(init.interactable);
        Assert.Equal(1, GM.stageManager.GetSaveData.CurStage);
    }

    [Fact]
    public void StageResetPressedBeforeItsCooldownIsRefused()
    {
        StartAndCloseComment();
        Assert.True(TapUntil(() => GM.stageManager.GetSaveData.CurStage > 1, 3000));
        int stage = GM.stageManager.GetSaveData.CurStage;
        double gold = GM.resourceManager.getCurGold();
        // Program.Press is called directly so that its false result can be asserted; the stage and
        // gold must stay unchanged.
        Assert.False(Program.Press("btn_stage_init", "OnClick_StageInit", null));
        Assert.False(Program.Press("Popup_StageInit", "OnClick_StageInit", null));   // its popup never opened
        Assert.Equal(stage, GM.stageManager.GetSaveData.CurStage);
        Assert.Equal(gold, GM.resourceManager.getCurGold());
    }

    [Fact]
    public void FeverStartsAtTheTapGoalAndEndsAfterItsTime()
    {
        StartAndCloseComment();
        Slider bar = GM.uiManager.Ui_MainScreen.GetComponent<UI_mainScreen>().bar_fever;
        Tap(150);
        // 150 taps give 0.5, so each tap adds 1/300, and 300 taps fill the bar and start the
        // fever.
        Assert.Equal(0.5f, bar.value, 2);
        Tap(150);
        Assert.Equal(1f, bar.value, 2);
        Wait(1f);
        // One second into the fever the bar is draining; the 10 taps that follow do not stop it
        // from reaching 0 three seconds later.
        Assert.True(bar.value < 1f && bar.value > 0f);
        Tap(10);
        Wait(3f);
        Assert.Equal(0f, bar.value, 2);
        Tap(3);
        // Once the fever has ended, taps count again: 3 taps give 3/300, which is 0.01.
        Assert.Equal(0.01f, bar.value, 2);
    }
}
