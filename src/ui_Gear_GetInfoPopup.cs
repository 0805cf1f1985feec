/*
 * setGearSpec fills the icon, name, description and the drawing and mixing chances, which arrive
 * as fractions and are multiplied by 100. Start_VailTimer hides the content panel for 1.5 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ui_Gear_GetInfoPopup : MonoBehaviour
{
  public Image img_gear;
  public Text txt_gear_name;
  public Text txt_gear_content;
  public Text txt_drawing_percent;
  public Text txt_mixing_percent;

  public void setGearSpec(int gearNumber) {
    GearCsvData _data = GameManager.instance.GetComponent<GearManager>().GetGearCsvData(gearNumber);

    img_gear.sprite = SpriteManager.getGearSprite(_data.no);
    txt_gear_name.text = _data.name;
    txt_gear_content.text = GameManager.instance.GetComponent<GearManager>().getGearContentString(_data);

    float draw = GameManager.instance.GetComponent<GearManager>().get_DrawingPercent(gearNumber);
    // For example, a draw chance of 0.25 is shown as "25%".
    draw *= 100;
    txt_drawing_percent.text = draw + "%";

    // Grade 6 gears skip the mixing lookup and show "0%".
    if (_data.grade != 6) {
      float mix = GameManager.instance.GetComponent<GearManager>().get_MixingPercent(gearNumber);
      mix *= 100;

      txt_mixing_percent.text = mix + "%";
    } else {
      txt_mixing_percent.text = 0 + "%";
    }
    
  }

  public void All_Hide(bool flag) {
    img_gear.transform.parent.gameObject.SetActive(flag);
  }

  public void Start_VailTimer() {
    // Stopping first keeps only one vail_count running, so a repeated call restarts the 1.5 second
    // hide.
    StopCoroutine("vail_count");
    StartCoroutine("vail_count");
  }

  IEnumerator vail_count() {
    All_Hide(false);
    yield return new WaitForSeconds(1.5f);
    All_Hide(true);
  }

  public void OnClickExit() {
    GameManager.instance.uiManager.HideSubPopup(GameManager.instance.uiManager.Popup_GearInfoPopup);
  }
}
