/*
 * Fills the gold-carriage reward list for the current dungeon. It takes the dungeon's drops whose
 * level limit the current dungeon level meets, shuffles them when there are more than three, and
 * shows at most three. Each shown drop gets two list items, normal then premium. Existing items
 * are destroyed first, so repeated calls don't pile up rows.
 */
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

    	List<DungeonDropItem> unlocked_drops = new List<DungeonDropItem>();
    	for (int i = 0; i < _list.Count; i++)
        {
            DungeonDropItem _drop = _list[i];
            if (_drop.level_limit <= GameManager.instance.GetComponent<DungeonManager>().dungeon_level)
                unlocked_drops.Add(_drop);
        }
        // With three or fewer unlocked drops all of them are shown, so they stay in list order.
        // For example, 5 unlocked drops are shuffled and the first 3 give 6 items; 2 unlocked
        // drops give 4 items in order.
        if (unlocked_drops.Count > 3)
        {
            SpriteManager.ShuffleList(unlocked_drops);
        }

        int row_count = 0;
    	for (int i = 0; i < unlocked_drops.Count; i++)
    	{
            if (row_count == 3)
                break;

            for (int j = 0; j < 2; j++)
            {
                GameObject _obj = Instantiate(prefab_weapone_reward_item, parent_ui_reward_weapone_list);
                bool _premium = true;
                if (j == 0)
                    _premium = false;
                _obj.GetComponent<list_item_gold_carriage_reward>().setSpec(unlocked_drops[i], _premium);
                list_weapone_reward_item.Add(_obj);
            }
            row_count++;
    	}
    }
}
