/*
 * Runs the new-weapon popup. It shows the reward gold and either the obtained weapon or, when the
 * weapon number is 0, a random consolation bonus. Gold and jewel bonuses are credited through the
 * resource manager, and ticket bonuses through the stage save data. The bonus panel child shows
 * the bonus, and Exit hides all popups before playing the outro animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class popup_NewWeaponeGet : MonoBehaviour
{
    public Image img_weapone;
    public Text txt_reward_gold;
    public Text txt_weapone_name;
	public Text txt_Alert_WeaponeGetFail;

    public GameObject prefab_effect;

    public GameObject panel_bonus_board;

    [HideInInspector]
    public Animator animator;
	Vector2 oriSize;
    void Awake()
    {
        animator = this.GetComponent<Animator>();
        // The original image size is kept because the bonus branches call SetNativeSize. The
        // weapon branch restores this size before showing a thumbnail.
        oriSize = img_weapone.rectTransform.sizeDelta;
    }

    public void start_NewWeaponeGetAnimation(double reward_gold, int weapone_number)
    {
        animator.Play("popup_newWeaponeGet_intro");

        txt_reward_gold.text = NumberChanger.Get_ABC_number(reward_gold);

        if (weapone_number != 0)
        {
        	txt_Alert_WeaponeGetFail.gameObject.SetActive(false);
            panel_bonus_board.gameObject.SetActive(false);
            img_weapone.gameObject.SetActive(true);
            img_weapone.rectTransform.sizeDelta = oriSize;
        	img_weapone.sprite = SpriteManager.getWeaponeThumbNailSprite(weapone_number);

        	txt_weapone_name.text = GameManager.instance.weaponeManager.GetWeaponeSpecData(weapone_number).weapone_name;
        }
        else
        {
            txt_Alert_WeaponeGetFail.gameObject.SetActive(true);
            // The integer Random.Range excludes its upper bound, so _value is 1 to 4 and bonusType
            // is 0, 1 or 2, one per bonus branch.
            int _value = Random.Range(1, 5);

            int bonusType = Random.Range(0, 3);

            // The image is hidden in every bonus branch even though its sprite and size are still
            // set.
            img_weapone.gameObject.SetActive(false);
            if (bonusType == 0) //골드
            {
                img_weapone.sprite = SpriteManager.getEtc_ItemSprite(1);
                img_weapone.SetNativeSize();
                txt_weapone_name.text = "<color=orange>" + NumberChanger.Get_ABC_number(reward_gold) + "</color>";

                // The gold bonus equals reward_gold itself. Jewel and ticket bonuses use the
                // random 1 to 4 count.
                setBonusPanel(1, reward_gold);
                GameManager.instance.resourceManager.updateGold(reward_gold, true);
            }
            else if (bonusType == 1)//보석
            {
                img_weapone.sprite = SpriteManager.getEtc_ItemSprite(2);
                img_weapone.SetNativeSize();
                GameManager.instance.resourceManager.updateJewel(_value, true);

                txt_weapone_name.text = "<color=cyan>" + _value + "개</color>";
                setBonusPanel(2, _value);
            }
            else //던전 티켓
            {
                img_weapone.sprite = SpriteManager.getEtc_ItemSprite(3);
                img_weapone.SetNativeSize();
                GameManager.instance.stageManager.GetSaveData.Update_DungeonTicket(_value, false);
                txt_weapone_name.text = _value + "장";
                setBonusPanel(3, _value);
            }
          
            
        }
    }

    /// <summary>
    /// The type passed here selects the bonus panel's display: 1 gold, 2 jewel, 3 ticket.
    /// </summary>
    public void setBonusPanel(int type, double value)
    {
        panel_bonus_board.gameObject.SetActive(true);
        panel_bonus_board.gameObject.GetComponent<popup_NewWeaponeGet_BonusPanel>().SetSpec(type, value);
    }

    public void OnClick_Exit()
    {
        AllHide();
        animator.Play("popup_newWeaponeGet_Out");
    }

    public void AllHide()
    {
        GameManager.instance.popupManager.AllHide();
    }
}
