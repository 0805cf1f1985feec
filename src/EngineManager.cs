/*
 * Keeps the player's engine level in engineSaveData.gd and the engine table read from the engine
 * CSV. Awake loads the saved level, or creates level 0 and writes it when no readable file exists,
 * then parses the table into list_engineData. Levels are 1-based positions in that list, with 0
 * meaning none. buyEngine always targets the row after the current level, charges its price
 * through the resource manager and saves the new level.
 */
using 
    System.Collections.Generic;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Globalization;

[System.Serializable]
public class EngineSaveData
{
    /// <summary>
    /// 0 means no engine; a value of n selects the nth CSV row.
    /// </summary>
    public int engineNumber;
}
public class EngineCSV_Data
{
    public int no;
    public string name;
    public float attack_percent;
    public float cri_damage_percent;
    public float price;
}

public class EngineManager : MonoBehaviour
{

    [HideInInspector]
    public List<Dictionary<string, object>> engine_csv_data;
    public List<EngineCSV_Data> list_engineData;
    #region variable
    private EngineSaveData _saveData;
    public EngineSaveData SaveData
    {
        get
        {
            return _saveData;
        }
    }
    #endregion

    #region method
    void Awake()
    {
        _saveData = LoadEngineSaveData();

        if (_saveData == null)
        {
            _saveData = new EngineSaveData();
            _saveData.engineNumber = 0;
            SaveEngineSaveData();
        }

        setting_EngineData();
    }

    /// <summary>
    /// Returns null while engineNumber is 0.
    /// </summary>
    public EngineCSV_Data getCurEngineData()
    {
        return getEngineData(SaveData.engineNumber);
    }
    /// <summary>
    /// Indexes by list position, not by the row's no column; engine 3 is list_engineData[2].
    /// </summary>
    public EngineCSV_Data getEngineData(int engineNumber)
    {
        if (engineNumber < 1 || engineNumber > list_engineData.Count)
        { 
            return null;
        }
        else
        {
           return list_engineData[engineNumber-1];
        }
    }
    /// <summary>
    /// Example: at level 2 this prices row 3. If updateGold(price, false) reports success, the
    /// level becomes 3 and is saved; otherwise nothing changes. Past the last row there is no next
    /// engine, so the method returns false.
    /// </summary>
    public bool buyEngine()
    {
        EngineCSV_Data _buy_engine = getEngineData(SaveData.engineNumber + 1);
        if (_buy_engine != null)
        {
            if (GameManager.instance.resourceManager.updateGold(_buy_engine.price,false))
            {
                SaveData.engineNumber++;
                SaveEngineSaveData();
                return true;
            }
            
        }
        return false;

    }
    public void setting_EngineData()
    {
        engine_csv_data = CSVReader.Read("engine");

        list_engineData = new List<EngineCSV_Data>();

        for (int _engineIndex = 0; _engineIndex < engine_csv_data.Count; _engineIndex++)
        {
            Dictionary<string, object> _engine_data_key_value = engine_csv_data[_engineIndex];

            EngineCSV_Data _engine_data = new EngineCSV_Data();
            _engine_data.no = int.Parse(_engine_data_key_value["no"].ToString());
            _engine_data.name = _engine_data_key_value["name"].ToString();
            // Decimal fields are parsed with the invariant culture, so a value like 1.5 reads the
            // same on devices whose locale uses a comma.
            _engine_data.attack_percent = float.Parse(_engine_data_key_value["attack_percent"].ToString(), CultureInfo.InvariantCulture);
            _engine_data.cri_damage_percent = float.Parse(_engine_data_key_value["cri_damage_percent"].ToString(), CultureInfo.InvariantCulture);
            _engine_data.price = float.Parse(_engine_data_key_value["price"].ToString(), CultureInfo.InvariantCulture);
            list_engineData.Add(_engine_data);
        }
    }

    #region savemanager


    /// <summary>
    /// Writes nothing while GameManager's SaveLock is set; otherwise File.Create replaces the whole
    /// file with the current save data.
    /// </summary>
    public void SaveEngineSaveData()
    {
        if (GameManager.instance != null && GameManager.instance.SaveLock)
            return;

        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + "/engineSaveData.gd");
        bf.Serialize(file, this.SaveData);
        file.Close();
    }
    /// <summary>
    /// Returns null when the file is absent, when its content cannot be deserialized, or when it
    /// holds another type, since the as cast then gives null. The finally block closes the stream
    /// on every path through the try.
    /// </summary>
    public EngineSaveData LoadEngineSaveData()
    {
        if (File.Exists(Application.persistentDataPath + "/engineSaveData.gd"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Open(Application.persistentDataPath + "/engineSaveData.gd", FileMode.Open);
            try
            {
                return bf.Deserialize(file) as EngineSaveData;
            }
            catch (System.Runtime.Serialization.SerializationException)
            {
                return null;
            }
            finally
            {
                file.Close();
            }
        }
        return null;
    }
    #endregion
    #endregion
}
