/*
 * Shows one consolation bonus in the new-weapon popup. It turns off all three icon and text pairs,
 * then enables only the pair matching the type code. The code is 1 for gold, 2 for jewel and 3 for
 * ticket; any other code leaves everything hidden.
 */
using UnityEngine;

public class popup_NewWeaponeGet_BonusPanel : MonoBehaviour
{
    public UnityEngine.UI.Text txt_bonus;

    public UnityEngine.UI.Image img_jewel;
    public UnityEngine.UI.Image img_gold;
    public UnityEngine.UI.Image img_ticket;

    public UnityEngine.UI.Text txt_bonus_jewel;
    public UnityEngine.UI.Text txt_bonus_gold;
    public UnityEngine.UI.Text txt_bonus_ticket;


    public void SetSpec(int type, double amount)
    {
        img_jewel.gameObject.SetActive(false);
        img_gold.gameObject.SetActive(false);
        img_ticket.gameObject.SetActive(false);
        txt_bonus_gold.gameObject.SetActive(false);
        txt_bonus_jewel.gameObject.SetActive(false);
        txt_bonus_ticket.gameObject.SetActive(false);

        if (type == 1)
        {
            img_gold.gameObject.SetActive(true);
            txt_bonus_gold.gameObject.SetActive(true);
            txt_bonus_gold.text = NumberChanger.Get_ABC_number(amount);
        }
        else if (type == 2)
        {
            img_jewel.gameObject.SetActive(true);
            txt_bonus_jewel.gameObject.SetActive(true);
            txt_bonus_jewel.text = NumberChanger.Get_ABC_number(amount);
        }
        else if (type == 3)
        {
            img_ticket.gameObject.SetActive(true);
            txt_bonus_ticket.gameObject.SetActive(true);
            // Tickets are cast to int, so a fractional amount is truncated. For example, 2.9 shows
            // as 2.
            txt_bonus_ticket.text = (int)amount + "장";
        }
    }
}
