/*
 * A row for one weapon grade showing its sprite, name, attack bonus and fusion chance.
 */
using UnityEngine;
using UnityEngine.UI;

public class ui_listitem_grade : MonoBehaviour {
  public Image img_grade;
  public Text txt_name;
  public Text txt_percent; //획득 및 합성 확률
  public Text txt_attack_percent; //추가 공격력

  private WeaponeGradeData _data;

  public void SetSpec(WeaponeGradeData p_data) {
    _data = p_data;
    img_grade.sprite = SpriteManager.getWeaponeGradeSprite(_data.no);
    txt_name.text = _data.grade_name;
    txt_attack_percent.text = NumberChanger.Get_Percentage_number(_data.attack_damage);
    txt_percent.text = NumberChanger.Get_Percentage_number(_data.fusion_percent);
  }

  public void update_FusionPercent(int dungeonLevel) {
    // The chance grows linearly with dungeon level: fusion_percent × (1 + (level − 1) × step).
    // Base 0.1 with step 0.5 at level 3 gives 0.1 × 2 = 0.2, while level 1 keeps the base.
    float result = _data.fusion_percent * (1 + (dungeonLevel - 1) * GameManager.instance.GetComponent<DungeonManager>().dungeon_level_Grade_up_percent);
    txt_percent.text = NumberChanger.Get_Percentage_number(result);
  }
}
