/*
 * Builds the jewel shop list at Start by instantiating one row prefab per resource-manager shop
 * entry under the list panel. It keeps the rows so Update_All_ListItem can refresh each one later.
 * It also forwards spec refreshes to the drill drone upgrade panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_Shop : MonoBehaviour {
	
	public Transform panel_shop_list;
	public GameObject _prefab_jewel_shopItems;

	public Transform _panel_DrillDroneShop;
	public List<GameObject> list_ui_JewelShopItems;

	public void Start(){
		this.setJewel_ListItem ();
	}

	public void update_DrillDronePanel(){
		this._panel_DrillDroneShop.GetComponent<panel_drill_drone_upgrade_board> ().refreshSpec ();
	}

	public void setJewel_ListItem(){

		// Each call starts a new list. Rows already under the panel stay in place but are no
		// longer tracked for refresh.
		this.list_ui_JewelShopItems = new List<GameObject> ();
		for(int i=0; i<GameManager.instance.resourceManager.list_jewel_shop_data.Count; i++){
			GameObject list_item =  Instantiate (this._prefab_jewel_shopItems, this.panel_shop_list);
			list_item.GetComponent<Item_List_Jewl_shop> ().setItem ( GameManager.instance.resourceManager.list_jewel_shop_data[i] );
			list_ui_JewelShopItems.Add ( list_item );
		}
	}

	/// <summary>
	/// Performs the same refresh as update_DrillDronePanel.
	/// </summary>
	public void Refresh_DrillDroneShop_Panel(){
		this._panel_DrillDroneShop.GetComponent<panel_drill_drone_upgrade_board> ().refreshSpec ();
	}

	public void Update_All_ListItem(){

		for(int i=0; i<list_ui_JewelShopItems.Count; i++){
			GameObject list_item = list_ui_JewelShopItems[i];
			list_item.GetComponent<Item_List_Jewl_shop> ().UpdateUi ();
		}
	}
}
