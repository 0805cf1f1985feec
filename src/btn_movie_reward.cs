/*
 * A rewarded-ad button with a cooldown of limit_Time seconds, kept in PlayerPrefs under "AdsTimer"
 * so it survives restarts. A coroutine adds 10 seconds every 10 seconds, saves the counter and
 * redraws the button. Once the counter reaches limit_Time, the button turns white and clickable. A
 * click resets the counter only when the ad helper reports that the ad was shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class btn_movie_reward : MonoBehaviour {
  public bool IsAvailToGet;
  public Text txt_CoolTime;

  public float timer_counter;
  public float limit_Time = 900;

  private void Start() {
    timer_counter = PlayerPrefs.GetFloat("AdsTimer");

    StartCoroutine("CoolTimeCheck");

    Update_Button_Ui();
  }

  public void Update_Button_Ui() {
    // Nothing here sets the flag back to false; only a successful click does that.
    if (timer_counter >= limit_Time)
      IsAvailToGet = true;

    // With limit 900 and counter 300, (600)/60+1 = 11 is shown; at 899 the value is about 1.02,
    // cut to 1.
    float reaminTime = (limit_Time - timer_counter) / 60 + 1;
    txt_CoolTime.text = ((int)reaminTime) + "분 후 가능";

    if (IsAvailToGet) {
      txt_CoolTime.text = "활성화";
      this.gameObject.GetComponent<Image>().color = Color.white;
      this.gameObject.GetComponent<Button>().interactable = true;
    } else {
      txt_CoolTime.gameObject.SetActive(true);
      this.gameObject.GetComponent<Image>().color = Color.gray;
      this.gameObject.GetComponent<Button>().interactable = false;
    }
  }

  public void OnClickButton() {
    if (IsAvailToGet) {
      if (GameManager.instance._unityAdsHelper.ShowRewardedAd()) {
        timer_counter = 0;
        PlayerPrefs.SetFloat("AdsTimer", timer_counter);
        IsAvailToGet = false;

        Update_Button_Ui();
      }
    }
  }

  IEnumerator CoolTimeCheck () {
    bool flag = true;
    while (flag) {
      yield return new WaitForSeconds (10);
      timer_counter += 10;
      PlayerPrefs.SetFloat("AdsTimer", timer_counter);
      Update_Button_Ui();
    }
  }

}
