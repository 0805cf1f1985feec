/*
 * Loads weapon stat rows from the "weapone" CSV into a list that GetWeaponeData indexes by weapon
 * number minus one. Awake also loads the owned-weapon list and the slot layout from binary files
 * under persistentDataPath. When no owned list could be loaded, Start grants weapon 1 at grade 5
 * and puts it in slot 1. Return_WeaponeSpecData builds a weapon's effective stats by layering
 * ammo, grade, set-effect and gear bonuses in that order, and records each layer's share of
 * damage. Adding or destroying a weapon rewrites the save files unless GameManager.SaveLock is
 * set. SaveDataBinder limits which types the two loaders will deserialize.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public class WeaponeManager : MonoBehaviour
{
    public static int MAX_WEAPONE_GET_AMOUNT = 100;

    /// <summary>
    /// Owned weapons as written to disk; addWeaponeSaveGameData reuses an existing entry for the
    /// same weapon number instead of appending a second one.
    /// </summary>
    public List<Weapone_SavedGameData> list_weapone_GameData;

    //무기 스펙 데이터리스트 
    public List<WeaponeData> list_weapone_spec_data;

    //스텟 csv 데이터
    public List<Dictionary<string, object>> weapone_data;

    //새로생성한 유저여부 판단.
    bool first;

    //저장된 슬롯데이터
    public WeaponeSlotParentData _slotParentData;

    /// <summary>
    /// WeaponeSetManager walks slots 1 through this value when it collects the equipped weapons.
    /// </summary>
    public int MAX_SLOT_COUNT = 5;

    
 
  
    /// <summary>
    /// Loading happens in Awake so that other components' Start methods, such as WeaponeSetManager
    /// calling CheckSetOptionCount, find both the spec table and the owned list already filled.
    /// </summary>
    private void Awake()
    {
        //무기 스테이터스 csv데이터 가져오기.
        weapone_data = CSVReader.Read("weapone");
        // Must exist before SetWeaponeSpecDataList, which only appends to it.
        list_weapone_spec_data = new List<WeaponeData>(); 

        //무기 디펜스 스텟 적재
        SetWeaponeSpecDataList();

        //무기 게임 데이터 
        List<Weapone_SavedGameData> saveData = this.Load_WeaponeSavedGameData();

        //저장된 데이터가 없을시 기본무기로 최초 추가.
        if (saveData != null)
        {
            // A missing file, a wrong type or a rejected type all arrive as null and take the else
            // branch, which treats the player as new.
            list_weapone_GameData = saveData;
        }
        else
        {
            first = true;
            list_weapone_GameData = new List<Weapone_SavedGameData>();
        }

        // A null slot layout is replaced by an empty one, so later code can call _slotParentData
        // without a null check.
        _slotParentData = LoadWeaponeSlot();

        if (_slotParentData == null)
        {
            _slotParentData = new WeaponeSlotParentData();
        }
    }

    private void Start()
    {
        // addWeaponeSaveGameData saves the new list, so a later launch loads it and skips this
        // branch.
        if (first)
        {
            //1번무기는 기본무기
            int weapone_number = 1;
            // Creates the entry with amount 0 and grade 5, saves it and recounts sets; the next
            // call then updates the amount of that same entry.
            addWeaponeSaveGameData(weapone_number, 5);
            Update_WeaponeAmount(weapone_number);

            //슬롯에 추가
            GameManager.instance.player.setWeaponeToSlot(1, weapone_number);
            // Refreshes the weapon settings panel after the slot change.
            GameManager.instance.uiManager.Ui_WeaponeSetting.GetComponent<UI_weaponeSetting>().SetWeaponeSpecToPanel();
        }

    } 

    /// <summary>
    /// Effective attack per touch. Example: damage 10, multiple_hit 2, cri_damage 1.5, cri_percent
    /// 0.2, attack_type 1, touch_count 2 gives (10*2 + 10*1.5*0.2) * 1 / 2 = (20 + 3) / 2 = 11.5.
    /// </summary>
    public float get_Calculated_attack(Weapone _weapone)
    {
        float wepone_attack_method = 1;//무기 타입별 계산 방식에 따른 계산.


        // Multiplier by attack type: type 1 uses 1, type 2 uses the CSV attack_type_ability, and
        // every other type uses 1.5.
        if (_weapone.weapone_data.attack_type == 1)
        {
            wepone_attack_method = 1f;
        }
        else if (_weapone.weapone_data.attack_type == 2)
        {
            wepone_attack_method = _weapone.weapone_data.attack_type_ability;
        }
        else
        {
            wepone_attack_method = 1.5f;
        }

        // Normal hits and the expected critical bonus are added, then scaled by the type
        // multiplier and split over the touches needed to fire.
        float return_attack = ((_weapone.weapone_data.damage * _weapone.weapone_data.multiple_hit)
                                    + (_weapone.weapone_data.damage * _weapone.weapone_data.cri_damage * _weapone.weapone_data.cri_percent)) 
                                    * wepone_attack_method / (float)(_weapone.weapone_data.touch_count)
                                    ; 

        return return_attack;
    }

    /// <summary>
    /// Replaces damage rather than adding to it: orign_damage 100 with a grade attack_damage of 1.2
    /// gives 120. When no grade row exists, damage stays as it was.
    /// </summary>
    public void update_weapone_spec_ByGradeScore(int weaponeNumber, WeaponeData weapone_data, float orign_damage, int grade_number)
    {
        WeaponeGradeData grade_data = GameManager.instance.weaponeGradeManager.getWeaponeGradeData(grade_number);

        if (grade_data != null)
        {
            weapone_data.damage = orign_damage * grade_data.attack_damage;
        }

    }

    /// <summary>
    /// Set number 0 means the weapon belongs to no set. Otherwise the bonus row must match the
    /// equipped count exactly; a count with no row leaves the stats unchanged.
    /// </summary>
    public void update_weapone_spec_BySetEffect(int weaponeNumber, WeaponeData weapone_data, float orign_damage)
    {
        int set_number = 0;
        set_number = weapone_data.weapone_set_number;

        if (set_number != 0)
        {
            int set_get_count = GameManager.instance.player.getWeaponeEquiptCountBySetNumber(set_number);
            WeaponeSetEffectData set_effect_data = GameManager.instance.weaponeSetManager.getWeaponeSetEffectData(set_number, set_get_count);
            if (set_effect_data != null)
            {
                // The damage bonus scales from orign_damage: 120 with set_attack_damage 0.1 adds
                // 12. Critical and multi-hit bonuses are flat additions.
                weapone_data.damage += orign_damage * set_effect_data.set_attack_damage;
                weapone_data.cri_percent += set_effect_data.set_crt_percent;
                weapone_data.cri_damage += set_effect_data.set_crt_damage;
                weapone_data.multiple_hit += set_effect_data.multiple_hit;

                // Recorded only when a bonus row matched.
                weapone_data.Set_Weapone_Equipt_Count = set_get_count;
            }
        }

    }

    /// <summary>
    /// Returns a new list of owned entries whose spec type equals typeNumber; it is empty when none
    /// match.
    /// </summary>
    public List<Weapone_SavedGameData> getWeaponeListsByType(int typeNumber)
    {
        List<Weapone_SavedGameData> return_weapone_lists_by_type = new List<Weapone_SavedGameData>();

        for (int i = 0; i < list_weapone_GameData.Count; i++)
        {
            Weapone_SavedGameData _data = list_weapone_GameData[i];
            WeaponeData weapone_spec = GetWeaponeData(_data.weapone_number);

            if (weapone_spec.type == typeNumber)
            {
                return_weapone_lists_by_type.Add(_data);
            }
        }


        return return_weapone_lists_by_type;
    }

    /// <summary>
    /// Ranks the player's instantiated weapons by raw damage, not by get_Calculated_attack. Ties
    /// keep the earlier weapon. Returns null when the list is empty or no damage is above 0.
    /// </summary>
    public Weapone get_Best_WeaponeFromList()
    {
        int return_weapone_id = 1;
        float return_best_atk = 0f;

        Weapone return_weapone = null;

        for (int i = 0; i < GameManager.instance.player.list_weapone.Count; i++)
        {
            Weapone _weapone = GameManager.instance.player.list_weapone[i].GetComponent<Weapone>();

            float get_calc_atk = _weapone.weapone_data.damage;

            if (return_best_atk < get_calc_atk)
            {
                return_weapone_id = _weapone.weapone_data.no;
                return_best_atk = get_calc_atk;
                return_weapone = _weapone;
            }
        }

        return return_weapone;
    }

    /// <summary>
    /// Gears are looked up by weapone_data.type, which serves as the weapon slot number here. Each
    /// gear's bonuses are added on top of the values already on weapone_data.
    /// </summary>
    public void update_weapone_spec_ByGearItems(int weaponeNumber, WeaponeData weapone_data, float orign_damage)
    {
         
         
        //해당 무기에 연결된 기어 가져오기.
        List<GearSlotData> _gears_array = GameManager.instance.GetComponent<GearManager>().GetGearSave.GetGearSlotDatasByWeaponeSlotNumber(weapone_data.type);

  
        for (int i = 0; i < _gears_array.Count; i++)
        {
            GearCsvData _Gear = GameManager.instance.GetComponent<GearManager>().GetGearCsvData(_gears_array[i].GearNumber);

            if (_Gear != null)
            {
     

                // "0" lets the gear apply to any weapon. Otherwise the field lists weapon numbers
                // split by '@': "3@7" applies only to weapons 3 and 7. An entry that is not a
                // number makes int.Parse throw.
                if (_Gear.weapone_number != "0")
                {
     
                    string[] _toArray = _Gear.weapone_number.Split('@');

                    bool same_check = false;

                    for (int j = 0; j < _toArray.Length; j++)
                    {
                        if (weapone_data.no == int.Parse(_toArray[j]))
                        {
                            same_check = true;
                        }
                    }

                    if (!same_check)
                    {
                        continue;
                    }
                }
                 
                // Every gear scales from the same orign_damage, so damage gains add up instead of
                // compounding. bullet_speed is multiplied, so it compounds: two gears of 0.1 give
                // a factor of 1.21.
                weapone_data.damage += orign_damage * _Gear.attack_increase;
                weapone_data.cri_percent += _Gear.critical_percent_increase;
                weapone_data.cri_damage += _Gear.critical_damage_increase;
                weapone_data.multiple_hit += _Gear.multi_hit_increase;

                // touch_count is the divisor in get_Calculated_attack, so lowering it raises the
                // computed attack.
                weapone_data.touch_count -= _Gear.touch_count_decrease;
                weapone_data.bullet_speed *= 1f + _Gear.bullet_speed_increase;


                //기어 옵션부여

                if (_Gear.special_type == (int)Gear_Special_Type.lucky) //곱셈비례형
                {
                    if (weapone_data._LuckyGearSpec != null)
                    {
                        weapone_data._LuckyGearSpec._activePercent += 0.01f;
                        weapone_data._LuckyGearSpec._max_damagePercent += _Gear.special_ability;
                    }
                    else
                    {
                        LuckyGearSpec _spec = new LuckyGearSpec();

                        _spec._activePercent += 0.01f; //기어는 발동확률 // 1%
                        _spec._max_damagePercent = _Gear.special_ability;
                        weapone_data._LuckyGearSpec = _spec;
                    }

       

                }
                else if (_Gear.special_type == (int)Gear_Special_Type.elec) //일괄형
                {

                    if (weapone_data._ElecGearSpec != null)
                    {
                        weapone_data._ElecGearSpec._activePercent += 0.01f;
                        weapone_data._ElecGearSpec._elec_Pumping_Dmg_Percent += _Gear.special_ability;
                    }
                    else
                    { 
                        ElecGearSpec _spec = new ElecGearSpec();

                        _spec._activePercent += 0.01f; //기어는 발동확률 // 1%
                        _spec._elec_Pumping_Dmg_Percent = _Gear.special_ability;
                        weapone_data._ElecGearSpec =_spec;
                    }

                }



                // 0 means the gear adds no attack type.
                if (_Gear.attack_type_plus != 0)
                {
                    // For types 2 and 5, a type already on the weapon keeps the larger of its
                    // current value and this gear's value.
                    if( _Gear.attack_type_plus == 5 || _Gear.attack_type_plus == 2)
                    {
                        //해킹 , 호밍형은 하나만 우선적용되며 호밍푸셔의 데미지 계수를 따른다.  
                        int check_auto_haking_type = _Gear.attack_type_plus;
                        if (check_auto_haking_type == 5)//타입 교체.
                        {
                            check_auto_haking_type = 3;
                        }


                        WeaponeAttackTypeData _data = weapone_data.isHaveThisAttackType(_Gear.attack_type_plus);


                        if (_data != null && _Gear.attack_type_plus_ability > _data.typeValue)
                        {
                            _data.typeValue = _Gear.attack_type_plus_ability;//기어데이터의 해킹데이터값으로만 적용가능하도록. 
                        }

                      

                    }


                    // A type number the weapon lacks is appended once. For types other than 2 and
                    // 5, an existing entry keeps the value it was given first.
                    if (weapone_data.isHaveThisAttackType(_Gear.attack_type_plus) == null)
                    {
                        WeaponeAttackTypeData _data = new WeaponeAttackTypeData();
                        _data.typeNumber = _Gear.attack_type_plus;
                        _data.typeValue = _Gear.attack_type_plus_ability;
                        weapone_data.list_attack_types.Add(_data);


                        // A newly added type 3 takes its value from an existing type 5 entry, if
                        // there is one.
                        if (_Gear.attack_type_plus == 3)
                        {
                            //호밍과 해킹이 있을 시 중복 추가되지 않도록.
                            WeaponeAttackTypeData _haking_data = weapone_data.isHaveThisAttackType(5);

                            if (_haking_data != null)
                            {
                                _data.typeValue = _haking_data.typeValue;
                            }
                        }

                  }

                }

            }
   

        }
  
    }

   

    /// <summary>
    /// Loads the prefab "Prefab/Weapone/&lt;number&gt;" from Resources, instantiates it and
    /// refreshes its spec. The caller owns the new GameObject.
    /// </summary>
    public GameObject GetWeaponeByNumber(int weaponeNumber)
    {   
        GameObject weaponeInstance = Resources.Load<GameObject>("Prefab/Weapone/" + weaponeNumber + "");
        GameObject copy = Instantiate(weaponeInstance);
        copy.GetComponent<Weapone>().UpdateSpec();

        return copy;
    }

    /// <summary>
    /// Returns the CSV spec objects themselves, not copies, so changing them changes the shared
    /// table.
    /// </summary>
    public List<WeaponeData> getWeaponeDataListBySetNumber(int setNumber)
    {
        List<WeaponeData> _returnList = new List<WeaponeData>();

        for (int i = 0; i < list_weapone_spec_data.Count; i++)
        {
            if (list_weapone_spec_data[i].weapone_set_number == setNumber)
            {
                _returnList.Add(list_weapone_spec_data[i]);
            }
        }

        return _returnList;
    }

    /// <summary>
    /// Returns the first owned entry with this number, or null when the weapon is not owned.
    /// </summary>
    public Weapone_SavedGameData getWeaponeSavedGameDataByWeaponeNumber(int weapone_number)
    {

        for (int i = 0; i < list_weapone_GameData.Count; i++)
        {

            if (list_weapone_GameData[i].weapone_number == weapone_number)
            {
                return list_weapone_GameData[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Grade of an owned weapon; 0 for a weapon that is not owned.
    /// </summary>
    public int getWeaponeGradeInSavedGameData(int weapone_number)
    {
        for (int i = 0; i < list_weapone_GameData.Count; i++)
        {

            if (list_weapone_GameData[i].weapone_number == weapone_number)
            {
                return list_weapone_GameData[i].weapone_grade_number;
            }
        }
        return 0;//0은 미보유
    }

    /// <summary>
    /// Does nothing for a weapon that is not owned.
    /// </summary>
    public void Update_WeaponeAmount(int weapone_number)
    {
        Weapone_SavedGameData data = getWeaponeSavedGameDataByWeaponeNumber(weapone_number);
        if (data != null)
        {
            data.Update_WeaponeAmount(true);
        }
    }

    /// <summary>
    /// An owned weapon is only re-graded when the new grade is at least the current one, so grade 2
    /// offered to a grade 3 weapon changes nothing but still saves. Only a new weapon triggers the
    /// set recount.
    /// </summary>
    public void addWeaponeSaveGameData(int weapone_number, int weapone_grade)
    {
        for (int i = 0; i < list_weapone_GameData.Count; i++)
        {

            if (list_weapone_GameData[i].weapone_number == weapone_number)
            {
                //존재하는 무기면 그레이드만 상향.
                if (list_weapone_GameData[i].weapone_grade_number <= weapone_grade)
                {
                    list_weapone_GameData[i].Update_WeaponeGradeData(weapone_grade);
                    GameManager.instance.questManager.UpdateQuestCondition((int)quest_condition_type.WeaponeGradeGet, weapone_grade, true);
                }


                Save_WeaponeSavedGameData();
                return;
            }
        }


        Weapone_SavedGameData _data = new Weapone_SavedGameData();
        _data.weapone_number = weapone_number;
        _data.Update_WeaponeGradeData(weapone_grade);
        GameManager.instance.questManager.UpdateQuestCondition((int)quest_condition_type.WeaponeGradeGet, weapone_grade, true);
        _data.amount = 0;
        _data.isGet = true;
        list_weapone_GameData.Add(_data);

        Save_WeaponeSavedGameData();
        GameManager.instance.weaponeSetManager.CheckSetOptionCount();
    }

    /// <summary>
    /// Overwrites the whole file with the full list; nothing is written while SaveLock is set.
    /// </summary>
    public void Save_WeaponeSavedGameData()
    {
        if (GameManager.instance.SaveLock)
        {
            return;
        }

        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + "/weaponeSaveGameData.gd");
        bf.Serialize(file, list_weapone_GameData);
        file.Close();
         
    }

    /// <summary>
    /// If the file holds some other type or is cut off, it loads as null and Awake treats the
    /// player as new.
    /// </summary>
    public List<Weapone_SavedGameData> Load_WeaponeSavedGameData()
    {

        if (File.Exists(Application.persistentDataPath + "/weaponeSaveGameData.gd"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            // Every type named in the stream passes through SaveDataBinder before it is created.
            bf.Binder = new SaveDataBinder();
            FileStream file = File.Open(Application.persistentDataPath + "/weaponeSaveGameData.gd", FileMode.Open);
            try
            {
                return bf.Deserialize(file) as List<Weapone_SavedGameData>;
            }
            catch (SerializationException)
            {
                // Rejections from SaveDataBinder land here as well, because it throws
                // SerializationException. Other exception types are not caught.
                return null;
            }
            finally
            {
                file.Close();
            }
        }
        else
        {
            return null;
        }
    }

    //슬롯관련
    public void SaveWeaponeSlot()
    {
        // Same SaveLock rule as Save_WeaponeSavedGameData; the whole slot layout is rewritten each
        // time.
        if (GameManager.instance.SaveLock)
        {
            return;
        }

        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + "/weaponeSlotData.gd");
        bf.Serialize(file, _slotParentData);
        file.Close();
 
    }

    /// <summary>
    /// Returns null when the file is missing, holds another type or is rejected by the binder;
    /// Awake then creates an empty layout.
    /// </summary>
    public WeaponeSlotParentData LoadWeaponeSlot()
    {

        if (File.Exists(Application.persistentDataPath + "/weaponeSlotData.gd"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new SaveDataBinder();
            FileStream file = File.Open(Application.persistentDataPath + "/weaponeSlotData.gd", FileMode.Open);
            try
            {
                return bf.Deserialize(file) as WeaponeSlotParentData;
            }
            catch (SerializationException)
            {
                return null;
            }
            finally
            {
                file.Close();
            }
        }
        else
        {
            return null;
        }
    }

 

    

    /// <summary>
    /// Same result as Return_WeaponeSpecData, with the grade given by the caller instead of read
    /// from the save.
    /// </summary>
    public WeaponeData GetWeaponeSpecDataGivenGradenumber(int weaponeNumber, int gradeNumber)
    {
        return Return_WeaponeSpecData(weaponeNumber, gradeNumber);
    }
 
    /// <summary>
    /// Works on the object returned by Copy(), so the bonuses below go onto that object and not
    /// straight into the CSV table. Example: damage 100, ammo 0.2 gives 120; grade attack_damage
    /// 1.5 gives 180; set 0.1 adds 18 for 198; gear 0.05 adds 9 for 207.
    /// </summary>
    public WeaponeData Return_WeaponeSpecData(int weaponeNumber, int gradeNumber)
    {
        //쓸 오브젝트 생성. csv수치 초기화.
        WeaponeData ret_weapone_data = GetWeaponeData(weaponeNumber).Copy();

        //기본 공격 패턴으로 setting
        WeaponeAttackTypeData _atk_type = new WeaponeAttackTypeData();
        // The weapon's own attack type goes in first, so gears of type 2 or 5 can raise its value
        // later.
        _atk_type.typeNumber = ret_weapone_data.attack_type;
        _atk_type.typeValue = ret_weapone_data.attack_type_ability;

        ret_weapone_data.list_attack_types.Add(_atk_type);



        // Weapons of type 5 keep their CSV stats and skip ammo, grade, set and gear bonuses.
        if (ret_weapone_data.type != 5)
        {
            //AmmoDamage 추가
            // 앰_데미지는 * 마지막에 해준다.
            float ammo_calc = GameManager.instance.player.getAmmoAttackDamage();

            // The ammo bonus is a fraction: 0.2 multiplies damage by 1.2.
            if (ammo_calc != 0)
            {
                ret_weapone_data.damage *= 1f + ammo_calc;
            }

            //그레이드 강화 점수 수치 반영
            update_weapone_spec_ByGradeScore(weaponeNumber, ret_weapone_data, ret_weapone_data.damage, gradeNumber);

            //그레이드 강화 점수로 인한 데미지 증가량
            ret_weapone_data.cal_grade_plus_percent = ret_weapone_data.damage;


            // Captured before the set bonus, so gear damage scales from the graded value and not
            // from the value after the set bonus.
            float last_setcal_damage = ret_weapone_data.damage;

            //세트효과 수치 반영
            update_weapone_spec_BySetEffect(weaponeNumber, ret_weapone_data, last_setcal_damage);
            //세트 효과로 인한 데미지 증가량
            ret_weapone_data.cal_set_plus_percent = ret_weapone_data.damage - ret_weapone_data.cal_grade_plus_percent;


           
            //기어아이템 옵션 
            update_weapone_spec_ByGearItems(weaponeNumber, ret_weapone_data, last_setcal_damage);
            //기어 효과로 인한 데미지 증가량
            ret_weapone_data.cal_gear_plus_percent = ret_weapone_data.damage - ret_weapone_data.cal_grade_plus_percent - ret_weapone_data.cal_set_plus_percent;
        }



        return ret_weapone_data;
    }

    /// <summary>
    /// A weapon that is not owned is built with grade 0.
    /// </summary>
    public WeaponeData GetWeaponeSpecData(int weaponeNumber)
    {
        //현재 무기스펙 강화점수 가져오기
        int gradeNumber = GameManager.instance.weaponeManager.getWeaponeGradeInSavedGameData(weaponeNumber);


        return Return_WeaponeSpecData(weaponeNumber, gradeNumber);
    }

    /// <summary>
    /// With an amount above 1, one is taken off and the grade drops back to 1. With 1 or less,
    /// weapon 1 only has its grade reset. Any other weapon is removed from the saved list and from
    /// every slot, and the player then checks its weapon type.
    /// </summary>
    public void DestroyWeapone(int weaponeNumber)
    {
        Weapone_SavedGameData _data = getWeaponeSavedGameDataByWeaponeNumber(weaponeNumber);
        int base_weapone_number = 1;
        //횟수있으면 차감만 해주고 끝, 횟수가 없으면 무기 삭제.
        if (_data.amount > 1)
        {
            _data.Update_WeaponeAmount(false);//횟수 차감
            _data.weapone_grade_number = 1;
            Save_WeaponeSavedGameData();
        }
        else
        {
            //기초무기일 경우(슬롯영역 해제만)-1번무기
            if (weaponeNumber == base_weapone_number)
            {
                _data.weapone_grade_number = 1;
                Save_WeaponeSavedGameData();
            }
            else//삭제할필요가 있는경우
            {
                //무기데이터삭제.
                Destroy_WeaponeFromSaveData(weaponeNumber);
                Save_WeaponeSavedGameData();

                //슬롯 영역에서 해제 . 
                _slotParentData.DestroyWeaponeInAllSlot(weaponeNumber);

                SaveWeaponeSlot();

                //무기 타입 정보 확인
                WeaponeData _weapone_data = GetWeaponeData(weaponeNumber);
                 
                // The spec table is separate from the saved list, so the removed weapon's data can
                // still be read.
                GameManager.instance.player.checkExistWeapone(_weapone_data.type);
            }
        }

    }

    //해당 무기 삭제하기.
    public void Destroy_WeaponeFromSaveData(int weaponeNumber)
    {
        // If the number appears more than once, only the last match is removed.
        Weapone_SavedGameData _delete_weapone = null; 

        for (int i = 0; i < list_weapone_GameData.Count; i++)
        {
            Weapone_SavedGameData _data = list_weapone_GameData[i];
            if (_data.weapone_number == weaponeNumber)
            {
                _delete_weapone = _data;
            }
        }

        if (_delete_weapone != null)
        {
            list_weapone_GameData.Remove(_delete_weapone);
        }
          
    }

    
    //csv에서 해당 csv무기 넘버별 데이터 가져오기.
    public WeaponeData GetWeaponeData(int weaponeNumber)
    {
        // Relies on the CSV rows being ordered by weapon number starting at 1: weapon 3 reads
        // index 2. A number outside that range throws ArgumentOutOfRangeException.
        return list_weapone_spec_data[weaponeNumber - 1]; 
    }


    //csv 데이터 받아와서 리스트로 적재.
    public void SetWeaponeSpecDataList()
    {

        // Float columns parse with the invariant culture, so "1.5" reads the same under any device
        // locale. A missing column throws KeyNotFoundException.
        for (int i = 0; i < weapone_data.Count; i++)
        {
            Dictionary<string, object> _data = weapone_data[i]; 
            WeaponeData _weapone_data = new WeaponeData();

            _weapone_data.no = int.Parse(_data["no"].ToString());
            _weapone_data.type = int.Parse(_data["type"].ToString());
            _weapone_data.weapone_name = _data["name"].ToString();
            _weapone_data.damage = float.Parse(_data["damage"].ToString(), CultureInfo.InvariantCulture);
            _weapone_data.touch_count = int.Parse(_data["touch_count"].ToString());
            _weapone_data.cri_percent = float.Parse(_data["cri_percent"].ToString(), CultureInfo.InvariantCulture);
            _weapone_data.cri_damage = float.Parse(_data["cri_damage"].ToString(), CultureInfo.InvariantCulture);
            _weapone_data.all_attack_incresement = float.Parse(_data["all_attack_incresement"].ToString(), CultureInfo.InvariantCulture);
            _weapone_data.multiple_hit = int.Parse(_data["multiple_hit"].ToString());
            _weapone_data.weapone_set_number = int.Parse(_data["weapone_set_number"].ToString());

            _weapone_data.attack_type = int.Parse(_data["attack_type"].ToString());

            _weapone_data.bullet_no = int.Parse(_data["bullet_no"].ToString());
            _weapone_data.bullet_scale = float.Parse(_data["bullet_scale"].ToString(), CultureInfo.InvariantCulture);
            _weapone_data.bullet_speed = float.Parse(_data["bullet_speed"].ToString(), CultureInfo.InvariantCulture);
            _weapone_data.fire_effect_type = int.Parse(_data["fire_effect_type"].ToString());
            _weapone_data.hit_effect_type = int.Parse(_data["hit_effect_type"].ToString());
            _weapone_data.attack_type_ability = float.Parse(_data["attack_type_ability"].ToString(), CultureInfo.InvariantCulture);
            _weapone_data.attack_sound_number = int.Parse(_data["attack_sound_number"].ToString());
            _weapone_data.hit_sound_number = int.Parse(_data["hit_sound_number"].ToString());
            _weapone_data.ui_order_number = int.Parse(_data["ui_order_number"].ToString());
            _weapone_data.grade_up_gold = float.Parse(_data["grade_up_gold"].ToString(), CultureInfo.InvariantCulture);
            _weapone_data.grade_up_jewel = float.Parse(_data["grade_up_jewel"].ToString(), CultureInfo.InvariantCulture);
            _weapone_data.grade_up_buff = float.Parse(_data["grade_up_buff"].ToString(), CultureInfo.InvariantCulture);
            
        

            // The order of the rows decides the index that GetWeaponeData uses.
            list_weapone_spec_data.Add(_weapone_data);

        }

    }
}

//저장 데이터 역직렬화 시 허용된 타입만 불러오기.
sealed class SaveDataBinder : SerializationBinder
{
    /// <summary>
    /// Only this game's assembly, the core library, System and System.Core are accepted. Any delegate type
    /// or DelegateSerializationHolder throws even from those assemblies. A name that does not
    /// resolve returns null.
    /// </summary>
    public override Type BindToType(string assemblyName, string typeName)
    {
        // Resolving the type first means the check below uses the assembly the type actually
        // loaded from, not only the name written in the stream.
        Type type = Type.GetType(typeName + ", " + assemblyName);
        if (type == null)
        {
            return null;
        }

        string asm = type.Assembly.GetName().Name;
        bool allowedAssembly = asm == typeof(WeaponeManager).Assembly.GetName().Name
                               || type.Assembly == typeof(object).Assembly || asm == "System" || asm == "System.Core";

        if (!allowedAssembly
            || typeof(Delegate).IsAssignableFrom(type)
            || type.FullName == "System.DelegateSerializationHolder")
        {
            throw new SerializationException("Type not allowed in save data: " + type.FullName);
        }

        return type;
    }
}
