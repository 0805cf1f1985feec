/*
 * One row of the gift box. setSpec stores a Gift_Data and picks an icon by its type. The claim
 * button starts Post_ClaimPresent, which posts the gift's no to the server; when the reply
 * contains "complete", it grants the reward locally with GetReward and asks the owning panel_gift
 * to remove the row. Depending on type, spec_main holds an amount or an item number, and spec_sub
 * holds a secondary count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class listitem_gift : MonoBehaviour
{
	public Image img_present_icon;
	public Text txt_title;
	public Text txt_explain;
	public Button btn_Get;
	public GameObject _panel_gift;

	private Gift_Data _data;


	public void setSpec(Gift_Data p_data)
    {
		_data = p_data;
		txt_explain.text = _data.explain;
		// An unknown type leaves the icon unchanged.
		if (_data.type == (int)gift_type.gold)
        {
			img_present_icon.sprite = SpriteManager.getEtc_ItemSprite(1);
        }
		else if (_data.type == (int)gift_type.jewel)
		{
			img_present_icon.sprite = SpriteManager.getEtc_ItemSprite(2);
		}
		else if(_data.type ==(int)gift_type.weapone)
        {
			img_present_icon.sprite = SpriteManager.getWeaponeThumbNailSprite(_data.spec_main);
        }
		else if(_data.type==(int)gift_type.gear)
        {
			img_present_icon.sprite = SpriteManager.getGearSprite(_data.spec_main);
        }
		else if(_data.type==(int)gift_type.potion)
        {
			img_present_icon.sprite = SpriteManager.getPotionSprite(_data.spec_main);
        }
		else if(_data.type==(int)gift_type.drilldrone)
        {
			img_present_icon.sprite = SpriteManager.getDrillDroneThumbnail();
        }
	}

	public void OnClick_GetReward()
    {
		// The reward is granted only after the server's reply, never directly on click.
		StartCoroutine(Post_ClaimPresent());
    }

	public void GetReward()
    {

		if(_data.type == (int)gift_type.jewel)
        {
			GameManager.instance.resourceManager.updateJewel(_data.spec_main, true);
        }
        else if (_data.type == (int)gift_type.gold)
        {

            GameManager.instance.resourceManager.updateGold(_data.spec_main, true);
        }
        else if (_data.type == (int)gift_type.weapone)
        {
            // A weapon gift shows the new-weapon popup at the origin, then adds spec_sub to that
            // weapon's saved data, updates the amount and saves.
            GameObject popup_NewWeapone = GameManager.instance.popupManager.setPopup((int)enum_popup_tags.popup_NewWeaponeGet);
            Vector3 popup_position = new Vector3(0f, 0f, 0f);
            popup_NewWeapone.transform.position = popup_position;
            Weapone_SavedGameData data = GameManager.instance.weaponeManager.getWeaponeSavedGameDataByWeaponeNumber(_data.spec_main);
            popup_NewWeapone.GetComponent<popup_NewWeaponeGet>().start_NewWeaponeGetAnimation(0, _data.spec_main);
            GameManager.instance.weaponeManager.addWeaponeSaveGameData(_data.spec_main, _data.spec_sub);
            GameManager.instance.weaponeManager.Update_WeaponeAmount(_data.spec_main);
            GameManager.instance.weaponeManager.Save_WeaponeSavedGameData();
        }
        else if(_data.type==(int)gift_type.potion)
        {
			// A potion gift calls updatePotion spec_sub times on index spec_main - 1. For example,
			// spec_main 2 and spec_sub 3 give three calls on index 1.
			for(int i=0;i<_data.spec_sub;i++)
            {
				GameManager.instance.potionManager.updatePotion(_data.spec_main - 1,true);
            }
        }
        else if(_data.type==(int)gift_type.drilldrone)
        {
			// A drill drone gift raises the drone level only while it is at 0; otherwise the gift
			// has no effect.
			if(GameManager.instance.GetComponent<DrillDroneManager>()._saveData.drillDrone_Level==0)
            {
				GameManager.instance.GetComponent<DrillDroneManager>().updateDrillDroneLevel();
            }
        }
        else if (_data.type == (int)gift_type.gear)
        {
			// A new inventory row is added only when Update_GearAmount reports the gear as new.
			// The gear info popup is shown in both cases.
			bool new_add =GameManager.instance.GetComponent<GearManager>().GetGearSave.Update_GearAmount(_data.spec_main,true);
			if(new_add)
            {
				GameManager.instance.uiManager.Ui_WeaponeSetting.GetComponent<UI_weaponeSetting>().ui_gear_setting.GetComponent<UI_Gear_Setting>().Ui_Gear_Inventory.GetComponent<Ui_Gear_Inventory>().add_ListItem(_data.spec_main);
            }
			GameManager.instance.uiManager.ShowSubPopup(GameManager.instance.uiManager.Popup_GearInfoPopup);
			GameManager.instance.uiManager.Popup_GearInfoPopup.GetComponent<ui_Gear_GetInfoPopup>().setGearSpec(_data.spec_main);
		}
    }




    #region 서버로 선물 보내는 코드.
    public IEnumerator Post_ClaimPresent()
    {
		WWWForm form = new WWWForm();
		form.AddField("no",_data.no);



		UnityWebRequest www = UnityWebRequest.Post("game-server.example/tank_clicker_get_present.php", form);


		yield return www.SendWebRequest();
		string receive_text = www.downloadHandler.text;

		// On a network or HTTP error the error is logged and the row stays, so the gift can be
		// claimed again.
		if (www.isNetworkError || www.isHttpError)
		{
			Debug.Log(www.error);
		}
		else
		{

			Debug.Log("Form upload complete!");

			string result = www.downloadHandler.text;
			// The reply is matched by substring, so any body containing "complete" counts as
			// success.
			if (receive_text.Contains("complete"))
			{
				
				GetReward();
				_panel_gift.GetComponent<panel_gift>().Delete_GiftItem(this);

			}
			else if(receive_text.Contains("nothing"))
            {
								
			}
			
		}
		// The request is disposed after every outcome.
		www.Dispose();
	}

    #endregion


}
