/*
 * Creates one grade row per entry in the weapon grade manager's list at Start and keeps them.
 * Update_All_ListItem then recomputes the fusion chance of every row for a dungeon level.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ui_grade_up_percent_list : MonoBehaviour {
  public GameObject _prefab_ListItem;
  public Transform _listItem_Parent;

  private List<GameObject> list_Grade_Percent_Item = new List<GameObject>();

  private void Start() {
    setGradeList();
  }

  public void Update_All_ListItem(int level) {
    for (int i=0; i<list_Grade_Percent_Item.Count; i++) {
      list_Grade_Percent_Item[i].GetComponent<ui_listitem_grade>().update_FusionPercent(level);
    }
  }

  public void setGradeList() {
    for (int i = 0; i < GameManager.instance.weaponeGradeManager.GetComponent<WeaponeGradeManager>().list_grade_data.Count; i++) {
      WeaponeGradeData gradeData = GameManager.instance.weaponeGradeManager.GetComponent<WeaponeGradeManager>().list_grade_data[i];
      GameObject obj = Instantiate(_prefab_ListItem, _listItem_Parent);
      // Rows are kept so Update_All_ListItem can reach them; before Start builds the list, that
      // update does nothing.
      list_Grade_Percent_Item.Add(obj);
      obj.GetComponent<ui_listitem_grade>().SetSpec(gradeData);
    }
  }
}
