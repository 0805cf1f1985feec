/*
 * Shows a quest-complete alert for one QuestData row. Awake hides every element. show_QuestAlert
 * reveals them, fills the quest name and reward, and picks the icon and amount display from the
 * reward type. It then starts the popup animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class popup_Alert_QuestComplete : MonoBehaviour
{
    public Image img_Reward_Icon;
    public Text txt_Quest_Content;
    public Text txt_Reward_Amount;
    public GameObject _panel_back;
    public Text txt_main_Explain;

	public Animator _animator;

    void Awake()
    {
		// Everything starts hidden, so nothing shows until show_QuestAlert is called.
		img_Reward_Icon.gameObject.SetActive(false);
    	txt_Quest_Content.gameObject.SetActive(false);
    	txt_Reward_Amount.gameObject.SetActive(false);
		txt_main_Explain.gameObject.SetActive(false);
		_panel_back.gameObject.SetActive(false);
    }

    public void show_QuestAlert(QuestData _csvData)
    {
    	img_Reward_Icon.gameObject.SetActive(true);
    	txt_Quest_Content.gameObject.SetActive(true);
    	txt_Reward_Amount.gameObject.SetActive(true);
    	txt_main_Explain.gameObject.SetActive(true);
		_panel_back.gameObject.SetActive(true);

        txt_Quest_Content.text = _csvData.name;
        // The amount text is filled before branching, so a reward type that matches no branch
        // still shows the raw amount, with the previous icon.
        txt_Reward_Amount.text = NumberChanger.Get_ABC_number(_csvData.reward);
        
        // For weapon, potion and gear rewards, the reward value is used as the item number for the
        // sprite lookup, not as an amount. The amount text is hidden for these types.
        if (_csvData.reward_type == (int)quest_reward_type.weapone)
        {
            img_Reward_Icon.sprite = SpriteManager.getWeaponeThumbNailSprite(_csvData.reward);
            txt_Reward_Amount.gameObject.SetActive(false);
        }
        else if (_csvData.reward_type == (int)quest_reward_type.jewel)
        {
            // The generic item sprites follow the same index pairing as the other reward popups: 1
            // for gold, 2 for jewel, 3 for ticket.
            img_Reward_Icon.sprite = SpriteManager.getEtc_ItemSprite(2);
            txt_Reward_Amount.text = NumberChanger.Get_ABC_number(_csvData.reward);
        }
        else if (_csvData.reward_type == (int)quest_reward_type.gold)
        {
            img_Reward_Icon.sprite = SpriteManager.getEtc_ItemSprite(1);
            txt_Reward_Amount.text = NumberChanger.Get_ABC_number(_csvData.reward);
        }
        else if (_csvData.reward_type == (int)quest_reward_type.ticket)
        {
            img_Reward_Icon.sprite = SpriteManager.getEtc_ItemSprite(3);
            // Tickets show a whole count with a unit suffix, not the abbreviated number form.
            txt_Reward_Amount.text = _csvData.reward.ToString() + "장";
        }
        else if (_csvData.reward_type == (int)quest_reward_type.potion)
        {
            img_Reward_Icon.sprite = SpriteManager.getPotionSprite(_csvData.reward);
            txt_Reward_Amount.gameObject.SetActive(false);
        }
        else if (_csvData.reward_type == (int)quest_reward_type.gear)
        {
            img_Reward_Icon.sprite = SpriteManager.getGearSprite(_csvData.reward);
            txt_Reward_Amount.gameObject.SetActive(false);
        }

		_animator.Play("quest_success_ani1");
    }
}
