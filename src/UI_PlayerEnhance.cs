/*
 * Shows the engine that can be bought next, the engine owned now and the player's current stats,
 * all read through GameManager. Start fills the three views. A successful purchase recomputes the
 * player's specs, refreshes the views, reports the new engine number to the quest manager, then
 * refreshes the fee text of every registered enhance panel. Panels register through
 * Add_EnhanceItemPanel, and because Awake replaces the list, only panels added after Awake get fee
 * refreshes.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class UI_PlayerEnhance : MonoBehaviour {

	// Engine Panel Reference variables.
	[Header("EngineBuyPanel")]
	public Image img_Engine;

	public Text txt_engineName;
	public Text txt_attack_percent;
	public Text txt_critical_percent;
	public Text txt_buy_price;
	/// <summary>
	/// The outline's glint colour is captured in Awake so it can be restored once the price becomes
	/// affordable again.
	/// </summary>
	Color GlintColor;

	[Header("EngineStatusPanel")]
	public Image img_CurEngine;

	public Text txt_CurEngine_Name;

	// Player Spec Panel reference variable.
	[Header("Player")]
	public Text txt_player_attack;
	public Text txt_player_cri_percent;
	public Text txt_player_cri_damage;
	public Text txt_player_auto_touch;
	public Text txt_player_double_touch_percent;
	public Text txt_player_fever_attack;
	public Text txt_player_fever_remain_time;

	public Text txt_potion_attack_percent;
	public Text txt_potion_gold_percent;
	public Text txt_potion_hyper_percent;

	[Header("TutorButton")]
	public Button _btn_Tutor_Enhance;

	// Enhance Panel Contatiner List.
	public List<GameObject> list_upgrade_panel;
	void Awake() {
		list_upgrade_panel = new List<GameObject>();
		GlintColor = txt_buy_price.GetComponent<CustomOutline>().glintColor;
	}

	public void Add_EnhanceItemPanel(GameObject panel) {
		list_upgrade_panel.Add(panel);
	}

	void Start() {
		Update_BuyEnginePanel();
		Update_CurHaveEnginePanel();
		Update_CurPlayerSpec();
	}

	public void Update_CurPlayerSpec() {
		txt_player_attack.text = NumberChanger.Get_ABC_number(GameManager.instance.player.damage);
		txt_player_cri_percent.text = NumberChanger.Get_Percentage_number(GameManager.instance.player.critical_percent);
		txt_player_cri_damage.text = NumberChanger.Get_Percentage_number(GameManager.instance.player.critical_dmg_percent);

		txt_player_auto_touch.text = NumberChanger.Get_Percentage_number(GameManager.instance.player.auto_attack_speed);
		// 소수점 2째자리까지만 표시
		float autoTouchTime = GameManager.instance.player.getPlayerAutoTouchTime();
		// Replaces the text set just above with the auto-touch interval rounded to two places plus
		// a fixed suffix; for example, 1.456 becomes 1.46.
		txt_player_auto_touch.text = (Math.Round(autoTouchTime, 2)) + "초 마다\n1회 자동 터치";

		txt_player_double_touch_percent.text = NumberChanger.Get_Percentage_number(GameManager.instance.player.double_touch_percent);
		txt_player_fever_attack.text = NumberChanger.Get_Percentage_number(GameManager.instance.player.fever_attack_increase);
		txt_player_fever_remain_time.text = GameManager.instance.player.fever_active_time_limit.ToString() + "초";

		txt_potion_attack_percent.text = NumberChanger.Get_Percentage_number(GameManager.instance.player.effect_potion1);
		txt_potion_gold_percent.text = NumberChanger.Get_Percentage_number(GameManager.instance.player.effect_potion2);
		txt_potion_hyper_percent.text = NumberChanger.Get_Percentage_number(GameManager.instance.player.effect_potion3);
	}

	public void OnClickBuyEngineButton() {
		// buyEngine reports success as a bool, and on failure nothing is refreshed.
		if (GameManager.instance.GetComponent<EngineManager>().buyEngine()) {
			// Specs are recomputed first so the refreshes below show stats with the new engine.
			GameManager.instance.player.set_My_Specs();
			Update_BuyEnginePanel();
			Update_CurHaveEnginePanel();
			Update_CurPlayerSpec();

			// Mission -> Engine LVL.
			GameManager.instance.questManager.UpdateQuestCondition((int)quest_condition_type.PlayerEngineLevel, GameManager.instance.GetComponent<EngineManager>().SaveData.engineNumber, true);

			// This also refreshes the buy panel again, since spending gold can change whether the
			// next price is affordable.
			Update_All_FeeText();
		}
	}

	/// <summary>
	/// Each registered panel must carry an EnhanceItemPanel component; the buy panel comes last so
	/// its price colour follows the current gold.
	/// </summary>
	public void Update_All_FeeText() {
		for (int i = 0; i < list_upgrade_panel.Count; i++)
			list_upgrade_panel[i].GetComponent<EnhanceItemPanel>().update_FeeDisplay();

		Update_BuyEnginePanel();
	}

	public void Update_TutorialButton() {
		_btn_Tutor_Enhance.GetComponent<Button_Tutor_SetUp>().UpdateDataToTutorialManager();
	}

	public void Update_BuyEnginePanel() {
		// The offer is the engine one past the owned one: owning engine 3 looks up 4, and a null
		// result means no further engine exists.
		int cur_engine_number = GameManager.instance.GetComponent<EngineManager>().SaveData.engineNumber;
		// 다음 엔진 레벨.
		EngineCSV_Data nextEngine = GameManager.instance.GetComponent<EngineManager>().getEngineData(cur_engine_number + 1);

		// 다음 엔진이 없다면
		if (nextEngine == null) {
			// With nothing left to buy, the image is hidden and every text except the name is
			// blanked.
			img_Engine.sprite = null;
			img_Engine.gameObject.SetActive(false);
			txt_engineName.text = "다음 엔진 준비중";
			txt_attack_percent.text = string.Empty;
			txt_critical_percent.text = string.Empty;
			txt_buy_price.text = string.Empty;
		} else {
			img_Engine.gameObject.SetActive(true);
			// setSprite.
			img_Engine.sprite = SpriteManager.getEngineSprite(nextEngine.no);
			// setText. 
			txt_engineName.text = nextEngine.name;
			txt_attack_percent.text = NumberChanger.Get_Percentage_number(nextEngine.attack_percent);
			txt_critical_percent.text = NumberChanger.Get_Percentage_number(nextEngine.cri_damage_percent);
			txt_buy_price.text = NumberChanger.Get_ABC_number(nextEngine.price);
			// Color.
			if (GameManager.instance.resourceManager.getCurGold() >= nextEngine.price) {
				txt_buy_price.GetComponent<CustomOutline>().glintColor = GlintColor;
				txt_buy_price.color = new Color32(255, 248, 0, 255);
			} else {
				txt_buy_price.GetComponent<CustomOutline>().glintColor = Color.gray;
				txt_buy_price.color = Color.gray;
			}
		}
	}

	public void Update_CurHaveEnginePanel() {
		// Uses the same engine number as the buy panel, but looks it up without the +1.
		int cur_engine_number = GameManager.instance.GetComponent<EngineManager>().SaveData.engineNumber;
		// 현재 엔진 레벨.
		EngineCSV_Data curEngine = GameManager.instance.GetComponent<EngineManager>().getEngineData(cur_engine_number);

		// 보유 엔진이 없다면.
		if (curEngine == null) {
			// With no engine owned, sprite 0 and a placeholder name are shown and the animator is
			// left alone.
			img_CurEngine.sprite = SpriteManager.getEngineSprite(0);
			txt_CurEngine_Name.text = "보유 엔진 없음";
		} else {
			img_CurEngine.sprite = SpriteManager.getEngineSprite(curEngine.no);
			// Starts the Animator state named engine_ani1, which must exist in its controller.
			img_CurEngine.GetComponent<Animator>().Play("engine_ani1");
			txt_CurEngine_Name.text = curEngine.name;
		}
	}
}
