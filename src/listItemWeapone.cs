using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Row of one owned weapon. In the inventory list it opens the weapon info popup; on the sacrifice
/// altar it is laid on the altar or taken back.
/// </summary>
public class listItemWeapone : MonoBehaviour {
	public Image img_Icon;
	public Image img_Grade;
	public Text txt_weaponeName;

	[HideInInspector] public int weaponeNumber;
	panel_sacrifice _panel_Sacrifice;	// Set only for rows of the altar.

	public void setSpec(int p_weaponeNumber, panel_sacrifice p_panel_Sacrifice) {
		weaponeNumber = p_weaponeNumber;
		_panel_Sacrifice = p_panel_Sacrifice;

		WeaponeData _weaponeData = GameManager.instance.weaponeManager.GetWeaponeData(weaponeNumber);
		int grade = GameManager.instance.weaponeManager.getWeaponeGradeInSavedGameData(weaponeNumber);

		txt_weaponeName.text = _weaponeData.weapone_name;
		img_Icon.sprite = SpriteManager.getWeaponeThumbNailSprite(weaponeNumber);
		img_Grade.sprite = SpriteManager.getWeaponeGradeSprite(grade);
		// 무색 무기이거나 보조 무기일경우 등급 숨김.
		img_Grade.gameObject.SetActive(grade != 0 && _weaponeData.type != 5);
	}

	public void onClick_ListItemButton() {
		if (_panel_Sacrifice != null) {
			_panel_Sacrifice.OnClick_SacriItem(this);
			return;
		}

		GameManager.instance.uiManager.ShowSubPopup(GameManager.instance.uiManager.Popup_WeaponeInfoNormal);
		// SetWeaponeDataToUi shows the equip/release and grade-up controls for an owned weapon.
		GameManager.instance.uiManager.Popup_WeaponeInfoNormal.GetComponent<popup_weapone_info>().SetWeaponeDataToUi(weaponeNumber);
	}
}
