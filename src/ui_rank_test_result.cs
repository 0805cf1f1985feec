/*
 * Result popup for the rank test dungeon. SetSpec gives the network manager this popup's rank
 * text, sends the earned score through Update_Honor_Score, and shows the score and the player's
 * id. Exit hides the popup through the UI manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class ui_rank_test_result : MonoBehaviour
{
	public Text txt_my_grace_Score;
	public Text txt_my_id;
    public Text txt_my_rank;

    public void onClick_Exit()
    {
        GameManager.instance.uiManager.HideSubPopup(GameManager.instance.uiManager.Popup_Stage_Rank_Test_Result);
    }

    public void SetSpec(double stack_score)
    {
        // The rank text is handed over before the score update call, so it is already in place
        // while that call runs.
        GameManager.instance.networkManager.txt_ui_rank_test_result_rank = txt_my_rank;
        GameManager.instance.networkManager.Update_Honor_Score(stack_score);
        txt_my_grace_Score.text = NumberChanger.Get_ABC_number(stack_score);
        txt_my_id.text = GameManager.instance.networkManager._saveData._id;
    }
}
