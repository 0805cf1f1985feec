/*
 * Fills one jewel shop row from a JewelShopData record. It shows the sprite for the record's
 * number, the price with a currency suffix and the amount with a count suffix. It hides the row
 * once the product matching kProductID_JEWEL_6 has saved purchase data. The buy button passes the
 * record's number to the IAP manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class Item_List_Jewl_shop : MonoBehaviour
{

	public Image img_shop_item;
	public Text txt_amount;
	public Text txt_price;

	JewelShopData _data;

	public void setItem(JewelShopData p_data ){
		_data = p_data;
		
		img_shop_item.sprite = SpriteManager.getJewelShopItemSprite (_data.no);

		txt_price.text = _data.price.ToString ();
		txt_price.text += "원";

		txt_amount.text = _data.amount.ToString ();
		txt_amount.text += "개";

		// 6번 아이템이고, 이미 6번 아이템을 구매했다면 숨긴다.
		if ( 	_data.product_id == IAPMgr.kProductID_JEWEL_6 && 
				GameManager.instance.resourceManager._SaveData.Get_Jewel_Buy_Data( _data.product_id ) != null)
		{
			this.gameObject.SetActive(false);
		}
	}

	public void UpdateUi()
	{
		// Reuses the record from the last setItem call, so setItem must run first; nothing here
		// reactivates a row that was hidden.
		setItem(_data);
	}

    public void OnClick_buyJewelButton() {
        GameManager.instance.iapManager.Buy_Jewel(_data.no);
    }
}
