/*
 * Controls the stage reset button. A coroutine ticks once per minute: it advances the reset
 * cooldown, grants a dungeon ticket on every second tick, saves stage data and refreshes the
 * button. When the save data reports ready, the button is enabled; otherwise it is greyed out and
 * shows the minutes left.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UI_Main_BtnStageInit : MonoBehaviour {

	public Text _txt_explain;

	void Start () 
	{
		StartCoroutine ("Counting");

		this.UpdateUi ();
	}

	public void OnClick_StageInit()
	{
        // Blocked in dungeon mode or while a boss is active. Otherwise it opens the reset popup,
        // prepares it, and hands it this button object.
        if (GameManager.instance.GetComponent<DungeonManager>().dungeon_mode || GameManager.instance.GetComponent<DungeonManager>().boss_On) return;

		GameManager.instance.uiManager.ShowSubPopup (GameManager.instance.uiManager.Popup_StageInit);
		GameManager.instance.uiManager.Popup_StageInit.gameObject.GetComponent<popup_Stage_Init>().SetUi();
		GameManager.instance.uiManager.Popup_StageInit.gameObject.GetComponent<popup_Stage_Init>().p_Button = this.gameObject;
	}

	public void UpdateUi()
	{
		if ( GameManager.instance.stageManager.GetSaveData.isReadyToClick() )
		{
			this.gameObject.GetComponent<Button>().interactable = true;
			this.gameObject.GetComponent<Image>().color = Color.white;
			this._txt_explain.text = "활성화";
		}
		else
		{
			this.gameObject.GetComponent<Button>().interactable = false; 
			this.gameObject.GetComponent<Image>().color = Color.gray;
			// Minutes left are the limit count minus the current count; for example, a limit of 30
			// and a count of 12 shows 18.
			this._txt_explain.text = GameManager.instance.stageManager.GetSaveData.Limit_CoolTimeCount - GameManager.instance.stageManager.GetSaveData.Init_CoolTimeCount + "분 뒤 가능";
		}
	}

	IEnumerator Counting()
	{
        // The counter is local, so ticket grants restart from zero whenever this coroutine starts
        // again. With 60-second waits, this adds one ticket every two minutes.
        int DungeonTicket_count = 0;
        while(true)
        {
            yield return new WaitForSeconds(60);

			GameManager.instance.stageManager.GetSaveData.update_init_CoolTimeCount();
		    // 스테이지 초기 버튼 활성화 시간
            DungeonTicket_count ++; // 보스 입장권
            if( DungeonTicket_count == 2 )
            {
                GameManager.instance.stageManager.GetSaveData.Update_DungeonTicket(1, false);
                DungeonTicket_count = 0; // 초기화
            }

            // Saved every minute so cooldown and ticket changes persist.
            GameManager.instance.stageManager.Save_StageData();

			this.UpdateUi(); // ui로 업데이트
        }
	}
}
