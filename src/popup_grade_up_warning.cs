/*
 * Holds the confirm popup for risky grade-ups. It receives the weapon, the base success chance and
 * the calling panel through SetSpec. A buff from the sacrifice panel raises the shown chance, and
 * Yes passes that chance back to the panel's Do_GradeUp_From_WarningPopup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class popup_grade_up_warning : MonoBehaviour 
{
	public Text txt_suc_percent;
	GameObject _gradeUpPanel;

	public GameObject _panel_Sacrifice;
	public GameObject btn_Sacrifice;

	/// <summary>
	/// ori_percent is the base chance from the panel, and buff_percent is a relative boost applied
	/// on top of it.
	/// </summary>
	public float ori_percent = 0.0f;
	public float buff_percent = 0.0f;
	public int p_WeaponeNumber =0;

	System.Text.StringBuilder _stringBuilder = new System.Text.StringBuilder();

	/// <summary>
	/// Each opening resets the buff to 0 and closes the sacrifice panel, clearing its items, so no
	/// buff carries over from an earlier weapon.
	/// </summary>
	public void SetSpec(int weaponeNumber, float percent, GameObject p_gradeUpPanel)
	{
		ori_percent = percent;
		p_WeaponeNumber = weaponeNumber;
		_gradeUpPanel = p_gradeUpPanel;

		gameObject.SetActive (true);

		Update_Suc_PercentText (0);
		Hide_SacrificeMachine ();
	}

	public float Get_SucPercent()
	{
		// The buff scales the base chance: with 0.4 and a buff of 0.5 the result is 0.4 + 0.4 ×
		// 0.5 = 0.6.
		return ori_percent + ((ori_percent) * buff_percent);
	}

	public void Update_Suc_PercentText(float p_buff_percent)
	{
		buff_percent = p_buff_percent;

		// The builder is reused, so it is emptied before the formula text is built.
		_stringBuilder.Remove(0, _stringBuilder.Length);

		_stringBuilder.Append(NumberChanger.Get_Percentage_number(Get_SucPercent()));
		_stringBuilder.Append(" = ");
		_stringBuilder.Append(NumberChanger.Get_Percentage_number(ori_percent));
		_stringBuilder.Append(" + (");
		_stringBuilder.Append(NumberChanger.Get_Percentage_number(ori_percent));
		_stringBuilder.Append(" X ");
		_stringBuilder.Append(NumberChanger.Get_Percentage_number(buff_percent));
		_stringBuilder.Append(")");

		_panel_Sacrifice.GetComponent<panel_sacrifice> ()._text_Buff_Formula.text = _stringBuilder.ToString();

		txt_suc_percent.text = NumberChanger.Get_Percentage_number(Get_SucPercent());
	}

	/// <summary>
	/// 승급 물어보는 팝업창에서 예 클릭 
	/// </summary>
	public void OnClick_Yes()
	{
		// The sacrifice items are used up and the popup closes only if the panel charged the
		// currency; otherwise the popup stays open.
		if (_gradeUpPanel.GetComponent<panel_weapone_grade_up> ().Do_GradeUp_From_WarningPopup (Get_SucPercent ()) == true) 
		{
			// 승급이 성공하면 재료 제물 제단의 무기 파괴
			_panel_Sacrifice.GetComponent<panel_sacrifice> ().Destroy_SacriItems ();

			//이 팝업 사라짐
			gameObject.SetActive (false);
		} 
	}

	public void OnClick_No()
	{
		gameObject.SetActive (false);
	}

	public void Show_SacrificeMachine()
	{
		btn_Sacrifice.SetActive (false);
		_panel_Sacrifice.SetActive (true);
		_panel_Sacrifice.GetComponent<panel_sacrifice> ()._panel_Warning = gameObject;
		// The sacrifice panel gets a reference back to this popup and is set up for the current
		// weapon.
		_panel_Sacrifice.GetComponent<panel_sacrifice> ().init_ui (p_WeaponeNumber);
	}

	public void Hide_SacrificeMachine()
	{
		btn_Sacrifice.SetActive (true);
		_panel_Sacrifice.SetActive (false);
		_panel_Sacrifice.GetComponent<panel_sacrifice> ().DestroyAll ();
	}

	public void OnClick_Open_SacrificeMachine()
	{
		Show_SacrificeMachine ();
	}
}
