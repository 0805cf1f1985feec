// The shop's part of the main scene: the jewel shop rows, the player enhance rows, the movie reward
// button, a close button on each of the shop's screens, the option buttons' images and the exit popup.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneBuilder
{
    static partial void FinishShop()
    {
        GameManager gm = named["GameManager"].GetComponent<GameManager>();
        UIManager ui = gm.uiManager;

        // Jewel shop: one row a table entry, made from the row prefab when the shop first opens.
        UI_Shop shop = ui.UI_Jewel_Shop.GetComponent<UI_Shop>();
        shop._prefab_jewel_shopItems = Prefab("Item_List_Jewl_shop", typeof(Item_List_Jewl_shop));
        shop.list_ui_JewelShopItems = new List<GameObject>();   // a serialized list is never null

        // Player enhance: one row an upgrade tag; each row adds itself to the panel's list in its Start.
        UI_PlayerEnhance enhance = ui.UI_PlayerEnhance.GetComponent<UI_PlayerEnhance>();
        enhance.list_upgrade_panel = new List<GameObject>();
        for (int i = 0; i < 10; i++)
            Make("EnhanceItemPanel_" + (UpgradeTag)i, enhance.transform, typeof(EnhanceItemPanel)).GetComponent<EnhanceItemPanel>().enhanceItemNumber = i;

        // The main screen's movie reward button; a close button on each of the shop's screens.
        Make("btn_movie_reward", ui.Ui_MainScreen, typeof(btn_movie_reward));
        foreach (Transform screen in new[] { ui.UI_Jewel_Shop, ui.UI_PlayerEnhance, ui.UI_Option })
            Make("btn_exit", screen, typeof(btn_exit));

        // Options: the sound buttons are tinted through their images.
        UI_Option option = ui.UI_Option.GetComponent<UI_Option>();
        foreach (Button b in new[] { option.btn_bg_off, option.btn_bg_on, option.btn_effect_off, option.btn_effect_on })
            Carry(b.gameObject, typeof(Image));

        // The exit popup's buttons.
        Carry(gm.popupManager.popup_Exit, typeof(btn_popup_exit));
        Fill();
    }
}
