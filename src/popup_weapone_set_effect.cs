/*
 * Shows a weapon set in a popup: the set's name, its weapons (owned ones in red), and the bonuses
 * for one piece count. setSetEffectUi rebuilds the weapon list and starts from the player's
 * equipped count. update_SetEffectExplain rebuilds the bonus list for a given count. The left and
 * right buttons step that count between 2 and 5. Every entry is made from the same text prefab and
 * tracked in a list, so the next rebuild can destroy it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class popup_weapone_set_effect : MonoBehaviour 
{
	public Text txt_set_name;
	public Transform panel_weapone_list;
	public Transform panel_set_effect_text_list;

	int cur_SetNumber;
	/// <summary>
	/// The piece count whose bonuses are shown now; the arrow buttons step from it.
	/// </summary>
	int curIndex_SetEffectExplain;
	public GameObject prefab_object_setWeaponeListItem;

	List<GameObject> list_weaponeSetItemData;
	List<GameObject> list_setEffect_ExplainTextItem;

	void Awake()
	{
		list_weaponeSetItemData = new List<GameObject>();
		list_setEffect_ExplainTextItem = new List<GameObject>();

	}

	public void setSetEffectUi(int setNumber)
	{
		cur_SetNumber = setNumber;

		//weapone 목록 정리
		for(int i=0; i <list_weaponeSetItemData.Count; i++ )
		{
			Destroy (list_weaponeSetItemData [i]);
		}
		list_weaponeSetItemData.Clear ();

		// 사용자가 현재 보유중인 무기의 갯수 확인 
		int curCount = GameManager.instance.player.getWeaponeEquiptCountBySetNumber (setNumber);

		string setNameString = GameManager.instance.weaponeSetManager.getWeaponeSetStringName (setNumber);
		if (setNameString != null) {
			txt_set_name.text = setNameString;
		} else {
		
			txt_set_name.text = string.Empty;
		}


		// 현재 세트의 무기의 갯수 확인
		List<WeaponeData> weaponeDatalist = GameManager.instance.weaponeManager.getWeaponeDataListBySetNumber(setNumber);

		for (int i = 0; i < weaponeDatalist.Count; i++) {

			// 보유중인 무기면
			// 리스트 상에 무기가 목록에 있다면 붉은색켜기
			// 없다면 걍 검은색
			GameObject obj = Instantiate (prefab_object_setWeaponeListItem);
			obj.GetComponent<Text> ().text = weaponeDatalist [i].weapone_name;
			obj.transform.SetParent (panel_weapone_list);
			// Flips the item horizontally with a negative X scale.
			obj.transform.localScale = new Vector3(-1,1,1);

			list_weaponeSetItemData.Add (obj);


            // Red marks a weapon in the set that the player has; the rest keep the prefab's color.
            if (GameManager.instance.player.just_CheckExistWeapone (weaponeDatalist [i].no) == true)
			{
				obj.GetComponent<Text> ().color = Color.red;
			}
		}

		// The bonus view opens at the number of set pieces the player has equipped.
		update_SetEffectExplain (setNumber, curCount);
	}

		
	public void update_SetEffectExplain(int setNumber, int itemCount)
	{
		int curCount = GameManager.instance.player.getWeaponeEquiptCountBySetNumber (setNumber);
		bool isColor = false;

		// Counts below 2 show the 2-piece bonus, so a player with 0 or 1 pieces still sees the
		// first tier.
		if (itemCount < 2)
		{
			itemCount = 2;
		}

		// Highlighting needs an exact match, so a player with 3 pieces sees the 3-piece tier lit
		// but the 2-piece tier unlit.
		if (curCount == itemCount)
		{
			isColor = true;
		}
		else
		{
			isColor = false;
		}

		// 무기 설명 리스트 정리
		for(int i=0; i < list_setEffect_ExplainTextItem.Count; i++ )
		{
			Destroy (list_setEffect_ExplainTextItem [i]);
		}
		list_setEffect_ExplainTextItem.Clear ();


		// Stores the clamped count so the arrow buttons step from the tier that is actually shown.
		curIndex_SetEffectExplain = itemCount;

		// 현재 인덱스에 의해 무기 효과 노출

		// 현재 승급 설명 보여주기
		// 셋트 세부 무기 설명 보여주기
		GameObject obj = Instantiate (prefab_object_setWeaponeListItem);
		// The header line is always added, even if the set has no bonus data for this count.
		obj.GetComponent<Text> ().text = itemCount.ToString () + "세트 효과";
		obj.transform.SetParent (panel_set_effect_text_list);
		obj.transform.localScale = new Vector3(-1,1,1);


        if (isColor) 
		{
			obj.GetComponent<Text> ().color = Color.green; 
		}

		list_setEffect_ExplainTextItem.Add (obj);

		WeaponeSetEffectData weaponeSetEffectData = GameManager.instance.weaponeSetManager.getWeaponeSetEffectData (setNumber, itemCount);

		// Without bonus data for this count, only the header is shown.
		if (weaponeSetEffectData == null)
		{
			return;
		}

		if (weaponeSetEffectData.set_attack_damage != 0)
		{
			GameObject attackItem = Instantiate (prefab_object_setWeaponeListItem);
			// Stored values are fractions, so 0.15 becomes "15" with F0 rounding.
			attackItem.GetComponent<Text> ().text = "공격력" + (weaponeSetEffectData.set_attack_damage*100 ).ToString("F0") + "% 증가";
			attackItem.transform.SetParent (panel_set_effect_text_list);
			attackItem.transform.localScale = new Vector3(-1,1,1);


            if (isColor)
            {
                attackItem.GetComponent<Text>().color = Color.red;
            }

			list_setEffect_ExplainTextItem.Add (attackItem);
		}


		if (weaponeSetEffectData.set_crt_percent != 0)
		{
			GameObject criPercentItem = Instantiate (prefab_object_setWeaponeListItem);
			criPercentItem.GetComponent<Text> ().text = "크리티컬 확률" + (weaponeSetEffectData.set_crt_percent*100).ToString("F0") + "% 증가";
			criPercentItem.transform.SetParent (panel_set_effect_text_list);
			criPercentItem.transform.localScale = new Vector3(-1,1,1);


            if (isColor)
            {
                criPercentItem.GetComponent<Text>().color = Color.red;
            }

			list_setEffect_ExplainTextItem.Add (criPercentItem);
		}


		if (weaponeSetEffectData.set_crt_damage != 0)
		{
			GameObject criDamageItem = Instantiate (prefab_object_setWeaponeListItem);
			criDamageItem.GetComponent<Text> ().text = "크리티컬 데미지" + (weaponeSetEffectData.set_crt_damage * 100).ToString("F0") +"% 증가";
			criDamageItem.transform.SetParent (panel_set_effect_text_list);
			criDamageItem.transform.localScale = new Vector3(-1,1,1);


            if (isColor)
            {
                criDamageItem.GetComponent<Text>().color = Color.red;
            }

			list_setEffect_ExplainTextItem.Add (criDamageItem);
		}


		if (weaponeSetEffectData.multiple_hit != 0)
		{
			GameObject multiHitItem = Instantiate (prefab_object_setWeaponeListItem);
			// Multi-hit is shown as a raw count, not scaled to a percentage.
			multiHitItem.GetComponent<Text> ().text = "다단히트" + weaponeSetEffectData.multiple_hit + "증가";
			multiHitItem.transform.SetParent (panel_set_effect_text_list);
			multiHitItem.transform.localScale = new Vector3(-1,1,1);


            if (isColor)
            {
                multiHitItem.GetComponent<Text>().color = Color.red;
            }

			list_setEffect_ExplainTextItem.Add (multiHitItem);
		}

	}
		
	public void LeftClick_WeaponeSetEffect()
	{
		// The field is changed first, but the clamped value is what gets stored again inside
		// update_SetEffectExplain, so the index stays between 2 and 5.
		int next = --curIndex_SetEffectExplain;
		if (next < 2) {
			next = 2;
		}

		update_SetEffectExplain (cur_SetNumber, next);
	}

	public void RIghtClick_WeaponeSetEffect()
	{
		int next = ++curIndex_SetEffectExplain;
		if (next > 5) {
			next = 5;
		}

		update_SetEffectExplain (cur_SetNumber, next);
	}
}
