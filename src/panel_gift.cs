/*
 * Gift_Data holds one gift row, and panel_gift loads the player's gifts from the server and lists
 * them. init clears earlier rows and, if the network save data has a non-empty id, starts
 * Get_MyPresentlist. That coroutine posts the id, parses the reply into Gift_Data and calls
 * setList, which creates a listitem_gift per gift and links it back to this panel. Rows call
 * Delete_GiftItem after a successful claim.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.Networking;

[System.Serializable]
public class Gift_Data
{
	public Gift_Data()
    {
    }
	public int no;
	public string id;
	public string explain;
	public int type;
	public int spec_main;
	public int spec_sub;
}



public class panel_gift : MonoBehaviour
{
	private List<Gift_Data> list_gift_data;
	private List<GameObject> list_giftitem_object;

	public GameObject _prefab_Gift_ListItem;
	public Transform _parent;
	/// <summary>
	/// The lists are created in Awake, so init and DeleteItems can run before any gift is loaded.
	/// </summary>
	private void Awake()
	{
		list_gift_data = new List<Gift_Data>();
		list_giftitem_object = new List<GameObject>();
	}

	public void init()
    {
		// Clearing first means reopening the panel does not duplicate rows.
		DeleteItems();
		if(GameManager.instance.networkManager._saveData._id!=string.Empty)
        {
			StartCoroutine(Get_MyPresentlist());
		}

	}

	public void setList()
    {
        for (int i = 0; i < list_gift_data.Count; i++)
        {
			GameObject newObject = Instantiate(_prefab_Gift_ListItem, _parent);
			newObject.GetComponent<listitem_gift>().setSpec(list_gift_data[i]);
			// Each row keeps this panel so it can call Delete_GiftItem after claiming.
			newObject.GetComponent<listitem_gift>()._panel_gift = this.gameObject;
			list_giftitem_object.Add(newObject);
        }
    }
	public void DeleteItems()
	{
		list_gift_data.Clear();
		for (int i = 0; i < list_giftitem_object.Count; i++)
		{
			Destroy(list_giftitem_object[i]);
		}
		list_giftitem_object.Clear();
	}
	public void Delete_GiftItem(listitem_gift _gift_item)
    {
		// Only the row object is removed; its Gift_Data entry stays in list_gift_data until the
		// next DeleteItems.
		list_giftitem_object.Remove(_gift_item.gameObject);
		Destroy(_gift_item.gameObject);
    }


	#region 서버이용 선물함 테스트
	public IEnumerator Get_MyPresentlist()
	{
		WWWForm form = new WWWForm();
		form.AddField("id", GameManager.instance.networkManager._saveData._id);


		
		UnityWebRequest www = UnityWebRequest.Post("game-server.example/tank_clicker_get_present_list.php", form);


		yield return www.SendWebRequest();
		string receive_text = www.downloadHandler.text;

		if (www.isNetworkError || www.isHttpError)
		{
			Debug.Log(www.error);
		}
		else
		{
			
			Debug.Log("Form upload complete!");

			string result = www.downloadHandler.text;
			
			string gift_text = string.Empty;
			// The first two characters of the reply are skipped. Rows are then split by '$' and
			// fields by '@'. The segment after the last '$' is ignored, so a body of
			// "5@u1@text@2@100@0$" yields one gift with no 5, type 2, spec_main 100 and spec_sub
			// 0.
			for (int i = 2; i < result.Length; i++)
			{
				gift_text += result[i];
			}
			string[] gift_rows = gift_text.Split('$');
			for (int i = 0; i < gift_rows.Length - 1; i++)
			{
				
				string[] fields = gift_rows[i].Split('@');
				Gift_Data gift = new Gift_Data();
				// A non-numeric or missing field throws here, which ends the coroutine before
				// setList runs.
				gift.no = int.Parse(fields[0]);
				gift.id = fields[1];
				gift.explain = fields[2];
				gift.type = int.Parse(fields[3]);
				gift.spec_main = int.Parse(fields[4]);
				gift.spec_sub = int.Parse(fields[5]);
				

				list_gift_data.Add(gift);
			}

			setList();
			
		}
		www.Dispose();
	}
	#endregion
}
