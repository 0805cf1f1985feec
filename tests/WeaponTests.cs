/*
 * Checks weapons and gear: equipping and releasing across the two loadouts, grade-up for jewels
 * and for gold with the sacrifice altar, weapon set bonuses, gear buying, equipping, slot rules
 * and fusion in its own scene, and loading saved weapons back. Random outcomes are fixed with
 * NextRoll, given a predicate on the roll, before the press that draws. Gear counts come from the
 * gear save, where GearAmount turns a missing entry into 0. Only some tests end by asserting that
 * the engine logged no errors.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Weapons, weapon grade-up, gear; and the rules under them.</summary>
public class WeaponTests : GameTest
{
    /// <summary>
    /// Closes the start comment and opens the inventory, the screen most tests here begin on.
    /// </summary>
    void StartAndOpenWeapons()
    {
        StartGame();
        Press("Popup_CharacterComment", "OnClick_Exit");
        Press("btn_main_menu", "onClick_INVENTORY_BUTTON");
    }

    /// <summary>Opens a weapon's info popup from the list of its type, as tapping its row does.</summary>
    void OpenWeapon(int weaponeNumber)
    {
        // The equip slot button is chosen by the weapon's type from its data, so the list shows
        // that type before the row inventory_item_<number> is pressed.
        Press("weapone_equipt_slot_" + GM.weaponeManager.GetWeaponeData(weaponeNumber).type, "OnSlotTouch");
        Press("inventory_item_" + weaponeNumber, "onClick_ListItemButton");
    }

    void NoErrors() { Assert.True(EngineLoop.Errors.Count == 0, string.Join("\n", EngineLoop.Errors)); }

    static string Text(string name) { return GameObject.Find(name).GetComponent<Text>().text; }

    /// <summary>
    /// GetGearSave is read on each use, so checks see the latest gear state.
    /// </summary>
    GearSave Gears { get { return GM.GetComponent<GearManager>().GetGearSave; } }

    /// <summary>
    /// A gear with no amount entry counts as 0, so a count that falls to nothing still compares.
    /// </summary>
    int GearAmount(int gearNumber) { GearAmountData d = Gears.GetGearAmountData(gearNumber); return d == null ? 0 : d.amount; }

    [Fact]
    public void WeaponListEquipReleaseAndLoadoutBAreKeptAfterRestart()
    {
        StartAndOpenWeapons();
        Assert.Equal("기본 권총", Text("inventory_item_1/txt_weaponeName"));
        Press("inventory_item_1", "onClick_ListItemButton");
        Assert.Equal("기본 권총", Text("Popup_WeaponeInfoNormal/text_name"));
        Press("Popup_WeaponeInfoNormal", "onClickEquiptOrReleaseButton");
        // Releasing the only weapon leaves the list empty, summed damage 0 and the no-weapon
        // label.
        Assert.Empty(GM.player.list_weapone);
        Assert.Equal(0, GM.player.GET_SUM_DMG);
        Assert.Equal("무기없음", Text("weapone_dmg_specs0"));

        // Slot button 1 switches to a separate, empty loadout; equipping weapon 1 there shows
        // damage 20.
        Press("list_WeaponeSlotButtons1", "OnClickSlotChange");
        OpenWeapon(1);
        Press("Popup_WeaponeInfoNormal", "onClickEquiptOrReleaseButton");
        Assert.True(GM.player.just_CheckExistWeapone(1));
        Assert.Equal("20", Text("weapone_dmg_specs0"));

        StartGame();
        // After the restart the saved slot number is 2, and switching to button 0 shows that the
        // first loadout is still empty.
        Assert.Equal(2, GM.weaponeManager._slotParentData.getSlotNumber());
        Assert.True(GM.player.just_CheckExistWeapone(1));
        Press("list_WeaponeSlotButtons0", "OnClickSlotChange");
        Assert.Empty(GM.player.list_weapone);
        NoErrors();
    }

    [Fact]
    public void GradeUpForJewelsRaisesTheGradeAfterTheEffect()
    {
        StartAndOpenWeapons();
        double jewels = GM.resourceManager.getCurJewel();
        // 16 jewels are added and the balance must come back to the start, so the grade-up at 100%
        // costs exactly 16.
        GM.resourceManager.updateJewel(16, true);
        OpenWeapon(1);
        Assert.Equal("100%", Text("txt_success_percent_jewel"));
        Press("ui_panel_grade_enhance", "onClick_Grade_jewel_Up");
        Assert.Equal(jewels, GM.resourceManager.getCurJewel());
        // The grade is still 5 right after the press and 6 after 1.5 s, so the raise lands once
        // the effect has played.
        Assert.Equal(5, GM.weaponeManager.getWeaponeGradeInSavedGameData(1));
        Wait(1.5f);
        Assert.Equal(6, GM.weaponeManager.getWeaponeGradeInSavedGameData(1));
        Assert.Equal("신화", Text("txt_before_grade_name"));
        NoErrors();
    }

    [Fact]
    public void GearBoughtForJewelsIsEquippedReleasedAndTwoAreFusedInTheGearScene()
    {
        StartAndOpenWeapons();
        double jewels = GM.resourceManager.getCurJewel();
        // 200 jewels are added and the balance must come back to the start, so a draw costs 200
        // and takes the owned gear total to 5.
        GM.resourceManager.updateJewel(200, true);
        Press("Ui_WeaponeSetting", "OnClick_ShowGear_EquiptUi");
        Press("Ui_Gear_Inventory", "OnClick_BuyNewGear");
        Assert.Equal(jewels, GM.resourceManager.getCurJewel());
        Assert.Equal(5, Gears.list_GearAmountData.Sum(d => d.amount));
        Assert.False(string.IsNullOrEmpty(Text("Popup_GearInfoPopup/txt_gear_name")));
        Press("Popup_GearInfoPopup", "OnClickExit");

        Press("gear_slot_7", "onToggleSelect");
        Press("gear_item_1", "OnClick_ToEquipt");
        // Gear 1 in slot 7 gives equipped weapon 1 a gear bonus of 2, and releasing the slot sets
        // its GearNumber back to 0.
        Assert.Equal(1, Gears.GetGearSlotData(7).GearNumber);
        Assert.Equal(2f, GM.player.getEquiptWeaponeData(1).weapone_data.cal_gear_plus_percent, 3);
        Press("gear_slot_7", "ReleaseSlot");
        Assert.Equal(0, Gears.GetGearSlotData(7).GearNumber);

        Press("Ui_WeaponeSetting", "OnClick_ShowGear_MixUi");
        int before = GearAmount(2);
        // In the fusion view each press picks one copy; two copies of gear 2 are fused and both
        // are taken off its count.
        Press("gear_item_2", "OnClick_ToEquipt");
        Press("gear_item_2", "OnClick_ToEquipt");
        Press("ui_gear_setting", "OnClick_Mix");
        Assert.Equal(before - 2, GearAmount(2));
        // Fusion loads Gear_get_scene, whose animation names the result gear held in
        // temp_GearNumber; the scene unloads after 1.5 s.
        Assert.True(SceneManager.IsLoaded("Gear_get_scene"));
        Assert.Equal(GM.GetComponent<GearManager>().GetGearCsvData(GM.temp_GearNumber).name, UnityEngine.Object.FindObjectOfType<Animation_GearAppear>().txt_gear_name.text);
        Wait(1.5f);
        Assert.False(SceneManager.IsLoaded("Gear_get_scene"));
        Assert.Null(UnityEngine.Object.FindObjectOfType<Animation_GearAppear>());
        NoErrors();
    }

    [Fact]
    public void SavedWeaponsLoadBackThroughTheSaveBinder()
    {
        StartGame();
        // Weapon 6 at grade 3 is added before a restart, which must bring back two weapons with
        // weapon 6 still at grade 3.
        GM.weaponeManager.addWeaponeSaveGameData(6, 3);
        StartGame();
        Assert.Equal(2, GM.weaponeManager.list_weapone_GameData.Count);
        Assert.Equal(3, GM.weaponeManager.getWeaponeGradeInSavedGameData(6));
    }

    [Fact]
    public void AtGradeSevenTheAltarRaisesTheChanceAndAPaidFailureDestroysBothWeapons()
    {
        StartAndOpenWeapons();
        // Weapon 6 at grade 7 is the target and weapon 7 at grade 5 the sacrifice.
        GM.weaponeManager.addWeaponeSaveGameData(6, 7);
        GM.weaponeManager.addWeaponeSaveGameData(7, 5);
        OpenWeapon(6);
        Press("ui_panel_grade_enhance", "onClick_Grade_Gold_Up");
        // The gold grade-up at grade 7 opens a warning with 30% success; picking the sacrifice
        // adds 20% of that 30%, giving 36%.
        Assert.Equal("30%", Text("Popup_Warning/txt_suc_percent"));
        Press("Popup_Warning", "OnClick_Open_SacrificeMachine");
        Press("sacri_item_7", "onClick_ListItemButton");
        Assert.Equal("36%", Text("Popup_Warning/txt_suc_percent"));
        Assert.Equal("36% = 30% + (30% X 20%)", Text("_text_Buff_Formula"));

        Press("Popup_Warning", "OnClick_Yes");      // too little gold: nothing is paid, nothing lost
        Assert.NotNull(GM.weaponeManager.getWeaponeSavedGameDataByWeaponeNumber(7));
        double gold = GM.resourceManager.getCurGold();
        // 6400 gold is added and the balance must come back to the earlier one, so the attempt
        // costs exactly 6400; a roll above 0.4 misses the 36% chance.
        GM.resourceManager.updateGold(100 * 64, true);
        NextRoll(r => r > 0.4);
        Press("Popup_Warning", "OnClick_Yes");
        Assert.Equal(gold, GM.resourceManager.getCurGold());
        // The sacrifice is removed at once, and the target only after the 1.5 s effect.
        Assert.Null(GM.weaponeManager.getWeaponeSavedGameDataByWeaponeNumber(7));
        Wait(1.5f);
        Assert.Null(GM.weaponeManager.getWeaponeSavedGameDataByWeaponeNumber(6));
    }

    [Fact]
    public void TwoEquippedWeaponsOfASetGiveTheSetBonus()
    {
        StartAndOpenWeapons();
        GM.weaponeManager.addWeaponeSaveGameData(2, 1);
        OpenWeapon(2);
        Press("Popup_WeaponeInfoNormal", "onClickEquiptOrReleaseButton");
        // Weapon 2 equipped beside weapon 1 shows damage 22, and weapon 1's info then shows the
        // two-piece set effect.
        Assert.Equal("22", Text("weapone_dmg_specs0"));
        OpenWeapon(1);
        Assert.Equal("2세트효과 적용중", Text("text_SetEffectCount"));
    }

    [Fact]
    public void FusionGivesAGearOneGradeUpOnSuccessAndTheSameGradeOnFailure()
    {
        StartAndOpenWeapons();
        Press("Ui_WeaponeSetting", "OnClick_ShowGear_MixUi");
        foreach (bool success in new[] { true, false })
        {
            string row = success ? "gear_item_1" : "gear_item_2";
            // Each fusion takes two copies and returns one, so the owned total drops by 1 on
            // success and on failure alike.
            int total = Gears.list_GearAmountData.Sum(d => d.amount);
            Press(row, "OnClick_ToEquipt");
            Press(row, "OnClick_ToEquipt");
            NextRoll(r => success ? r < 0.7 : r > 0.9);     // grade 5 fuses up with 0.8
            Press("ui_gear_setting", "OnClick_Mix");
            Assert.Equal(total - 1, Gears.list_GearAmountData.Sum(d => d.amount));
            Assert.Equal(success, GM.temp_Gear_Mix_Suc);
            // The result is grade 4 on success and 5 on failure, so in this table a lower number
            // is the higher grade.
            Assert.Equal(success ? 4 : 5, GM.GetComponent<GearManager>().GetGearCsvData(GM.temp_GearNumber).grade);
            Wait(1.5f);
        }
    }

    [Fact]
    public void GearSlotsRefuseCopiesNotOwnedAndASpecialGearTwiceOnOneWeapon()
    {
        StartAndOpenWeapons();
        // Two copies of gear 9 mean that only the no-overlap rule can refuse the second slot
        // below.
        Gears.Update_GearAmount(9, true);
        Gears.Update_GearAmount(9, true);
        Press("Ui_WeaponeSetting", "OnClick_ShowGear_EquiptUi");
        // Gear 1 is offered to slots 1 to 3; slot 3 stays empty and the gear info popup opens,
        // because no third copy is owned.
        for (int slot = 1; slot <= 3; slot++)
        {
            Press("gear_slot_" + slot, "onToggleSelect");
            Press("gear_item_1", "OnClick_ToEquipt");
        }
        Assert.Null(Gears.GetGearSlotData(3));
        Assert.True(GM.uiManager.Popup_GearInfoPopup.gameObject.activeSelf);
        Press("Popup_GearInfoPopup", "OnClickExit");

        // Slots 10 and 11 both get gear 9; the second is refused and the no-overlap alert shows.
        Press("gear_slot_10", "onToggleSelect");
        Press("gear_item_9", "OnClick_ToEquipt");
        Press("gear_slot_11", "onToggleSelect");
        Press("gear_item_9", "OnClick_ToEquipt");
        Assert.Null(Gears.GetGearSlotData(11));
        Assert.NotNull(GameObject.Find("txt_Alert_No_Overlap"));
    }

    [Fact]
    public void AGearDrawOfAGradeWithoutGearKeepsTheJewelsAndAPickOutlineKeepsItsRow()
    {
        StartAndOpenWeapons();
        GearManager gears = GM.GetComponent<GearManager>();
        // With grade-1 rows removed and the roll forced onto grade 1, the draw must give nothing
        // and keep the cost: jewels stay at 200 and the gear total at 4.
        gears.list_GearData.RemoveAll(g => g.grade == 1);      // a gear table without grade-1 gear
        GM.resourceManager.updateJewel(200, true);
        Press("Ui_WeaponeSetting", "OnClick_ShowGear_EquiptUi");
        NextRoll(r => r < 0.001);                              // the draw lands on grade 1
        Press("Ui_Gear_Inventory", "OnClick_BuyNewGear");
        Assert.Equal(200, GM.resourceManager.getCurJewel());
        Assert.Equal(4, Gears.list_GearAmountData.Sum(d => d.amount));
        Assert.Equal(0f, gears.get_MixingPercent(11));         // grade 6 is never fused, as its popup shows

        List_Item_Gear row = GameObject.Find("gear_item_1").GetComponent<List_Item_Gear>();
        // The outline is off for an unpicked row and on after setReadyToPick(true), and the row
        // stays active either way.
        row.Update_ReadyToPick_Outline();
        Assert.True(row.gameObject.activeSelf);
        Assert.False(row.GetComponent<CustomOutline>().enabled);
        row.setReadyToPick(true);
        row.Update_ReadyToPick_Outline();
        Assert.True(row.GetComponent<CustomOutline>().enabled);
    }

    [Fact]
    public void EverySetOfTheTableHasItsMaxConditionOneRowSetsIncluded()
    {
        StartGame();
        Assert.Equal(5, GM.weaponeSetManager.getWeaponeSetMaxCondition(2));   // the table's last set

        SceneBuilder.StartGame();                                            // the table is read, Start has not run
        GM.weaponeSetManager.list_weaponeSetEffectData.RemoveRange(1, 3);    // set 1 keeps one row, (1, 2)
        // The frame runs Start after the edit, so the max conditions are built from the shortened
        // table.
        EngineLoop.Frame();
        // Set 1's only row gives a max condition of 2, while set 2 keeps 5.
        Assert.Equal(2, GM.weaponeSetManager.getWeaponeSetMaxCondition(1));
        Assert.Equal(5, GM.weaponeSetManager.getWeaponeSetMaxCondition(2));
    }
}
