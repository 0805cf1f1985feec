/*
 * Plain data record for one jewel shop entry, displayed by Item_List_Jewl_shop.
 */
using UnityEngine;

public class JewelShopData {

	public int no;
	public string name;
	public int amount;
	public float price;
	public int price_type;
	public string product_id;
}
