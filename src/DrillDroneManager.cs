/*
 * Keeps the player's drill drone level, reads per-level drone stats from the drone CSV and spawns
 * the single drone instance for the current level. Start parses the CSV before loading the JSON
 * save, because setDrillDrone leads to DrillDrone.setSpec, which looks rows up by level. Level 0
 * means no drone. Each upgrade raises the level by one, respawns the drone from the prefab at
 * index level minus one and writes the save file.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Globalization;

[System.Serializable]
public class DrillDroneSaveData
{
    public int drillDrone_Level;

    public DrillDroneSaveData()
    {
        drillDrone_Level = 0;
    }
}

[System.Serializable]
public class DrillDroneCSV
{
    public int no;
    public string name;
    public float price;
    public int price_type;
    public float attack_damage;
    public float moving_speed;
    public float attack_radious;
}

public class DrillDroneManager : MonoBehaviour {

    public DrillDroneSaveData _saveData;

    [HideInInspector]
    public GameObject _drillDrone;

    public GameObject[] _prefabDrillDrones;

    public List<DrillDroneCSV> list_dronesCSV;

    public List<Dictionary<string, object>> drone_csv_data;

    /// <summary>
    /// Returns the first row whose no equals the level, or null when none matches; drone levels and
    /// CSV no values are the same numbers.
    /// </summary>
    public DrillDroneCSV getDrillDroneCSV_Data(int droneLevel)
    {
        for(int i =0; i < list_dronesCSV.Count; i++)
        {
            if(list_dronesCSV[i].no == droneLevel)
            {
                return list_dronesCSV[i];
            }
        }

        return null;
    }

    // Use this for initialization
    void Start ()
    {
        init_CSV();
        _saveData = Load_DrillDroneSaveData();
        if (_saveData == null)
        {
            _saveData = new DrillDroneSaveData();
            Save_DrillDroneSaveData();
        }

        if(_saveData.drillDrone_Level != 0)
        {
            setDrillDrone();
        }     
	}

    public void init_CSV()
    {

        drone_csv_data = CSVReader.Read("drone");

        list_dronesCSV = new List<DrillDroneCSV>();

        for (int i = 0; i < drone_csv_data.Count; i++)
        {
            var drone = drone_csv_data[i];
            DrillDroneCSV drilldrone_csv_temp = new DrillDroneCSV();

            drilldrone_csv_temp.no                      = int.Parse(          drone["no"].ToString());
            drilldrone_csv_temp.name                    = drone["name"].ToString();
            // price is read with int.Parse, so a decimal price in the CSV throws here even though
            // the field is a float.
            drilldrone_csv_temp.price                   = int.Parse(          drone["price"].ToString());
            drilldrone_csv_temp.price_type              = int.Parse(          drone["price_type"].ToString());
            drilldrone_csv_temp.attack_damage           = float.Parse(        drone["attack_damage"].ToString(), CultureInfo.InvariantCulture);
            drilldrone_csv_temp.moving_speed            = float.Parse(        drone["moving_speed"].ToString(), CultureInfo.InvariantCulture);
            drilldrone_csv_temp.attack_radious          = float.Parse(        drone["attack_radious"].ToString(), CultureInfo.InvariantCulture);

            list_dronesCSV.Add(drilldrone_csv_temp);
        }
    }

    public void increase_drone_level()
    {
        _saveData.drillDrone_Level++;
        setDrillDrone();
        Save_DrillDroneSaveData();
    }

    /// <summary>
    /// Returns false at level 4, the cap. Going from 0 to 1 costs nothing. Higher steps charge the
    /// price of the next level's row in jewels and raise the level only when updateJewel reports
    /// true; for example, at level 2 the row with no 3 sets the price.
    /// </summary>
    public bool updateDrillDroneLevel()
    {
        if(_saveData.drillDrone_Level == 4)
        {
            return false;
        }
        else if(_saveData.drillDrone_Level == 0)
        {
            increase_drone_level();
            return true;
        }

        DrillDroneCSV _next_drillDrone_csv = getDrillDroneCSV_Data(_saveData.drillDrone_Level + 1);

        if (GameManager.instance.resourceManager.updateJewel(_next_drillDrone_csv.price, false)) // 드론 업그레이드는 무조건 보석 재화
        {
            increase_drone_level();
            return true;
        }
        else
        {
            return false;
        }
    }

    public void setDrillDrone()
    {   
        // Only one main drone is kept: the previous one is destroyed before the new prefab is
        // spawned.
        if(_drillDrone != null)
        {
            Destroy(_drillDrone);
            _drillDrone = null;
        }
        
        // Level 1 uses prefab index 0, so _prefabDrillDrones needs at least as many entries as the
        // highest level.
        _drillDrone = Instantiate(_prefabDrillDrones[_saveData.drillDrone_Level - 1]);
        _drillDrone.AddComponent<DrillDrone>();
        DrillDrone mainDrone = _drillDrone.GetComponent<DrillDrone>();
        mainDrone.setSpec(_saveData.drillDrone_Level);
        // Babies always use the level-1 prefab, whatever the main drone's level.
        mainDrone.prefab_DrillDrone = _prefabDrillDrones[0];

    }

    public void Save_DrillDroneSaveData()
    {
        // While SaveLock is set nothing is written, so changes stay in memory only.
        if (GameManager.instance.SaveLock) return;

        File.WriteAllText(Application.persistentDataPath + "/drillDroneSaveData.gd", JsonUtility.ToJson(_saveData));
    }

    public DrillDroneSaveData Load_DrillDroneSaveData()
    {
        if (File.Exists(Application.persistentDataPath + "/drillDroneSaveData.gd"))
        {
            try
            {
                return JsonUtility.FromJson<DrillDroneSaveData>(File.ReadAllText(Application.persistentDataPath + "/drillDroneSaveData.gd"));
            }
            catch (System.ArgumentException)
            {
                // A file JsonUtility cannot parse counts as missing, and Start then begins again
                // from level 0 and overwrites it.
                return null;
            }
        }
        return null;
    }
}
