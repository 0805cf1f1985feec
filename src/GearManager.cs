/*
 * Turns the "gear" CSV into definitions and keeps the player's GearSave, loaded from a binary file
 * at startup or created fresh with starter gear. A purchase rolls a grade by fixed chances, then a
 * gear by its weight within that grade; mixing rolls within a given grade. Equipping checks
 * ownership in the active set and a one-per-group rule for special gear. Every change reaches disk
 * through InvokeStart_SaveGearData, which delays and merges writes; the class also computes
 * displayed draw and mix chances and fills description placeholders with stat values.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Globalization;
using System.Security.Cryptography;

public class GearManager : MonoBehaviour
{
    [HideInInspector]
    public List<GearCsvData> list_GearData;
    public List<Dictionary<string, object>> gear_csv_data;
    private GearSave _gearSaveData;
    /// <summary>
    /// Set when no readable save was found; Start then grants the starter gear.
    /// </summary>
    private bool first = false;

    public float GearFee = 200;

    public GearSave GetGearSave
    {
        get
        {
            return _gearSaveData;
        }
    }

    /// <summary>
    /// The CSV must load before the save, because granting and amount checks look up gear grades. A
    /// missing or unreadable save file becomes an empty GearSave.
    /// </summary>
    private void Awake()
    {
        setGearData();
        _gearSaveData = LoadGearSaveData();
        if ( _gearSaveData == null)
        {
            _gearSaveData = new GearSave();
            first = true;
        }
        
    }

    /// <summary>
    /// Starter grants run in Start rather than Awake because Update_GearAmount reaches this
    /// component through GameManager.instance, which is set in GameManager's Awake; by Start every
    /// Awake has run. The result is two of gear 1 and two of gear 2, written in one delayed save.
    /// </summary>
    private void Start()
    {
        if (first)
        {
            _gearSaveData.Update_GearAmount(1, true);
            _gearSaveData.Update_GearAmount(1, true);
            _gearSaveData.Update_GearAmount(2, true);
            _gearSaveData.Update_GearAmount(2, true);
            InvokeStart_SaveGearData();
        }
    }

    /// <summary>
    /// Every row must have all listed columns; a missing key or an unparsable cell throws and stops
    /// loading. Floats parse with the invariant culture, ints with the current one.
    /// </summary>
    public void setGearData()
    {
        gear_csv_data = CSVReader.Read("gear");
        list_GearData = new List<GearCsvData>();

        for (int i = 0; i < gear_csv_data.Count; i++)
        {

            Dictionary<string, object> now_gear_csv_data = gear_csv_data[i];

            GearCsvData now_gear_data = new GearCsvData();

            now_gear_data.no = int.Parse(now_gear_csv_data["no"].ToString());
            now_gear_data.name = now_gear_csv_data["name"].ToString();
            now_gear_data.grade = int.Parse(now_gear_csv_data["grade"].ToString());
            now_gear_data.value = float.Parse(now_gear_csv_data["value"].ToString(), CultureInfo.InvariantCulture);
            now_gear_data.content = now_gear_csv_data["content"].ToString();
            now_gear_data.weapone_number = now_gear_csv_data["weapone_number"].ToString();
            now_gear_data.attack_increase = float.Parse(now_gear_csv_data["attack_increase"].ToString(), CultureInfo.InvariantCulture);
            now_gear_data.critical_percent_increase = float.Parse(now_gear_csv_data["critical_percent_increase"].ToString(), CultureInfo.InvariantCulture);
            now_gear_data.critical_damage_increase = float.Parse(now_gear_csv_data["critical_damage_increase"].ToString(), CultureInfo.InvariantCulture);
            now_gear_data.multi_hit_increase = int.Parse(now_gear_csv_data["multi_hit_increase"].ToString());
            now_gear_data.touch_count_decrease = int.Parse(now_gear_csv_data["touch_count_decrease"].ToString());
            now_gear_data.bullet_speed_increase = float.Parse(now_gear_csv_data["bullet_speed_increase"].ToString(), CultureInfo.InvariantCulture);
            now_gear_data.attack_type_plus = int.Parse(now_gear_csv_data["attack_type_plus"].ToString());
            now_gear_data.attack_type_plus_ability = float.Parse(now_gear_csv_data["attack_type_plus_ability"].ToString(), CultureInfo.InvariantCulture);
            now_gear_data.special_type = int.Parse(now_gear_csv_data["special_type"].ToString());
            now_gear_data.special_ability = int.Parse(now_gear_csv_data["special_ability"].ToString());
            
        
            list_GearData.Add(now_gear_data);

        }
    }    

    public GearCsvData GetGearCsvData(int gearNumber)
    {
        for (int i = 0; i < list_GearData.Count; i++)
        {
            GearCsvData _gearCsvData = list_GearData[i];
            if (_gearCsvData.no == gearNumber)
            {
                return _gearCsvData;
            }
        }
        return null;
    }

    //일반 티어 등급별 확률
    public float get_BuyGearPercentByGrade(int Grade)
    {
        float[] grade_Percent = new[] { 0.001f, 0.005f, 0.03f, 0.11f, 0.85f , 0.004f };


        return grade_Percent[Grade - 1];
    }

    //일반 유물 구매로 나올 유물 등급 뽑기
    public int getBuyGradeNumber()
    {
        int buyGradeNumber = 5;
        float basePoint = UnityEngine.Random.Range(0f, 1f);
        float pickPoint = 0f;

        for (int i = 0; i < 6; i++)
        {
            pickPoint += get_BuyGearPercentByGrade(i + 1);
            if (basePoint < pickPoint)
            {
                buyGradeNumber = i + 1;
                break;
            }
        }

        return buyGradeNumber;
    }

    // 유물 구매시 확률 공식 따름
    public GearCsvData pickGearByGradeNumber(int gradeNumber)
    {
        List<GearCsvData> list_ByGrade = new List<GearCsvData>();
        int totalIndex = 0;
        for (int i = 0; i < list_GearData.Count; i++)
        {
            GearCsvData _gearData = list_GearData[i];
            if (_gearData.grade == gradeNumber)
            {
                totalIndex += (int)_gearData.value;
                list_ByGrade.Add(_gearData);
            }
        }

        float basePoint = UnityEngine.Random.Range(0f, 1f);
        float pickPoint = 0f;

        for (int i = 0; i < list_ByGrade.Count; i++)
        {
            GearCsvData _gearData = list_ByGrade[i];
            pickPoint += (_gearData.value / totalIndex);
            if (basePoint < pickPoint)
            {
                return _gearData;
            }
        }

        return null;

    }

    //유물 구매
    public int buyNewGear()
    {
        if (GameManager.instance.resourceManager.updateJewel(GearFee, false))
        {
            int gradeNumber = getBuyGradeNumber();
            GearCsvData gearData = pickGearByGradeNumber(gradeNumber);

            if (gearData != null)
            {
                if (!_gearSaveData.Update_GearAmount(gearData.no, true))
                {
                    _gearSaveData.Update_GearAmount(1, true);
                    InvokeStart_SaveGearData();
                    return 1;
                }
                else
                {
                    InvokeStart_SaveGearData();
                    return gearData.no;
                }
 
            }
            GameManager.instance.resourceManager.updateJewel(GearFee, true);
        }
        return 0;
    }

    //유물 합성
    public int Mixed_NewGearByGradeNumber(int gradeNumber)
    {
        GearCsvData gearData = pickGearByGradeNumber(gradeNumber);

        if (gearData != null)
        {
            _gearSaveData.Update_GearAmount(gearData.no, true);
            InvokeStart_SaveGearData();
            return gearData.no;
        }

        _gearSaveData.Update_GearAmount(1, true);
        InvokeStart_SaveGearData();
        return 1;
    }

    // 합성시에 사용될 확률
    public float get_MixPercentByGrade(int grade)
    {
        float[] grade_Percent = new[] { 0f, 1f, 0.15f, 0.25f, 0.5f , 0.8f , 0f };

        return grade_Percent[grade];
    }

    /// <summary>
    /// Maps gear slots in groups of three to a weapon slot number, with 0 outside 1–12. It differs
    /// from GearSlotToWeaponeSlot only for slots 1–3 (5 here, 4 there).
    /// GetGearSlotDatasByWeaponeSlotNumber treats 5 like any unlisted number and starts at gear
    /// slot 1, so both reach slots 1–3.
    /// </summary>
    public int GetWeaponeSlotNumber(int GearSlotNumber)
    {
        if (GearSlotNumber >= 1 && GearSlotNumber <= 3)
        {
            return 5;
        }
        else if (GearSlotNumber >= 4 && GearSlotNumber <= 6)
        {
            return 2;
        }
        else if (GearSlotNumber >= 7 && GearSlotNumber <= 9)
        {
            return 1;
        }
        else if (GearSlotNumber >= 10 && GearSlotNumber <= 12)
        {
            return 3;
        }


        return 0;
    }


    /// <summary>
    /// A weapone_number of "0" is never limited. Otherwise it reports whether the same gear already
    /// sits in any of the three gear slots of that group in the active set, the target slot
    /// included.
    /// </summary>
    public bool Check_Is_Overlap_SpecialGear(int slotNumber, int gearNumber)
    {
        GearCsvData gearData = GetGearCsvData(gearNumber);

        if (gearData.weapone_number == "0")
        {
            return false;
        }
        // 해당 슬롯의 레어유물을 찾는다
        List<GearSlotData> gearSlotDatas_ByWeaponeSlotNumber;
        gearSlotDatas_ByWeaponeSlotNumber = _gearSaveData.GetGearSlotDatasByWeaponeSlotNumber(GetWeaponeSlotNumber(slotNumber));

        for (int i = 0; i < gearSlotDatas_ByWeaponeSlotNumber.Count; i++)
        {
            GearSlotData _gearSlotData = gearSlotDatas_ByWeaponeSlotNumber[i];

            if (_gearSlotData.GearNumber == gearNumber)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Order matters: ownership in the active set is checked first (false with no alert), then the
    /// overlap rule (alert and false), and only then is the slot written. AddGearToSlot already
    /// schedules a save, so the second call only restarts the same one-second timer.
    /// </summary>
    public bool EquiptGear(int slotNumber, int gearNumber)
    {
        if (GetGearSave.Check_CanEquiptThisGear(gearNumber))
        {
            if (Check_Is_Overlap_SpecialGear (slotNumber, gearNumber))
            {
                GameManager.instance.uiManager.Ui_WeaponeSetting.GetComponent<UI_weaponeSetting>().ui_gear_setting.GetComponent<UI_Gear_Setting>().Show_Alert_No_Overlap_Special_Gear();
                return false;
            }

            GearSlotData _data = GetGearSave.GetGearSlotData(slotNumber);
            GetGearSave.AddGearToSlot(slotNumber, gearNumber);

            InvokeStart_SaveGearData();

            return true;

        }
        return false;
    }

    /// <summary>
    /// Each call cancels the pending Save_GearData and restarts a one-second timer, so a burst of
    /// changes writes once, a second after the last. Invoke finds the method by its name string, so
    /// renaming Save_GearData stops saving without a compile error.
    /// </summary>
    public void InvokeStart_SaveGearData()
    {
        CancelInvoke("Save_GearData");
        Invoke("Save_GearData", 1f);
    }

    /// <summary>
    /// While SaveLock is on, the write is skipped and not retried; the next scheduled save writes
    /// the current state. File.Create replaces the whole file with the serialized GearSave graph,
    /// so GearSave and every class it holds must stay serializable.
    /// </summary>
    public void Save_GearData()
    {
        if (GameManager.instance.SaveLock)
        {
            return;
        }
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath
                            + "/gearSaveData.gd");

        bf.Serialize(file, _gearSaveData);
        file.Close();
    }


    //저장 된 유물 데이터
    public GearSave LoadGearSaveData()
    {
        if (File.Exists(Application.persistentDataPath
           + "/gearSaveData.gd"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Open(Application.persistentDataPath
                           + "/gearSaveData.gd", FileMode.Open);
            try
            {
                return bf.Deserialize(file) as GearSave;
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


    //유물 슬롯넘버로 무기설정 슬롯넘버 반환
    public int GearSlotToWeaponeSlot(int slotNumber)
    {
        if (slotNumber >= 1 && slotNumber <= 3)
        {
            return 4;
        }
        else if (slotNumber >= 4 && slotNumber <= 6)
        {
            return 2;
        }
        else if (slotNumber >= 7 && slotNumber <= 9)
        {
            return 1;
        }
        else if (slotNumber >= 10 && slotNumber <= 12)
        {
            return 3;
        }
        else
        {
            return 0;
        }
    }

    //해당 유물의 스펙 수치들 반환
    public List<GearSpecParam> GetSpecParams (GearCsvData _GearData)
    {
        List<GearSpecParam> list_GearSpecParam = new List<GearSpecParam>();

        if (_GearData.attack_increase != 0f)
        {
            GearSpecParam temp;
            temp = new GearSpecParam();
            temp.SpecValueType = (int)GearSpecType.attack_increase;
            temp.value = _GearData.attack_increase;
            temp.type = "float";
            list_GearSpecParam.Add(temp);
        }

        if (_GearData.critical_percent_increase != 0f)
        {
            GearSpecParam temp;
            temp = new GearSpecParam();
            temp.SpecValueType = (int)GearSpecType.critical_percent_increase;
            temp.value = _GearData.critical_percent_increase;
            temp.type = "float";
            list_GearSpecParam.Add(temp);
        }

        if (_GearData.critical_damage_increase != 0f)
        {
            GearSpecParam temp;
            temp = new GearSpecParam();
            temp.SpecValueType = (int)GearSpecType.critical_damage_increase;
            temp.value = _GearData.critical_damage_increase;
            temp.type = "float";
            list_GearSpecParam.Add(temp);
        }

        if(_GearData.multi_hit_increase != 0)
        {
            GearSpecParam temp;
            temp = new GearSpecParam();
            temp.SpecValueType = (int)GearSpecType.multi_hit_increase;
            temp.value = _GearData.multi_hit_increase;
            temp.type = "int";
            list_GearSpecParam.Add(temp);
        }

        if (_GearData.touch_count_decrease != 0)
        {
            GearSpecParam temp;
            temp = new GearSpecParam();
            temp.SpecValueType = (int)GearSpecType.touch_count_decrease;
            temp.value = _GearData.touch_count_decrease;
            temp.type = "int";
            list_GearSpecParam.Add(temp);
        }

        if (_GearData.bullet_speed_increase != 0f)
        {
            GearSpecParam temp;
            temp = new GearSpecParam();
            temp.SpecValueType = (int)GearSpecType.bullet_speed_increase;
            temp.value = _GearData.bullet_speed_increase;
            temp.type = "float";
            list_GearSpecParam.Add(temp);
        }

        return list_GearSpecParam;
    }

    /// <summary>
    /// Gives the overall purchase chance of one gear: its grade chance times its share of the
    /// grade's weight. For example, grade 5 (0.85) with weight 2 out of a total of 10 gives 0.17.
    /// </summary>
    public float get_DrawingPercent(int GearNumber)
    {
        float drawing_percent = 0f;

        GearCsvData neededData;
        neededData = GetGearCsvData(GearNumber);

        float basePercent = get_BuyGearPercentByGrade(neededData.grade);

        List<GearCsvData> list_ByGrade = new List<GearCsvData>();
        int totalIndex = 0;
        for (int i = 0; i < list_GearData.Count; i++)
        {
            GearCsvData _gearData = list_GearData[i];
            if (_gearData.grade == neededData.grade)
            {
                totalIndex += (int)_gearData.value;
                list_ByGrade.Add(_gearData);
            }
        }


        // Float divided by int yields infinity or NaN rather than throwing when the total is 0;
        // the check below replaces that result with 0.
        float percent = (neededData.value / totalIndex);

        if (totalIndex == 0 || neededData.value == 0)
        {
            drawing_percent = 0;
        }
        else
        {
            drawing_percent = basePercent * percent;

        }



        return drawing_percent;
    }
    /// <summary>
    /// Uses the same share computation with the mix chance; for example, grade 3 (0.15) with weight
    /// 1 out of 5 gives 0.03.
    /// </summary>
    public float get_MixingPercent(int GearNumber)
    {
        float mixing_percent = 0f;

        GearCsvData neededData;
        neededData = GetGearCsvData(GearNumber);

        float basePercent = get_MixPercentByGrade(neededData.grade);

        List<GearCsvData> list_ByGrade = new List<GearCsvData>();
        int totalIndex = 0;
        for (int i = 0; i < list_GearData.Count; i++)
        {
            GearCsvData _gearData = list_GearData[i];
            if (_gearData.grade == neededData.grade)
            {
                totalIndex += (int)_gearData.value;
                list_ByGrade.Add(_gearData);
            }
        }


        float percent = (neededData.value / totalIndex);

        if (totalIndex == 0 || neededData.value == 0)
        {
            mixing_percent = 0;
        }
        else
        {
            mixing_percent = basePercent * percent;

        }



        return mixing_percent;
    }

    public string getGearContentString (GearCsvData _data)
    {
        return getModifiedExplain(_data.content, GetSpecParams(_data));
    }

    /// <summary>
    /// Replaces each '@' with the next parameter: ints as whole numbers plus a counter suffix for
    /// touch count or multi hit, floats times 100 with "%". For "ATK +@" with attack_increase 0.25
    /// the result is "ATK +25%". The index stops at the last parameter, so extra '@' marks repeat
    /// it, and an '@' with an empty list throws.
    /// </summary>
    public string getModifiedExplain (string content, List<GearSpecParam> list_gearSpecParam)
    {
        string returnString = string.Empty;

        int indexNum = 0;
        for (int i = 0; i < content.Length; i++)
        {
            char letter = content[i];

            if( letter == '@')
            {
                GearSpecParam _gearSpecParam = list_gearSpecParam[indexNum];

                if (_gearSpecParam.type == "int")
                {
                    returnString += (int)_gearSpecParam.value;
                    if(_gearSpecParam.SpecValueType == (int)GearSpecType.touch_count_decrease)
                    {
                        returnString += "번";
                    }
                    else if (_gearSpecParam.SpecValueType == (int)GearSpecType.multi_hit_increase)
                    {
                        returnString += "회";
                    }
                }
                else if (_gearSpecParam.type == "float")
                {
                    returnString += (_gearSpecParam.value*100) +"%";
                }

                if (indexNum < list_gearSpecParam.Count - 1)
                {
                    indexNum++;
                }

            }
            else
            {
                returnString += letter;
            }

        }


        return returnString;
    }



}
