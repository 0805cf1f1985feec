/*
 * Shows one quest row. setListItem stores the QuestData, fills the name and reward text, swaps in
 * an epic background and then calls UpdateListItemSpec. UpdateListItemSpec asks the quest manager
 * for the current value, the completion ratio and the required amount, builds the condition label
 * with special cases per need_type, sets CanGet and the slider, and lays out the reward icons by
 * reward_type. OnClickGetReward claims through RewardManager when CanGet is 1: type 1 quests stay
 * and refresh, and other types are removed from UI_quest and destroyed.
 */
using UnityEngine;
using UnityEngine.UI;


public class listItemQuest : MonoBehaviour
{
    public Image back_panel;
    public Image icon_jewel;
    public Text txt_QuestName;
    public Text txt_QuestCondition;
    public Slider slider_QuestProgressBar;
    public Text txt_QuestRewardPrice;
    public Image img_QuestIcon;
    public Text txt_QuestReward_name;

    public QuestData _csvData;
    public Button btn_getReward;
    public Sprite spr_CanNotGet;
    public Sprite spr_CanGet;
    /// <summary>
    /// 1 means the reward can be claimed and 0 means it cannot. UpdateListItemSpec writes this
    /// value and OnClickGetReward reads it.
    /// </summary>
    public int CanGet = 0;

    public void setListItem(QuestData P_csvData)
    {
        _csvData = P_csvData;

        txt_QuestName.text = _csvData.name;
        // The raw reward number is the default label. Jewel rewards are reformatted without a
        // decimal point, gold rewards with one, and other types keep the raw number.
        txt_QuestRewardPrice.text = _csvData.reward.ToString();


        if (P_csvData.reward_type == (int)quest_reward_type.jewel)
        {
            txt_QuestRewardPrice.text = NumberChanger.Get_ABC_number_no_Point(_csvData.reward);
        }
        else if (P_csvData.reward_type == (int)quest_reward_type.gold)
        {
            txt_QuestRewardPrice.text = NumberChanger.Get_ABC_number(_csvData.reward);
        }
        if (_csvData.epic != 0)
        {
            string path = "achivie/epic_achievement_info_board";
            Sprite new_spr = Resources.Load(path, typeof(Sprite)) as Sprite;
            back_panel.sprite = new_spr;
            // Epic quests whose tutor_text is not "0" raise UI_quest's comment flag.
            if (_csvData.tutor_text != "0")
            {
                GameManager.instance.uiManager.UI_Quest.GetComponent<UI_quest>().m_Comment_Flag_Up = true;
            }
        }



        // Progress, CanGet and the reward icons are only set by this call, so a row is incomplete
        // until it runs.
        UpdateListItemSpec();

    }
    public void OnClick_WeaponeItem()
    {
        // For weapon and gear rewards, reward holds the item number passed to the popup. Other
        // reward types do nothing on click.
        if (_csvData.reward_type == (int)quest_reward_type.weapone)
        {
            GameManager.instance.uiManager.ShowSubPopup(GameManager.instance.uiManager.Popup_WeaponeInfoNormal);
            GameManager.instance.uiManager.Popup_WeaponeInfoNormal.GetComponent<popup_weapone_info>().SetWeaponeDataToUi(_csvData.reward);
            GameManager.instance.uiManager.Popup_WeaponeInfoNormal.GetComponent<popup_weapone_info>().ShowButton(false);
        }
        else if (_csvData.reward_type == (int)quest_reward_type.gear)
        {
            GameManager.instance.uiManager.ShowSubPopup(GameManager.instance.uiManager.Popup_GearInfoPopup);
            GameManager.instance.uiManager.Popup_GearInfoPopup.GetComponent<ui_Gear_GetInfoPopup>().setGearSpec(_csvData.reward);
        }
    }
    public void UpdateListItemSpec()
    {
        int current = GameManager.instance.questManager.get_CurValue(_csvData);


        // A ratio of 1 or more means the condition is met.
        float progress = GameManager.instance.questManager.check_Condition_Complete(_csvData);
        int need = GameManager.instance.questManager.GetCondition(_csvData);

        // This is the default label, which the need_type branches below may overwrite.
        txt_QuestCondition.text = current + "/" + need;
        //보물찾기 퀘스트
        if (_csvData.need_type == 2)
        {
            // Need type 2 shows the stored need value instead of the value from GetCondition.
            txt_QuestCondition.text = current + "/" + _csvData.need;
            if (progress >= 1)
            {
                progress = 1;
                CanGet = 1;
            }
            else
            {
                CanGet = 0;
            }


        }
        //다이아 소모 퀘스트
        else if (_csvData.need_type == 20)
        {
            // Need type 20 is shown as a single step, "0/1" or "1/1", whatever the real counts
            // are.
            if (progress >= 1)
            {
                txt_QuestCondition.text = "1/1";
                progress = 1;
                CanGet = 1;
            }
            else
            {
                txt_QuestCondition.text = "0/1";
                CanGet = 0;
            }
        }
        //웨폰 등급 퀘스트인 경우 예외처리.
        else if (_csvData.need_type == 21)
        {
            // For need type 21, current and need are grade levels and the label shows grade names.
            // A missing current grade shows a "none" word before the slash.
            WeaponeGradeData _data = GameManager.instance.weaponeGradeManager.getWeaponeGradeData(current);
            WeaponeGradeData _goaldata = GameManager.instance.weaponeGradeManager.getWeaponeGradeData(need);
            if (_data == null)
            {
                txt_QuestCondition.text = "없음/" + _goaldata.grade_name;
            }
            else
            {
                txt_QuestCondition.text = _data.grade_name + "/" + _goaldata.grade_name;
            }

            if (progress >= 1)
            {
                progress = 1;
                CanGet = 1;
            }
            else
            {
                CanGet = 0;
            }
        }
        else if (_csvData.need_type == 10)
        {
            // Need type 10 replaces the manager's ratio with owned sets for the set in need
            // divided by need_sub. For example, 2 of 4 gives progress 0.5 and the label "2/4".
            int have_count = GameManager.instance.weaponeManager.GetComponent<WeaponeSetManager>().check_HaveSetCount(_csvData.need);
            progress = (float)have_count / (float)_csvData.need_sub;
            if (progress >= 1)
            {
                CanGet = 1;
            }
            else
            {
                CanGet = 0;
            }
            txt_QuestCondition.text = have_count + "/" + _csvData.need_sub;

        }

        // This final check decides CanGet from progress for every need_type and clamps progress to
        // 1 for the slider.
        if (progress >= 1)
        {
            CanGet = 1;
            progress = 1;
        }
        else
        {
            CanGet = 0;
        }
        slider_QuestProgressBar.value = progress;

        // The reward-name text is hidden by default, and only the weapon and gear layouts turn it
        // back on.
        txt_QuestReward_name.gameObject.SetActive(false);

        if (_csvData.reward_type == (int)quest_reward_type.weapone)
        {
            icon_jewel.gameObject.SetActive(false);
            txt_QuestRewardPrice.gameObject.SetActive(false);
            txt_QuestReward_name.gameObject.SetActive(true);
            txt_QuestReward_name.text = GameManager.instance.weaponeManager.GetWeaponeData(_csvData.reward).weapone_name;
            img_QuestIcon.sprite = SpriteManager.getWeaponeThumbNailSprite(_csvData.reward);
        }
        else if (_csvData.reward_type == (int)quest_reward_type.gold)
        {
            img_QuestIcon.gameObject.SetActive(false);
            // Gold and ticket rewards reuse icon_jewel with an item sprite and a tinted amount,
            // and hide the separate quest icon.
            icon_jewel.sprite = SpriteManager.getEtc_ItemSprite(1);
            txt_QuestRewardPrice.color = Color.yellow;
        }
        else if (_csvData.reward_type == (int)quest_reward_type.ticket)
        {
            img_QuestIcon.gameObject.SetActive(false);
            icon_jewel.sprite = SpriteManager.getEtc_ItemSprite(3);
            txt_QuestRewardPrice.color = Color.white;
        }
        else if (_csvData.reward_type == (int)quest_reward_type.potion)
        {
            icon_jewel.gameObject.SetActive(false);
            img_QuestIcon.sprite = SpriteManager.getPotionSprite(_csvData.reward);
            txt_QuestRewardPrice.gameObject.SetActive(false);
        }
        else if (_csvData.reward_type == (int)quest_reward_type.gear)
        {
            icon_jewel.gameObject.SetActive(false);
            img_QuestIcon.sprite = SpriteManager.getGearSprite(_csvData.reward);
            txt_QuestRewardPrice.gameObject.SetActive(false);
            txt_QuestReward_name.gameObject.SetActive(true);
            txt_QuestReward_name.text = GameManager.instance.GetComponent<GearManager>().GetGearCsvData(_csvData.reward).name;
        }
        else
        {
            img_QuestIcon.gameObject.SetActive(false);
        }
        if (CanGet == 1)
        {
            btn_getReward.GetComponent<Image>().sprite = spr_CanGet;
            // Claimable quests that are not epic and have type 2 move to sibling index 1 in the
            // list.
            if ((_csvData.epic == 0 && _csvData.type == 2))
            {
                this.transform.SetSiblingIndex(1);
            }

        }

        else
        {
            btn_getReward.GetComponent<Image>().sprite = spr_CanNotGet;
        }

    }

