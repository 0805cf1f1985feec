/*
 * Shows a character speech popup for a quest. setTutorData looks up the quest row and restarts a
 * typewriter coroutine that reveals the comment one character every 0.01 seconds. It also picks
 * the portrait and name from the row's character image number. Exit closes the popup and, when the
 * quest names an epic, hands that value to the tutorial manager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class popup_character_comment : MonoBehaviour
{
    [Header ("Ui's")]
    public Text txt_character_comment;
    public Text txt_character_name;
    public Image img_character;


    GameObject BossMonster;

    public void Destroy_Boss_Object()
    {
        if (BossMonster != null)
        {
            Destroy(BossMonster);
            BossMonster = null;
        }
    }

    QuestData _curQuestData;
    string p_text = string.Empty;
    public void setTutorData(int QuestNumber)
    {
        Destroy_Boss_Object();

        _curQuestData = GameManager.instance.questManager.getQuestCsvData(QuestNumber);
        p_text = _curQuestData.character_comment;
        // The coroutine is started by name, so stopping it by the same name ends any earlier
        // typing before a new comment starts.
        StopCoroutine("StartText_Print");
        StartCoroutine("StartText_Print");

        if (BossMonster != null)
        {
            Destroy(BossMonster);
            BossMonster = null;
        }

            // Numbers 1 to 20 take the name from the dungeon with that number. Numbers 21 and
            // above use a fixed name. Zero or negative numbers keep the previous portrait and
            // name.
            if (_curQuestData.character_img_number >= 1 && _curQuestData.character_img_number <= 20)
        {
            img_character.sprite = SpriteManager.getCommentThumbnailSprite(_curQuestData.character_img_number);
            dungeon _dungeon = GameManager.instance.GetComponent<DungeonManager>().getDungeonData(_curQuestData.character_img_number);

            txt_character_name.text = _dungeon.name;
        }
        else if (_curQuestData.character_img_number >= 21)
        {
            img_character.sprite = SpriteManager.getCommentThumbnailSprite(_curQuestData.character_img_number);
            txt_character_name.text = "쉽탱";
        }
        
    }

    public void OnClick_Exit()
    {
        Destroy_Boss_Object();
        GameManager.instance.uiManager.HideSubPopup(GameManager.instance.uiManager.Popup_CharacterComment);

        // _curQuestData is set only by setTutorData, so Exit expects that call to have happened
        // first.
        if (_curQuestData.epic != 0)
        {
            GameManager.instance.GetComponent<TutorialManager>().Set_TutorData(_curQuestData.epic);
        }
    }

    IEnumerator StartText_Print()
    {
        // Each step rebuilds the prefix up to index i. A 5-character comment is fully shown after
        // about 0.05 seconds.
        for (int i = 0; i < p_text.Length; i++)
        {
            yield return new WaitForSeconds(0.01f);
            string shown_text = string.Empty;
            for (int x = 0; x <= i; x++)
            {
                shown_text += p_text[x];
            }
            txt_character_comment.text = shown_text;
        }
    }
}
