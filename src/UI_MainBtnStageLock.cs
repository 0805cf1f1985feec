/*
 * Drives the main screen's stage lock button. It mirrors StageManager's StageLOCK flag in the
 * label text, colour, lock sprite and alert animation, and toggles that flag on click. Clicking
 * and hide both do nothing while DungeonManager is in dungeon mode.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_MainBtnStageLock : MonoBehaviour {

	public Text txt_lock_state;
	public Image img_lock;
	public Sprite _spr_Open;
	public Sprite _spr_Lock;

    public Text txt_lock_alert_ani;

	void Start(){
		this.Update_Status ();
	}

    public void hide(bool flag)
    {
        if (GameManager.instance.GetComponent<DungeonManager>().dungeon_mode) return;
        // hide(false) shows the alert animation only when the stage is locked; hide(true) always
        // hides it.
        if (flag == false)
        {
            if (GameManager.instance.stageManager.StageLOCK)
            {
                txt_lock_alert_ani.gameObject.SetActive(!flag);
            }
        }
        else
        {
            txt_lock_alert_ani.gameObject.SetActive(!flag);
        }
    }

	public void Update_Status(){

		if (GameManager.instance.stageManager.StageLOCK) {
			this.txt_lock_state.text = "스테이지 고정";
			this.txt_lock_state.color = Color.red;
			this.img_lock.sprite = this._spr_Lock;
            this.txt_lock_alert_ani.gameObject.SetActive(true);
        } else {
			this.txt_lock_state.text = "스테이지 진행";
			this.txt_lock_state.color = Color.white;
			this.img_lock.sprite = this._spr_Open;
            this.txt_lock_alert_ani.gameObject.SetActive(false);
        }
	}


    public void OnClick_Lock(){

        if (GameManager.instance.GetComponent<DungeonManager>().dungeon_mode) return;
        GameManager.instance.stageManager.ToggleStageLock ();
		// Refreshes after toggling so the label, sprite and alert match the new flag.
		this.Update_Status ();
	}
}
