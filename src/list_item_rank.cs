/*
 * Fills one row of the ranking list from a rank_data record that the ranking screen parses from
 * the server reply. The row shows the record's weapon thumbnail, grade badge, name, rank number,
 * attack percentage, honor score and stage. Its gear string is decoded into up to three gear
 * icons.
 */
using System.Collections.Generic;
using UnityEngine;

public class list_item_rank : MonoBehaviour
{
   	rank_data data;

    public UnityEngine.UI.Image img_weapone_icon;
    public UnityEngine.UI.Image img_grade;

    public UnityEngine.UI.Text txt_user_name;
    public UnityEngine.UI.Text txt_user_rank;
    public UnityEngine.UI.Text txt_spec;
    public UnityEngine.UI.Text txt_honor_score;

    public UnityEngine.UI.Image[] img_gear;
    public UnityEngine.UI.Text txt_user_stage;

    public void setSpec(rank_data p_data)
    {
        data = p_data;


        img_weapone_icon.sprite = SpriteManager.getWeaponeThumbNailSprite(data.weapone_no);
        img_grade.sprite = SpriteManager.getWeaponeGradeSprite(data.grade);
        txt_user_name.text = data.id;
        txt_user_rank.text = data.no.ToString();
        txt_spec.text = NumberChanger.Get_Percentage_number(data.attack_percent);
        txt_honor_score.text = NumberChanger.Get_ABC_number(data.honor_score);
        txt_user_stage.text = data.stage.ToString();

        List<int> _list = new List<int>();
        if (data.gear_numbers != string.Empty)
        {
            string[] value = data.gear_numbers.Split('a');
            // The last split piece is never parsed, which matches a string ending in 'a'. For
            // example, "3a0a5a" splits into 3, 0, 5 and an empty piece; the zero is dropped,
            // leaving gears 3 and 5.
            for (int i = 0; i < value.Length - 1; i++)
            {
            	int _num = int.Parse(value[i]);
        		if (_num != 0)
        			_list.Add(_num);
            }

            for (int i = 0; i < _list.Count; i++)
            {
            	// Only the first three non-zero gears get a sprite. Any gear image slot beyond the
            	// decoded count keeps its previous sprite.
            	if (i > 2)
            		break;

            	img_gear[i].sprite = SpriteManager.getGearSprite(_list[i]);
            }
		}
    }
}
