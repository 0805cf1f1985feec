/*
 * A click asks the potion manager to use potion_number, and a result of 2 opens the buy popup for
 * that potion; 0 and 1 need no action here. setParticleEffect switches the animation state,
 * particle and cooldown text together, and UpdatePotion_CoolTimeText writes the given time as is.
 */
using UnityEngine;
using UnityEngine.UI;

public class btn_potion_use : MonoBehaviour {
  public int potion_number; //사용할 물약 넘버
  public Text txt_CoolTime;
  public GameObject _Particle;

  private void Start() {
    setParticleEffect(false);
  }

  public void onClickBtn() {
    switch (GameManager.instance.potionManager.Use_Potion(potion_number)) {
      case 0: //사용시작
        break;

      case 2: //구매하러
        GameManager.instance.uiManager.ShowSubPopup(GameManager.instance.uiManager.Popup_Potion_Buy);


        GameManager.instance.uiManager.Popup_Potion_Buy.GetComponent<popup_potion_buy>().Set_PotionPanel(potion_number);
        break;

      case 1: //사용중
        break;
    }
  }

  public void setParticleEffect(bool on) {
    if (on) {
      this.gameObject.GetComponent<Animator>().Play("potion_ani1");
    } else {
      this.gameObject.GetComponent<Animator>().Play("Empty");
    }

    _Particle.gameObject.SetActive(on);
    txt_CoolTime.gameObject.SetActive(on);
  }

  public void UpdatePotion_CoolTimeText(float time) {
    txt_CoolTime.text = time.ToString();
  }
}
