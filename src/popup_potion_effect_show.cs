/*
 * Shows a potion's effect description followed by its duration in seconds from the potion data,
 * then plays the explanation animation.
 */
using UnityEngine;

public class popup_potion_effect_show : MonoBehaviour
{
	public UnityEngine.UI.Text txt_explain;
	public Animator _animator;

    public void show_PotionEffectExplain(int potionNumber)
    {
    	Potion _data = GameManager.instance.potionManager.getPotionData(potionNumber);
        txt_explain.text = GameManager.instance.potionManager.Get_PotionExplainString(potionNumber);
        txt_explain.text += " " + _data.duration.ToString() + "초간 지속";

		_animator.Play("popup_potion_effect_explain_show");
    }
}
