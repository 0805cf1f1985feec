using System.Collections.Generic;
using UnityEngine;

public class popup_gold_carriage : MonoBehaviour
{
	public Transform parent_ui_reward_weapone_list;
    public GameObject prefab_weapone_reward_item;
	List<GameObject> list_weapone_reward_item = new List<GameObject>();

	List<DungeonDropItem> list_reward_weapones = new List<DungeonDropItem>();

    public void Clear_Exist_Datas()
    {
        for (int i = 0; i < list_weapone_reward_item.Count; i++)
        {
            Destroy(list_weapone_reward_item[i]);
        }
        list_weapone_reward_item.Clear();

        list_reward_weapones.Clear();
    }

    public void OnClick_Exit()
    {
        GameManager.instance.popupManager.closePopup(2);
    }

	public void set_Weapone_Rewards()
	{
    	Clear_Exist_Datas();

    	List<DungeonDropItem> _list = GameManager.instance.GetComponent<DungeonManager>().getDungeonDropItems(GameManager.instance.GetComponent<DungeonManager>().dungeon_number);

    	List<DungeonDropItem> temp_list = new List<DungeonDropItem>();
    	for (int i = 0; i < _list.Count; i++)
        {
            DungeonDropItem _csv = _list[i];
            if (_csv.level_limit <= GameManager.instance.GetComponent<DungeonManager>().dungeon_level)
                temp_list.Add(_csv);
        }
        if (temp_list.Count > 3)
        {
            SpriteManager.ShuffleList(temp_list);
        }

        int row_count = 0;
    	for (int i = 0; i < temp_list.Count; i++)
    	{
            if (row_count == 3)
                break;

            for (int j = 0; j < 2; j++)
            {
                GameObject _obj = Instantiate(prefab_weapone_reward_item, parent_ui_reward_weapone_list);
                bool _grade = true;
                if (j == 0)
                    _grade = false;
                _obj.GetComponent<list_item_gold_carriage_reward>().setSpec(temp_list[i], _grade);
                list_weapone_reward_item.Add(_obj);
            }
            row_count++;
    	}
    }
}
