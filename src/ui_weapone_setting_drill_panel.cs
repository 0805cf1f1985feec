/*
 * Shows the drill drone's state in the settings screen: whether the player has one, an image for
 * its level, and the name from its level data, with level 0 shown using the level-1 image and
 * name.
 */
using UnityEngine;
using UnityEngine.UI;

public class ui_weapone_setting_drill_panel : MonoBehaviour
{
	public Image[] drill_images;
	public Text txt_drill_drone_name;
	public Text txt_drill_status;

	public void setDrillImage(int level)
	{
		for (int i = 0; i < drill_images.Length; i++)
		{
			drill_images[i].gameObject.SetActive(false);
		}

		// Level maps to index level - 1, so it must be between 1 and drill_images.Length.
		drill_images[level - 1].gameObject.SetActive(true);
	}

	/// <summary>
	/// 설정 드릴드론 정보 밀어넣기
	/// </summary>
	public void UpdateSpec()
	{
		var lv = GameManager.instance.GetComponent<DrillDroneManager>()._saveData.drillDrone_Level;

		if (lv == 0)
		{
			txt_drill_status.text = "미보유";
		}
		else
		{
			txt_drill_status.text = "보유중";
		}
		// Level 0 still shows the level-1 image and name, while the status text says the drone is
		// not owned.
		if (lv == 0)
		{
			lv = 1;
		}
		setDrillImage(lv);
		var csv = GameManager.instance.GetComponent<DrillDroneManager>().getDrillDroneCSV_Data(lv);
		if (csv != null)
		{
			txt_drill_drone_name.text = csv.name;
		}
	}
}