    public void OnClickGetReward()
    {
        // Clicks are ignored until the row is claimable.
        if (CanGet == 1)
        {
            if (GameManager.instance.GetComponent<RewardManager>().Get_QuestReward(_csvData) == true)
            {
                // Type 1 quests stay in the list after claiming, while every other type removes
                // its row.
                if (_csvData.type != 1)
                {
                    // The row is taken out of UI_quest's list before the list is refreshed and the
                    // GameObject is destroyed.
                    GameManager.instance.uiManager.GetComponent<UIManager>().UI_Quest.GetComponent<UI_quest>().Delete_MainListItem(this.gameObject.GetComponent<listItemQuest>());
                    if (_csvData.epic != 0)
                    {
                        // Claiming an epic quest hides the UI and shows the epic character
                        // comment.
                        GameManager.instance.uiManager.HideUi();
                        GameManager.instance.uiManager.UI_Quest.GetComponent<UI_quest>().Show_Epic_Character_Comment();
                    }
                    GameManager.instance.uiManager.UI_Quest.GetComponent<UI_quest>().Update_CurListItems();
                    Destroy(this.gameObject);

                }
                else
                {
                    // The row is recomputed with the new values, which may make it unclaimable
                    // again.
                    UpdateListItemSpec();
                    GameManager.instance.uiManager.UI_Quest.GetComponent<UI_quest>().Update_CurListItems();
                }
            }



        }

    }




}
