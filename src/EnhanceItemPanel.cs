/*
 * Drives one upgrade row on the player enhancement screen by reading the level, stat and cost for
 * item index enhanceItemNumber from the shared upgrade manager and writing them into this row's
 * texts. Start caches the manager, fills the row and then registers the row's GameObject with
 * UI_PlayerEnhance. upgrade_thisEnhanceItem asks the manager for a level-up; on success it
 * refreshes this row, the player's stat for that index, and the enhance screen's player-stat and
 * fee texts. Index 0 is special: its stats are scaled by level-up and engine multipliers, and it
 * drives a progress slider toward the next goal level.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnhanceItemPanel : MonoBehaviour
{
	public Text SpecDisplay;
	public Text FeeDisplay;
	public Image back_img;
	public int enhanceItemNumber;

	UpgradeManager upgrade_manager;
	public Slider slider_Enhance_Limit;
	public Text txt_Enhance_Limit;
	public Text txt_Level_Goal;

	public Color glintColor;


	void Awake()
    {
		// The outline's original glint color is cached here before update_FeeDisplay can switch it
		// to gray, so an affordable fee can get it back later.
		glintColor = FeeDisplay.GetComponent<CustomOutline>().glintColor;
	}
	void Start()
	{
		back_img = GetComponent<Image>();
		upgrade_manager = GameManager.instance.upgradeManager;
		// This must come after upgrade_manager is assigned, because both display updates read from
		// it.
		update_EnhanceItemSpec();

        GameManager.instance.uiManager.UI_PlayerEnhance.GetComponent<UI_PlayerEnhance>().Add_EnhanceItemPanel(this.gameObject);
	}


	public void update_EnhanceItemSpec()
	{
		update_SpecDisplay();
		update_FeeDisplay();
        
    }
	public void upgrade_thisEnhanceItem()
	{
        // Nothing is refreshed unless updateLevel reports success.
        if (upgrade_manager.updateLevel(enhanceItemNumber))
        {
			if(enhanceItemNumber ==0)
            {
				// Attack upgrades (index 0) also advance the attack-upgrade-level quest condition
				// by 1.
				GameManager.instance.questManager.UpdateQuestCondition((int)quest_condition_type.AttackUpgradeLevel, 1, true);
			}
			update_EnhanceItemSpec();
			GameManager.instance.player.update_my_Spec(enhanceItemNumber);
			GameManager.instance.uiManager.UI_PlayerEnhance.GetComponent<UI_PlayerEnhance>().Update_CurPlayerSpec();
			GameManager.instance.uiManager.UI_PlayerEnhance.GetComponent<UI_PlayerEnhance>().Update_All_FeeText();

		}
	}

	public void update_SpecDisplay()
	{
		int level = upgrade_manager.getLevel(enhanceItemNumber);
		double cur_spec = upgrade_manager.getSpec(enhanceItemNumber);
		double future_spec = upgrade_manager.getFutureSpec(enhanceItemNumber);

		// Both multipliers start at 1, so rows other than index 0 show the manager's values
		// unscaled.
		double cur_spec_pumping = 1.0f;
		double future_spec_pumping = 1.0f;
		
		if (enhanceItemNumber == 0)
        {
			cur_spec_pumping *= GameManager.instance.player.get_Level_up_pumping();
			future_spec_pumping *= GameManager.instance.player.get_Level_up_pumping();
			EngineCSV_Data engine_data = GameManager.instance.GetComponent<EngineManager>().getCurEngineData();
			if(engine_data != null)
            {
				cur_spec_pumping *= (1f + engine_data.attack_percent);
				future_spec_pumping *= (1f + engine_data.attack_percent);
			}

			int last_goal = GameManager.instance.player.get_Cur_LevelUpPumping_GoalLevel(false);
			int next_goal = GameManager.instance.player.get_Cur_LevelUpPumping_GoalLevel(true);
			int attack_level = GameManager.instance.upgradeManager.getLevel(0);
			// Progress covers the span between the last and the next goal level. For example,
			// last_goal 10, next_goal 20 and attack level 13 give a slider value of 0.3 and the
			// text "3/10".
			float progress = ((float)(attack_level - last_goal) / (float)(next_goal - last_goal));
			txt_Enhance_Limit.text = (attack_level-last_goal) + "/" + (next_goal - last_goal);
			txt_Level_Goal.text = (next_goal - last_goal)+"회 강화시 공격력 X 2";
			slider_Enhance_Limit.value = progress;
		}

		cur_spec = cur_spec * cur_spec_pumping;
		future_spec = future_spec * future_spec_pumping;

		// The row shows the gain from the next level, not the total stat.
		double spec = future_spec - cur_spec;

        // Indices 0 and 6 are shown as abbreviated numbers, and every other index as a percentage.
        if (enhanceItemNumber == 0 || enhanceItemNumber == 6)
        {
			string specText = "<color=red>Lv" + level.ToString() + "</color> +<color=white>" + NumberChanger.Get_ABC_number(spec) + "</color>";
			SpecDisplay.text = specText;
		}
		else
        {
			string specText = "<color=red>Lv" + level.ToString() + "</color> +<color=white>" + NumberChanger.Get_Percentage_number(spec) + "</color>";
			SpecDisplay.text = specText;
		}
		

		// At max level the spec text is replaced with "MAX", overriding the text set above.
		if (level == GameManager.instance.upgradeManager.getMaxLevel(enhanceItemNumber))
		{
			SpecDisplay.text = "MAX";
		}
	}
	public void update_FeeDisplay()
	{
		double upgradeFee = upgrade_manager.calUpgradeMoney(enhanceItemNumber);
		string feeText = NumberChanger.Get_ABC_number(upgradeFee);

		FeeDisplay.text = feeText;
		// The fee is compared with current gold. An affordable fee gets the cached glint color,
		// and an unaffordable one is grayed out.
		if (GameManager.instance.resourceManager.getCurGold() >= upgradeFee)
		{
			FeeDisplay.GetComponent<CustomOutline>().glintColor = glintColor;
			FeeDisplay.color = new Color(255f, 248f, 0f, 255f);
		}
		else
		{
			FeeDisplay.GetComponent<CustomOutline>().glintColor = Color.gray;
			FeeDisplay.color = Color.gray;
		}

		int level = upgrade_manager.getLevel(enhanceItemNumber);
		// At max level the fee text becomes "MAX", but the color chosen above still applies.
		if (level == GameManager.instance.upgradeManager.getMaxLevel(enhanceItemNumber))
		{
			FeeDisplay.text = "MAX";
		}
	}

	public void update_BackPanelImage()
	{
		// Sprite names are numbered from 1, so index 0 loads "upgrade_1" from Resources.
		int real_imageNumber = enhanceItemNumber + 1;
		string path = "upgrade_" + real_imageNumber.ToString();
		string spr_path = "Sprites/UI/PlayerEnhance/" + path;
		Sprite new_spr = Resources.Load(spr_path, typeof(Sprite)) as Sprite;
		back_img.sprite = new_spr;
	}
}
