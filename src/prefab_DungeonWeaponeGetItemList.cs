/*
 * A row in a dungeon's drop list that shows a weapon's icon, name, drop chance and the level from
 * which it drops. setSpec must run first, because Update_By_Dungeon_Level reads the stored drop
 * entry. A click opens the normal weapon info popup for the stored weapon with its action button
 * hidden.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class prefab_DungeonWeaponeGetItemList : MonoBehaviour {
  //인스펙터
  public Image img_Icon; //아이콘
  
  public Text txt_weaponeName;
  public Text txt_get_Percent; //획득확률
  public Text txt_level_limit; //획득가능 레벨

  private WeaponeData _weaponeData;
  private DungeonDropItem _data;
  /// <summary>
  /// The builder is reused on every setSpec call, so it is cleared before the level text is built.
  /// </summary>
  private StringBuilder _stringBuilder = new StringBuilder();

  public void setSpec(DungeonDropItem _dungeonDropItem) {
    _data = _dungeonDropItem;
    _weaponeData = GameManager.instance.weaponeManager.GetWeaponeData(_dungeonDropItem.weaponeNumber);

    txt_get_Percent.text = NumberChanger.Get_Percentage_number(_dungeonDropItem.percent);
    img_Icon.sprite = SpriteManager.getWeaponeThumbNailSprite(_dungeonDropItem.weaponeNumber);
    txt_weaponeName.text = _weaponeData.weapone_name;

    //문자열 수정
    _stringBuilder.Remove(0, _stringBuilder.Length);
    _stringBuilder.Append("난이도");
    _stringBuilder.Append(_dungeonDropItem.level_limit);
    _stringBuilder.Append("부터\n획득가능");
    txt_level_limit.text = _stringBuilder.ToString();
  }

  public void Update_By_Dungeon_Level(int level) {
    // At or above the drop's level_limit, the icon shows full colour and the limit text hides;
    // with limit 3 at level 2, the icon stays dimmed and the text shows.
    if (_data.level_limit <= level) {
      img_Icon.color = Color.white;
      txt_level_limit.gameObject.SetActive(false);
    } else {
      img_Icon.color = new Color(0.3f, 0.3f, 0.3f);
      txt_level_limit.gameObject.SetActive(true);
    }
  }

  public void onClick_ListItemButton() {
    GameManager.instance.uiManager.ShowSubPopup(GameManager.instance.uiManager.Popup_WeaponeInfoNormal);

    GameManager.instance.uiManager.Popup_WeaponeInfoNormal.GetComponent<popup_weapone_info>().SetWeaponeDataToUi(_weaponeData.no);
    GameManager.instance.uiManager.Popup_WeaponeInfoNormal.GetComponent<popup_weapone_info>().ShowButton(false);
  }
}
