// The weapon and gear part of the scene: the weapon setting screen with its five equip
// slots, the weapon list, the gear tab with its 12 gear slots and 2 fusion slots, the loadout A/B
// buttons, and the row prefabs that the lists instantiate. The filler gives every element of an array
// the one object carrying its type, so the slots are made here, each its own object.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneBuilder
{
    static partial void SetUpWeapons()
    {
        // Rows and prefabs the code fetches components from through a local variable (obj = Instantiate(...)).
        Carries("_prefab_ListItem_Weapone", typeof(listItemWeapone));
        Carries("_prefab_List_Item_Gear", typeof(List_Item_Gear), typeof(GearRowName), typeof(Button), typeof(Image), typeof(GearRowClick));
        Carries("prefab_object_setWeaponeListItem", typeof(Text));
        Carries("prefab_gear_get_animation", typeof(Animation_GearAppear));

        // The weapon setting screen; FinishWeapons puts it under the UI manager.
        UI_weaponeSetting setting = Make("Ui_WeaponeSetting", null, typeof(UI_weaponeSetting)).GetComponent<UI_weaponeSetting>();
        Transform slots = Make("ui_weapone_slots", setting.transform).transform;
        setting.weapone_equipt_slots = new Button[5];
        for (int i = 0; i < 5; i++)
        {
            GameObject slot = Make("weapone_equipt_slot_" + (i + 1), slots, typeof(Button), typeof(btn_weapone_equipt_slot));
            Carry(slot, "weapone_equipt_slots");
            slot.GetComponent<btn_weapone_equipt_slot>().slot_number = i + 1;
            GameObject grade = new GameObject("img_grade");    // found by name in the slot's Awake
            grade.transform.SetParent(slot.transform, false);
            grade.AddComponent<Image>();
            setting.weapone_equipt_slots[i] = slot.GetComponent<Button>();
            // The slots' texts sit on the weapon tab too (the filler finds them by these names).
            Make("weapone_dmg_specs" + i, slots, typeof(Text));
            Make("weapone_explain_texts" + i, slots, typeof(Text));
        }
        // The weapon list is one object: UI_weaponeSetting.ui_weapone_inventory and UIManager.Ui_WeaponeInventoryListUi.
        Make("Ui_WeaponeInventoryListUi", setting.transform, typeof(InventoryUI));

        UI_Gear_Setting gear = Make("ui_gear_setting", setting.transform, typeof(UI_Gear_Setting)).GetComponent<UI_Gear_Setting>();
        Transform gearSlots = Make("ui_gear_slots", gear.transform).transform;
        gear.gear_Slots = Enumerable.Range(1, 12).Select(n => Make("gear_slot_" + n, gearSlots, typeof(Prefab_Gear_Slot)).GetComponent<Prefab_Gear_Slot>()).ToArray();
        Transform fusion = Make("ui_gear_fusion", gear.transform).transform;
        gear.fusion_Slots = Enumerable.Range(1, 2).Select(n => Make("fusion_slot_" + n, fusion, typeof(Prefab_Gear_Fusion_Slot)).GetComponent<Prefab_Gear_Fusion_Slot>()).ToArray();
        Make("btn_Mix", fusion, typeof(Button));

        // Loadouts: 1 is A, any other number B.
        for (int i = 0; i < 2; i++)
            Make("list_WeaponeSlotButtons" + i, null, typeof(btn_main_slotChange)).GetComponent<btn_main_slotChange>().slotNumber = i + 1;

        hidden.Add("Popup_Warning");
    }

    static partial void FinishWeapons()
    {
        named["Ui_WeaponeSetting"].transform.SetParent(named["uiManager"].transform, false);
        for (int i = 0; i < 2; i++) named["list_WeaponeSlotButtons" + i].transform.SetParent(named["Ui_MainScreen"].transform, false);
        // A scene never leaves a serialized list null: Unity loads it empty (a loadout switch reads it before the gear tab opens).
        named["Ui_Gear_Inventory"].GetComponent<Ui_Gear_Inventory>().list_item_gear = new List<List_Item_Gear>();
    }

    static void Carries(string field, params Type[] types)
    {
        if (!carries.ContainsKey(field)) carries[field] = new HashSet<Type>();
        carries[field].UnionWith(types);
    }
}

/// <summary>
/// The host's part, not the game's: names a gear list row after its gear ("gear_item_3"), so that a
/// typed command can press one row of the list.
/// </summary>
public class GearRowName : MonoBehaviour
{
    void Start() { name = "gear_item_" + GetComponent<List_Item_Gear>().GearNumber; }
}

/// <summary>
/// The host's part, not the game's: the gear row's button equips or picks its gear, as the row
/// prefab's button does in the scene (a copy of a button starts with no listeners).
/// </summary>
public class GearRowClick : MonoBehaviour
{
    void Awake() { GetComponent<Button>().onClick.AddListener(GetComponent<List_Item_Gear>().OnClick_ToEquipt); }
}
