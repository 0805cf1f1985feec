/*
 * Main menu button handlers, each opening one panel by passing a tag string kept on uiManager to
 * ShowUi, so those tag fields decide which panel opens; the info button opens the panel tagged as
 * option.
 */
using UnityEngine;

public class btn_main_ui : MonoBehaviour
{
    #region Function && Method

    public void onClick_INVENTORY_BUTTON()
    {
        GameManager.instance.uiManager.ShowUi(GameManager.instance.uiManager.tag_str_inventory);
    }
    public void onClick_PLAYER_ENHANCE_BUTTON()
    {
        GameManager.instance.uiManager.ShowUi(GameManager.instance.uiManager.tag_str_player_enhance);
    }
    public void onClick_DUNGEON_SELECT_BUTTON()
    {
        GameManager.instance.uiManager.ShowUi(GameManager.instance.uiManager.tag_str_dungeon_select);
    }
    public void onClick_QUEST_SELECT()
    {
        GameManager.instance.uiManager.ShowUi(GameManager.instance.uiManager.tag_str_quest);
    }
    public void onClick_JEWEL_SHOP_SELECT()
    {
        GameManager.instance.uiManager.ShowUi(GameManager.instance.uiManager.tag_str_jewel_shop);
    }
    public void onClick_RANK_PANEL()
    {
        GameManager.instance.uiManager.ShowUi(GameManager.instance.uiManager.tag_str_rank);
    }
    public void onClick_INFO_BUTTON()
    {
        GameManager.instance.uiManager.ShowUi(GameManager.instance.uiManager.tag_str_option);
    }
    #endregion
}
