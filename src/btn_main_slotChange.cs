/*
 * Colors a slot button white when its slotNumber is the active weapon slot and gray otherwise. A
 * click on an inactive slot switches the player's slot, refreshes the weapon and gear panels, then
 * updates every slot button's state.
 */
using UnityEngine;
using UnityEngine.UI;

public class btn_main_slotChange : MonoBehaviour {
	public int slotNumber;
	void Start () {
		this.Update_SlotButtonActive();
	}
	public void Update_SlotButtonActive()
	{
		if(GameManager.instance.weaponeManager._slotParentData.getSlotNumber() == slotNumber)
		{
			this.gameObject.GetComponent<Image>().color = Color.white;
		}else
		{
			this.gameObject.GetComponent<Image>().color = Color.gray;
		}
	}
	public void OnClickSlotChange()
	{
		// Clicking the already active slot does nothing.
		if(GameManager.instance.weaponeManager._slotParentData.getSlotNumber() == slotNumber)
		{
			return;
		}
		
		GameManager.instance.player.ChangeMySlotStatus(slotNumber);
		
		// The panels refresh after the slot change, so they read the new slot.
		GameManager.instance.uiManager.Ui_WeaponeSetting.GetComponent<UI_weaponeSetting>().SetWeaponeSpecToPanel();
		GameManager.instance.uiManager.Ui_WeaponeSetting.GetComponent<UI_weaponeSetting>().ui_gear_setting.GetComponent<UI_Gear_Setting>().Ui_Gear_Inventory.GetComponent<Ui_Gear_Inventory>().Update_CurListItem();
		GameManager.instance.uiManager.Ui_WeaponeSetting.GetComponent<UI_weaponeSetting>().ui_gear_setting.GetComponent<UI_Gear_Setting>().UpdateGearSlots();
		GameManager.instance.uiManager.Ui_WeaponeSetting.GetComponent<UI_weaponeSetting>().ui_gear_setting.GetComponent<UI_Gear_Setting>().set_WeaponePanelList();
		
		GameManager.instance.uiManager.Update_SlotButtonsStatus();

	}
}
