/*
 * Tracks loading of a fixed count of 14 files, updating a progress text and fill bar, and enables
 * the restart button once every file has been counted.
 */
using UnityEngine;
using UnityEngine.UI;

public class panel_option_load_progress : MonoBehaviour
{
    public Text txt_progress;
    public Button btn_restart;
    public Image img_progress_bar;
    
    private int cur_file_count;
    /// <summary>
    /// This is the number of UpdateCountUp calls that completes loading.
    /// </summary>
    private int max_file_count=14;

    
    public void init()
    {
        btn_restart.interactable = false;
        cur_file_count = 0;
        Update_Status_Ui();
    }

    public void UpdateCountUp()
    {
        cur_file_count += 1;
        // The button unlocks on the call that reaches exactly 14. For example, 7 calls fill the
        // bar to 0.5.
        if(cur_file_count==max_file_count)
        {
            btn_restart.interactable = true;
        }

        Update_Status_Ui();
    }

    public void Update_Status_Ui()
    {
        float percent = (float)cur_file_count / (float)max_file_count;
        txt_progress.text = "불러오는 중("+cur_file_count+"/"+max_file_count+")";
        // At the maximum the count text is replaced with a completion message asking for a
        // restart.
        if(cur_file_count==max_file_count)
        {
            txt_progress.text = "불러오기 완료\n게임을 재시작해주세요.";
        }
        img_progress_bar.fillAmount = percent;

    }
}
