/*
 * Tutorial text popup. setTutorData loads the quest row's tutorial text and types it out one
 * character every 0.01 seconds. The exit button closes the popup through the UI manager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class popup_epic_tutor : MonoBehaviour
{
    public Text txt_tutor_content;
    
	GameObject BossMonster;

    string p_text;
    public void setTutorData(int QuestNumber)
    {
        QuestData _csvData = GameManager.instance.questManager.getQuestCsvData(QuestNumber);
        p_text = _csvData.tutor_text;
        // The coroutine's first action is a wait, so clearing the text right after starting it
        // still leaves a blank box before the first character appears.
        StartCoroutine("StartText_Print");

        txt_tutor_content.text = string.Empty;

        if (BossMonster != null)
        {
            Destroy(BossMonster);
            BossMonster = null;
        }
    }

    IEnumerator StartText_Print()
    {
        for (int i = 0; i < p_text.Length; i++)
        {
            yield return new WaitForSeconds(0.01f);
            string shown_text = string.Empty;
            for (int x = 0; x <= i; x++)
            {
                shown_text += p_text[x];
            }
            txt_tutor_content.text = shown_text;
        }
    }

    public void onClickBtnExit()
    {
        if (BossMonster != null)
        {
            Destroy(BossMonster);
            BossMonster = null;
        }
        GameManager.instance.uiManager.HideSubPopup(GameManager.instance.uiManager.Popup_EpicTutor);

    }
}
