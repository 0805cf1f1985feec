/*
 * Runs the options screen: a main panel, the sub-panels it swaps in, and two sound switches kept
 * in PlayerPrefs. Awake gathers the gift panel, the save/load panel and three popups held by that
 * panel's panel_option_save_load component into one list. Returning to the main panel then closes
 * all of them at once. Start replays the stored sound flags through the same click handlers the
 * buttons use, so the saved value, the button tint and the SoundManager mute state agree.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UI_Option : MonoBehaviour {

	public Transform panel_option_main;

	public Transform panel_save_and_load;
	public Transform panel_gifts;

	/// <summary>
	/// Holds every panel that must close when the main panel is shown; it is filled once in Awake.
	/// </summary>
	List<Transform> list_sub_panel;

	public Button btn_bg_off;
	public Button btn_bg_on;
	public Button btn_effect_off;
	public Button btn_effect_on;

	private void Awake() {
		list_sub_panel = new List<Transform>();

		list_sub_panel.Add(panel_gifts);
		list_sub_panel.Add(panel_save_and_load);

		// These popups live under the save/load panel, so listing them here means an open popup is
		// also hidden on return; panel_save_and_load must carry the component or this line throws.
		list_sub_panel.Add(panel_save_and_load.GetComponent<panel_option_save_load>()._popup_Init_Warning);
		list_sub_panel.Add(panel_save_and_load.GetComponent<panel_option_save_load>()._popup_Load_Panel);
		list_sub_panel.Add(panel_save_and_load.GetComponent<panel_option_save_load>()._popup_Force_Restart);

		OnClick_ReturnToOptionMainPanel();
	}

	/// <summary>
	/// PlayerPrefs.GetInt returns 0 for a missing key, so on a first run both sounds start on.
	/// </summary>
	private void Start() {

		// load Option value "EffectSound_On" On or Off.
		if (PlayerPrefs.GetInt("EffectOff") == 0) // Sound On.
			OnClick_Effect_SoundOn();
		else
			OnClick_Effect_SoundOff();

		// load Option value "BackgroundSound_on" On or Off.
		if (PlayerPrefs.GetInt("BackgroundOff") == 0) // Sound On.
			OnClick_Background_SoundOn();
		else
			OnClick_Background_SoundOff();

	}

	public void Hide_Sub_Panels() {
		for (int i = 0; i < list_sub_panel.Count; i++)
			list_sub_panel[i].gameObject.SetActive(false);

	}

	public void OnClick_Background_SoundOff() {
		// A stored 1 means off; the button matching the current state stays white and the other
		// one is dimmed.
		PlayerPrefs.SetInt("BackgroundOff", 1);
		SetDarkButton(btn_bg_on, true);
		SetDarkButton(btn_bg_off, false);
		SoundManager.MuteBackgroundSound(true);
	}

	public void OnClick_Background_SoundOn() {
		PlayerPrefs.SetInt("BackgroundOff", 0);
		SetDarkButton(btn_bg_on, false);
		SetDarkButton(btn_bg_off, true);
		SoundManager.MuteBackgroundSound(false);
	}


	public void OnClick_Effect_SoundOff() {
		PlayerPrefs.SetInt("EffectOff", 1);
		SetDarkButton(btn_effect_off, false);
		SetDarkButton(btn_effect_on, true);

		SoundManager.MuteEffectSound(true);
	}

	public void OnClick_Effect_SoundOn() {
		PlayerPrefs.SetInt("EffectOff", 0);
		SetDarkButton(btn_effect_off, true);
		SetDarkButton(btn_effect_on, false);

		SoundManager.MuteEffectSound(false);
	}


	public void SetDarkButton(Button btn, bool Dark) {
		if (Dark) {
			// Tints to 30% grey to mark the unselected choice, while white restores the sprite's
			// own colours.
			Color C = new Color(0.3f, 0.3f, 0.3f);
			btn.GetComponent<Image>().color = C;
		} else {
			btn.GetComponent<Image>().color = Color.white;
		}
	}

	public void OnClick_ReturnToOptionMainPanel() {
		Hide_Sub_Panels();
		show_main_option_panel(true);
	}

	public void show_main_option_panel(bool flag) {
		panel_option_main.gameObject.SetActive(flag);
	}

	public void onClick_GiftPanel() {
		show_main_option_panel(false);

		panel_gifts.gameObject.SetActive(true);
		panel_gifts.gameObject.GetComponent<panel_gift>().init();

		// Moves the gift panel to the world origin each time it opens.
		panel_gifts.transform.position = Vector3.zero;
	}

	public void OnClick_SaveAndLoad() {
		// Show Save / Load Panel.
		show_main_option_panel(false);
		panel_save_and_load.gameObject.SetActive(true);
		panel_save_and_load.gameObject.GetComponent<panel_option_save_load>().init();
	}

	public void OnClick_GameSave() {
		// The coroutine is started by name, so the string must match a coroutine method on
		// CloudSaveManager exactly.
		GameManager.instance.GetComponent<CloudSaveManager>().StartCoroutine("SaveData_to_Server");
	}

	public void OnClick_GameLoad() {
		GameManager.instance.GetComponent<CloudSaveManager>().Check_Id_And_Save_Code(GameManager.instance.networkManager._saveData._id, GameManager.instance.networkManager._saveData._SaveCode);
	}

	public void OnClick_GoPublicCafe() {
		Application.OpenURL("http://cafe.example/game-community");
	}
}
