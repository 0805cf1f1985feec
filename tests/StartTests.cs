/*
 * Checks game start: that each listed CSV table is loaded in full by its manager, that the main
 * screen shows a new game's values, and that a first start writes the save files a second start
 * reads back. It also checks that truncated save files start as new ones and are written again,
 * and that tables keep dot decimals under a comma culture. Table sizes are compared with CSVReader
 * row counts, so the checks follow the tables rather than fixed numbers.
 */
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests : GameTest
{
    /// <summary>
    /// Row count of a table as CSVReader reads it; each manager's list is compared against this.
    /// </summary>
    static int Rows(string table) { return CSVReader.Read(table).Count; }

    [Fact]
    public void NewGameLoadsEveryTableShowsTheMainScreenAndEquipsWeaponOne()
    {
        StartGame();
        Assert.Equal(Rows("formula"), GM.GetComponent<FormulaManager>().list_FormulaData.Count);
        Assert.Equal(Rows("player_enhance"), GM.upgradeManager.m_ListEnhance_Upgrade.Count);
        Assert.Equal(Rows("weapone"), GM.weaponeManager.list_weapone_spec_data.Count);
        Assert.Equal(Rows("weapone_grade"), GM.weaponeGradeManager.list_grade_data.Count);
        Assert.Equal(Rows("weapone_set_data"), GM.weaponeSetManager.list_weaponeSetEffectData.Count);
        Assert.Equal(Rows("gear"), GM.GetComponent<GearManager>().list_GearData.Count);
        Assert.Equal(Rows("engine"), GM.GetComponent<EngineManager>().list_engineData.Count);
        Assert.Equal(Rows("dungeon"), GM.GetComponent<DungeonManager>().m_list_dungeon.Count);
        Assert.Equal(Rows("shop_jewel"), GM.resourceManager.list_jewel_shop_data.Count);
        // The pattern row count is used as a pattern number: getPattern for the last number must
        // return a pattern whose no equals that number.
        Assert.Equal(Rows("pattern"), GM.GetComponent<PatternManager>().getPattern(Rows("pattern")).no);
        Assert.Equal(Rows("drone"), GM.GetComponent<DrillDroneManager>().list_dronesCSV.Count);
        Assert.Equal(Rows("potion"), GM.potionManager.potion_data.Count);
        Assert.Equal(Rows("quest"), GM.questManager.list_questData.Count);
        Assert.Equal(Rows("tutorial"), GM.GetComponent<TutorialManager>().list_tutorData.Count);

        // Single fails on zero weapons or on more than one, so a new game must equip exactly
        // weapon 1.
        Assert.Equal(1, GM.player.list_weapone.Single().GetComponent<Weapone>().weapone_data.no);
        // ShowLines with null gives the screen's text lines, which are searched for the stage
        // status, gold and jewel labels.
        string[] screen = Program.ShowLines(null);
        Assert.Contains(screen, l => l.Contains("stageStatusDisplay: 0/7 / 현재 : 1스테이지"));
        Assert.Contains(screen, l => l.Contains("text_gold_displays0: 0"));
        Assert.Contains(screen, l => l.Contains("text_jewel_displays0: 0"));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void FirstStartWritesAllFourteenCloudFilesAndASecondStartContinues()
    {
        StartGame();
        Press("Popup_CharacterComment", "OnClick_Exit");
        Assert.True(TapUntil(() => GM.resourceManager.getCurGold() > 0, 600));
        Wait(3.5f);   // the gold is saved every 3 s
        // Fourteen names, each given the .gd extension, must all exist in DataDir.
        foreach (string file in new[] { "weaponeSlotData", "weaponeSaveGameData", "UpgradeSaveData", "StageSaveData", "questSaveData",
            "questConditionData", "networkSaveData", "moneySave", "loadPotionSaveData", "gearSaveData", "dungeonSaveData",
            "drillDroneSaveData", "tutorialSaveData", "engineSaveData" }.Select(f => f + ".gd"))
            Assert.True(File.Exists(Path.Combine(DataDir, file)), file);
        double gold = GM.resourceManager.getCurGold();

        // The loop is reset before the restart, so the gold and weapon must come back from what
        // was saved, and the gold must match exactly.
        EngineLoop.Reset();
        StartGame();
        Assert.Equal(gold, GM.resourceManager.getCurGold());
        Assert.Equal(1, GM.player.list_weapone.Single().GetComponent<Weapone>().weapone_data.no);
    }

    [Fact]
    public void CutOffSaveFilesStartAsNewOnesAndAreWrittenAgain()
    {
        StartGame();
        Wait(3.5f);
        EngineLoop.Reset();
        // Ten of the files are cut to their first 40 bytes.
        foreach (string file in new[] { "moneySave.gd", "UpgradeSaveData.gd", "weaponeSaveGameData.gd", "weaponeSlotData.gd", "gearSaveData.gd", "engineSaveData.gd", "networkSaveData.gd",
            "questSaveData.gd", "questConditionData.gd", "dungeonSaveData.gd" })
        {
            string path = Path.Combine(DataDir, file);
            File.WriteAllBytes(path, File.ReadAllBytes(path).Take(40).ToArray());   // cut off, as a write stopped halfway
        }
        StartGame();
        // The start must log no errors, gold must start at 0 and the upgrade list must still hold
        // each table row.
        Assert.Empty(EngineLoop.Errors);
        Assert.Equal(0, GM.resourceManager.getCurGold());
        Assert.Equal(Rows("player_enhance"), GM.upgradeManager.m_ListEnhance_Upgrade.Count);

        EngineLoop.Reset();
        // A second start reads the files written again by the first; the first upgrade's level
        // must be 0.
        StartGame();
        Assert.Empty(EngineLoop.Errors);
        Assert.Equal(0, GM.upgradeManager.getLevel(0));
    }

    [Fact]
    public void TablesKeepTheirDotDecimalsOnADeviceThatWritesDecimalCommas()
    {
        StartGame();
        // A clone of the invariant culture with comma decimals and dot grouping swaps the two
        // separators.
        CultureInfo comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        comma.NumberFormat.NumberDecimalSeparator = ",";
        comma.NumberFormat.NumberGroupSeparator = ".";
        DrillDroneManager drones = GM.GetComponent<DrillDroneManager>();
        EngineManager engines = GM.GetComponent<EngineManager>();
        GearManager gears = GM.GetComponent<GearManager>();
        DungeonManager dungeons = GM.GetComponent<DungeonManager>();
        FormulaManager formulas = GM.GetComponent<FormulaManager>();
        CultureInfo.CurrentCulture = comma;           // the start program reads on the invariant culture
        // The managers are fetched before the culture changes; finally restores the invariant
        // culture even if a loader throws.
        try
        {
            drones.init_CSV();
            engines.setting_EngineData();
            gears.setGearData();
            dungeons.setDungeonCsvData();
            formulas.setting_FormulaData();
        }
        finally { CultureInfo.CurrentCulture = CultureInfo.InvariantCulture; }
        // Under the comma culture, a parse that follows the current culture would not give 0.5
        // from "0.5", so these exact values show the loaders parse dot decimals.
        Assert.Equal(0.5f, drones.getDrillDroneCSV_Data(1).attack_damage);
        Assert.Equal(0.25f, engines.getEngineData(2).attack_percent);
        Assert.Equal(0.02f, gears.GetGearCsvData(2).critical_percent_increase);
        Assert.Equal(0.05, dungeons.getDungeonData(1).attack_damage);
        Assert.Equal(0.2f, (float)formulas.GetFormulaData(1).weight);
    }
}
