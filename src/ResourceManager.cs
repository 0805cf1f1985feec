/*
 * Keeps the player's gold and jewel balances and a per-product purchase count in one serializable
 * record, shows the balances in UI text fields, and stores the record in a binary file. On Awake
 * the record is loaded, or created and saved, and the displays are refreshed. The jewel shop
 * catalogue is then built from a CSV, and a coroutine saves every three seconds for the object's
 * lifetime. Spending goes through updateGold and updateJewel, which refuse any debit that would
 * leave a negative balance. Saving is skipped while the game manager's save lock is set.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class Jewel_Buy_Data
{
  public string product_id;
  public int count;
}

[System.Serializable]
public class GameResourceData
{
  public double gold;
  public double jewel;
  public bool FIRST_100000_JEWEL_BUY;
  public List<Jewel_Buy_Data> list_jewel_buy_data;
  public GameResourceData()
  {
	  gold = 0;
	  jewel = 0;
	  FIRST_100000_JEWEL_BUY = false;
	  list_jewel_buy_data = new List<Jewel_Buy_Data>();
  }

  /// <summary>
  /// Increments the count of an existing entry or appends a new entry with count 1, then writes the
  /// whole resource record to disk at once.
  /// </summary>
  public void Update_Product_Buy_Count(string product_id)
  {
	  Jewel_Buy_Data buy_data = Get_Jewel_Buy_Data(product_id);

	  if(buy_data != null)
	  {
		  buy_data.count++;
	  }
	  else
	  {
		  buy_data = new Jewel_Buy_Data();
		  buy_data.product_id = product_id;
		  buy_data.count = 1;
		  this.list_jewel_buy_data.Add(buy_data);
	  }
		
	  GameManager.instance.resourceManager.Save_ResourceSaveData();
  }

  public Jewel_Buy_Data Get_Jewel_Buy_Data(string product_id)
  {
	  // Linear search that returns the first entry with a matching id, or null when none matches;
	  // Update_Product_Buy_Count treats null as a first purchase.
	  for (int i = 0; i < list_jewel_buy_data.Count; i++)
	  {
		  Jewel_Buy_Data jewel_data = list_jewel_buy_data[i];
		  if (jewel_data.product_id.Equals(product_id))
		  {
			  return jewel_data;
		  }
	  }
	  return null;
  }
}

public class ResourceManager : MonoBehaviour
{
  public Text[] text_gold_displays;
  public Text[] text_jewel_displays;

  public GameResourceData _SaveData;

  [Header("Jewel_Shop_Data")]
  public List<JewelShopData> list_jewel_shop_data;

  [HideInInspector]
  public List<Dictionary<string, object>> shop_csv_data;

  private void Awake()
  {
	  _SaveData = Load_ResourceSaveData();
	  // A missing file, or one that fails to deserialize, yields null, so a fresh zeroed record is
	  // created and written straight away.
	  if (_SaveData == null)
	  {
		  _SaveData = new GameResourceData();
		  Save_ResourceSaveData();
	  }
	  // Adding zero as income leaves the balances unchanged but pushes the loaded values into the
	  // text displays.
	  updateGold(0, true);
	  updateJewel(0, true);
	  setJewelShopData();
	  StartCoroutine(Save());
  }

  IEnumerator Save()
  {
	  // Runs until the coroutine is stopped or the object is destroyed.
	  while (true)
	  {
		yield return new WaitForSeconds(3);
		Save_ResourceSaveData();
	  }
  }

  public double getCurGold()
  {
	  return this._SaveData.gold;
  }
  public double getCurJewel()
  {
	  return this._SaveData.jewel;
  }

  public string getPaymentRecordList()
  {
	  // Builds one segment per purchased product; for example, id "pack_a" with count 3 gives
	  // "pack_a x 3 EA</br>  ".
	  string _message = string.Empty;
	  for (int i = 0; i < this._SaveData.list_jewel_buy_data.Count; i++)
	  {
		  Jewel_Buy_Data _jewel_data = this._SaveData.list_jewel_buy_data[i];
		  _message += _jewel_data.product_id;
		  _message += " x ";
		  _message += _jewel_data.count.ToString();
		  _message += " EA</br>  ";
	  }

	  return _message;
  }
  public void updateTextDisplay(double number, Text[] text_array, bool abc_change)
  {
	  for (var i = 0; i < text_array.Length; i++)
	  {
		  Text _text = text_array[i];
		  if (abc_change)
		  {
			  _text.text = NumberChanger.Get_ABC_number(number);
		  }
		  else
		  {
			  _text.text = NumberChanger.Get_ABC_number(number);
		  }
	  }
  }

  /// <summary>
  /// Income is always added. A spend succeeds only if the balance minus the fee is at least zero;
  /// for example, 50 minus 60 returns false and leaves both the balance and the display unchanged.
  /// </summary>
  public bool updateJewel(double fee, bool income)
  {
	  if (income)
	  {
		  this._SaveData.jewel += fee;
		  updateTextDisplay(this._SaveData.jewel, text_jewel_displays, false);
	  }
	  else
	  {
		  double _remain = this._SaveData.jewel - fee;
		  if (_remain >= 0)
		  {
			  this._SaveData.jewel -= fee;
			  updateTextDisplay(this._SaveData.jewel, text_jewel_displays, false);                  
		  }
		  else
		  {
			  return false;
		  }
	  }
	  return true;
  }
  /// <summary>
  /// Same rules as updateJewel, applied to gold.
  /// </summary>
  public bool updateGold(double fee, bool income)
  {
	  if (income) {
		  this._SaveData.gold += fee;
		  updateTextDisplay(this._SaveData.gold, text_gold_displays, true);
	  }
	  else {
		  double _remain = this._SaveData.gold - fee;

		  if(_remain >= 0) {
			  this._SaveData.gold -= fee;
			  updateTextDisplay(this._SaveData.gold, text_gold_displays, true);
		  }
		  else {
			  return false;
		  }
	  }

	  return true;
  }

  public void Save_ResourceSaveData()
  {
	  // With no GameManager instance the save still runs; only a set SaveLock skips it.
	  if (GameManager.instance != null && GameManager.instance.SaveLock)
	  {
		  return;
	  }
	  BinaryFormatter _bf = new BinaryFormatter();
	  FileStream _fs = File.Create(Application.persistentDataPath + "/moneySave.gd");
	  _bf.Serialize(_fs, _SaveData);
	  _fs.Close();
  }
  public GameResourceData Load_ResourceSaveData()
  {
	  // Only SerializationException is caught. The finally block closes the stream on both the
	  // return path and the exception path.
	  if (File.Exists(Application.persistentDataPath + "/moneySave.gd"))
	  {
		  BinaryFormatter _bf = new BinaryFormatter();
		  FileStream _fs = File.Open(Application.persistentDataPath + "/moneySave.gd", FileMode.Open);
		  try
		  {
			  return _bf.Deserialize(_fs) as GameResourceData;
		  }
		  catch (System.Runtime.Serialization.SerializationException)
		  {
			  return null;
		  }
		  finally
		  {
			  _fs.Close();
		  }
	  }
	  else
		  return null;
  }

  public void setJewelShopData()
  {
	  // Each CSV row becomes one JewelShopData. The numeric columns go through int.Parse, so a
	  // missing or non-numeric value throws.
	  shop_csv_data = CSVReader.Read("shop_jewel");
	  list_jewel_shop_data = new List<JewelShopData>();
	  for (var i = 0; i < shop_csv_data.Count; i++)
	  {
		  Dictionary<string, object> _data = shop_csv_data[i];
		  JewelShopData _shopData = new JewelShopData();
		  _shopData.no = int.Parse(_data["no"].ToString());
		  _shopData.name = _data["name"].ToString();
		  _shopData.amount = int.Parse(_data["amount"].ToString());
		  _shopData.price = int.Parse(_data["price"].ToString());
		  _shopData.price_type = int.Parse(_data["price_type"].ToString());
		  _shopData.product_id = _data["product_id"].ToString();

		  list_jewel_shop_data.Add(_shopData);
	  }
  }

  public JewelShopData get_JewelShopData(string product_id)
  {
	  // Returns the first catalogue entry with a matching product_id, or null when the id is
	  // absent.
	  for (int i = 0; i < list_jewel_shop_data.Count; i++)
	  {
		  if (list_jewel_shop_data[i].product_id == product_id)
		  {
			  return list_jewel_shop_data[i];
		  }
	  }
	  return null;
  }
}
