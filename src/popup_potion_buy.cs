/*
 * Potion purchase confirmation. Set_PotionPanel remembers the potion number and shows its icon,
 * description and jewel price. Yes asks the resource manager to take the price and grants the
 * potion, closing the popup, only if that call returns true.
 */
using UnityEngine;

public class popup_potion_buy : MonoBehaviour
{
	public UnityEngine.UI.Image img_potion_icon;
	public UnityEngine.UI.Text txt_potion_spec;
	public UnityEngine.UI.Text txt_potion_price;
	public int _cur_buy_potion_number;

	public void Set_PotionPanel(int potionNumber)
	{
		_cur_buy_potion_number = potionNumber;

		// The sprite lookup uses potionNumber + 1, while the potion manager calls use potionNumber
		// unchanged.
		img_potion_icon.sprite = SpriteManager.getPotionSprite(potionNumber + 1);
		txt_potion_spec.text = GameManager.instance.potionManager.Get_PotionExplainString(potionNumber);
		txt_potion_price.text = NumberChanger.Get_ABC_number(GameManager.instance.potionManager.Get_PotionBuyFee(potionNumber));
	}


	public void OnClick_Yes()
	{
		if (GameManager.instance.resourceManager.updateJewel(GameManager.instance.potionManager.Get_PotionBuyFee(_cur_buy_potion_number), false))
		{
			GameManager.instance.potionManager.updatePotion(_cur_buy_potion_number, true);
			OnClick_No();
		}
	}

	public void OnClick_No()
	{
		GameManager.instance.uiManager.HideSubPopup(GameManager.instance.uiManager.Popup_Potion_Buy);
	}
}
