/*
 * Confirmation popup for resetting the stage. SetUi registers the No button with the tutorial
 * setup and shows the fee computed by the stage manager. Yes runs the reset, refreshes the
 * main-screen stage-init button and closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class popup_Stage_Init : MonoBehaviour
{
	public Text _txt_StageInitGold;
	/// <summary>
	/// p_Button has to be assigned by whoever opens the popup before Yes is clicked, because
	/// OnClick_StageInit reads its UI_Main_BtnStageInit component.
	/// </summary>
	[HideInInspector]
	public GameObject p_Button;

    public GameObject btn_yes;
    public GameObject btn_no;

	public void SetUi()
	{
        btn_no.GetComponent<Button_Tutor_SetUp>().UpdateDataToTutorialManager();
        _txt_StageInitGold.text = NumberChanger.Get_ABC_number(GameManager.instance.stageManager.Cal_Init_StageFee());
    }
    public void OnClick_StageInit()
    {
    	GameManager.instance.stageManager.StageInit();
    	p_Button.GetComponent<UI_Main_BtnStageInit>().UpdateUi();
		OnClick_Cancle();
    }

    public void OnClick_Cancle()
    {
    	GameManager.instance.uiManager.HideSubPopup(GameManager.instance.uiManager.Popup_StageInit);
    }
}
