/*
 * Reads set-effect rows from the "weapone_set_data" CSV in Awake. In Start it derives each set's
 * highest condition and counts owned weapons per set. list_cur_setWeaponeCount counts equipped
 * weapons and list_whole_setWeaponeCount counts every owned weapon; each is cleared and rebuilt on
 * every refresh. The query methods read those counts to answer set-completion questions.
 * getWeaponeSetMaxCondition indexes by set number minus one, so set rows must appear grouped and
 * numbered 1, 2, 3 and so on.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.Globalization;


//무기 세트효과관리 클래스
public class WeaponeSetManager : MonoBehaviour
{
    public List<WeaponeSetEffectData> list_weaponeSetEffectData;  //무기 세트효과 데이터리스트 
    public List<Dictionary<string, object>> weapone_set_data; //무기 세트효과 CSV 원본데이터리스트

    //세트 마지막 회차
    List<WeaponeSetMaxConditionData> list_WeaponeSetMaxCondition;

    //플레이어가 현재 장착중인 무기
    List<Weapone> list_cur_equipt_weapones;

    //현재 장착중인 세트 적용상황
    public List<WeaponeSetCount> list_cur_setWeaponeCount;

    ///지금까지 얻은 세트효과 적용수.
    public List<WeaponeSetCount> list_whole_setWeaponeCount;



    /// <summary>
    /// The CSV loads in Awake so that WeaponeManager's set lookups find the rows once any Start
    /// runs.
    /// </summary>
    private void Awake()
    {
        list_cur_equipt_weapones = new List<Weapone>();
        list_cur_setWeaponeCount = new List<WeaponeSetCount>();
        list_whole_setWeaponeCount = new List<WeaponeSetCount>();
        list_WeaponeSetMaxCondition = new List<WeaponeSetMaxConditionData>();

        this.setting_WeaponeSetData();
    }
    //플레이어 생성후 초기화
    public void Start()
    {
        // Start runs after every Awake, so WeaponeManager's saved list is already loaded when the
        // counts are built.
        this.initWeaponeSetMaxConditionData();

        this.CheckSetOptionCount();
    }
    /// <summary>
    /// Indexes by setNumber - 1: if the CSV holds sets 1, 2 and 4, set 4 reads index 2 and gets no
    /// result or the wrong set's value.
    /// </summary>
    public int getWeaponeSetMaxCondition(int setNumber)
    {
        return list_WeaponeSetMaxCondition[setNumber - 1].max_SetCondition;
    }

    /// <summary>
    /// Each set's entry is written when the next set number appears, and the last set's after the
    /// last row, holding the set_condition of that set's last row. Example: rows (1,2),(1,4),(2,2)
    /// record set 1 with max 4 on reaching set 2, and set 2 with max 2 at the end.
    /// </summary>
    public void initWeaponeSetMaxConditionData()
    {
        
        int curSetNumber = 0;//해당세트가 끝났는지 판단하기! 현재 세트번호
        int lastCondition = 0;//실제 보여줄 세트 마지막단계번호
        for (int i = 0; i < list_weaponeSetEffectData.Count; i++)
        {
            WeaponeSetEffectData data = list_weaponeSetEffectData[i];
            if (curSetNumber != data.set_number)
            {
                if (lastCondition != 0)
                {
                    WeaponeSetMaxConditionData _data = new WeaponeSetMaxConditionData();
                    _data.setNumber = curSetNumber;
                    _data.max_SetCondition = lastCondition;
                    this.list_WeaponeSetMaxCondition.Add(_data);
                }
                curSetNumber = data.set_number;
                lastCondition = data.set_condition;

            }
            else
            {
                lastCondition = data.set_condition;
            }
        }
        if (lastCondition != 0)
        {
            WeaponeSetMaxConditionData _data = new WeaponeSetMaxConditionData();
            _data.setNumber = curSetNumber;
            _data.max_SetCondition = lastCondition;
            this.list_WeaponeSetMaxCondition.Add(_data);
        }
   
    }

    /// <summary>
    /// Returns the name on the set's first row, or null for an unknown set.
    /// </summary>
    public string getWeaponeSetStringName(int weapone_set_number)
    {
        for (int i = 0; i < list_weaponeSetEffectData.Count; i++)
        {
             
            if (list_weaponeSetEffectData[i].set_number == weapone_set_number)
            {
                return list_weaponeSetEffectData[i].set_name;
            }

 
        }

        return null;
    }

    /// <summary>
    /// Requires an exact match: with rows for counts 2 and 4, a count of 3 returns null and grants
    /// no bonus.
    /// </summary>
    public WeaponeSetEffectData getWeaponeSetEffectData(int weapone_set_number,int weapone_got_count)
    { 
        for (int i = 0; i < list_weaponeSetEffectData.Count; i++)
        {
            if (list_weaponeSetEffectData[i].set_number == weapone_set_number
                && list_weaponeSetEffectData[i].set_condition == weapone_got_count)
            {
                return list_weaponeSetEffectData[i];
            }


        }

        return null;
    }

    //CSV파일로 저장된 데이터 져장해놓은 데이터에서 데이터 읽어오기. :: weapone_set_data.csv
    public void setting_WeaponeSetData()
    {
        weapone_set_data = CSVReader.Read("weapone_set_data");
        list_weaponeSetEffectData = new List<WeaponeSetEffectData>();

        for (int i = 0; i < weapone_set_data.Count; i++)
        {
            Dictionary<string, object> _data = weapone_set_data[i];
            WeaponeSetEffectData _seteffect_data = new WeaponeSetEffectData();
            _seteffect_data.no = int.Parse(_data["no"].ToString());
            _seteffect_data.set_number = int.Parse(_data["set_number"].ToString());
            _seteffect_data.set_attack_damage = float.Parse(_data["set_attack_damage"].ToString(), CultureInfo.InvariantCulture);
            _seteffect_data.set_crt_percent = float.Parse(_data["set_crt_percent"].ToString(), CultureInfo.InvariantCulture);
            _seteffect_data.set_crt_damage = float.Parse(_data["set_crt_damage"].ToString(), CultureInfo.InvariantCulture);
            _seteffect_data.multiple_hit = int.Parse(_data["multiple_hit"].ToString());
            _seteffect_data.set_condition = int.Parse(_data["set_condition"].ToString());
            _seteffect_data.set_name = _data["set_name"].ToString();
            list_weaponeSetEffectData.Add(_seteffect_data);
             
        }
    }

    /// <summary>
    /// Rebuilds both the equipped list and its per-set counts from slots 1 through MAX_SLOT_COUNT.
    /// Results are read from list_cur_setWeaponeCount; the return value is always 0.
    /// </summary>
    public int Check_SetEffect_Active_CountByWeaponeNumber(int weaponeNumber)
    {


        //장착중인 무기 모두 리스트에 저장
        list_cur_equipt_weapones.Clear();
        list_cur_setWeaponeCount.Clear();

        for (int i = 0; i < GameManager.instance.weaponeManager.MAX_SLOT_COUNT; i++)
        {

            Weapone weapone = GameManager.instance.player.getEquiptWeaponeData(i + 1);
            if (weapone != null)
            {
                list_cur_equipt_weapones.Add(weapone);

                // Weapons with set number 0 are counted too, under set 0.
                this.pushSetDataToList(weapone.weapone_data.weapone_set_number);
        
            }
        }

        return 0;    
    }

    /// <summary>
    /// Increments the matching set's count, or appends a new entry whose count becomes 1.
    /// </summary>
    public void pushSetDataToList(int setNumber)
    {

        foreach (WeaponeSetCount _getSetCount in list_cur_setWeaponeCount)
        {
            if (_getSetCount.setNumber == setNumber)
            {
                _getSetCount.set_item_count++;
                return;
            }

        }



        WeaponeSetCount _new_setcount = new WeaponeSetCount();
        _new_setcount.setNumber = setNumber;
        _new_setcount.set_item_count++;
        list_cur_setWeaponeCount.Add(_new_setcount);


    }
      

    //가지고있는 모든무기에서 갯수를 가져옴
    public void CheckSetOptionCount()
    {

        // Cleared first, so repeated calls do not add up.
        list_whole_setWeaponeCount.Clear();

        for (int i = 0; i < GameManager.instance.weaponeManager.list_weapone_GameData.Count; i++)
        {
            Weapone_SavedGameData _savedData = GameManager.instance.weaponeManager.list_weapone_GameData[i];
             
           // Uses the same number-minus-one lookup, so every saved weapon number must exist in the
           // CSV.
           WeaponeData weapone_spec = GameManager.instance.weaponeManager.GetWeaponeData(_savedData.weapone_number);

            push_WholeSetDataToList(weapone_spec.weapone_set_number);
        }
    }
      

    public void push_WholeSetDataToList(int setNumber)
    {

        foreach (WeaponeSetCount _getSetCount in list_whole_setWeaponeCount)
        {
            if (_getSetCount.setNumber == setNumber)
            {
                _getSetCount.set_item_count++;
                return;
            }

        }



        WeaponeSetCount _new_setcount = new WeaponeSetCount();
        _new_setcount.setNumber = setNumber;
        _new_setcount.set_item_count++;
        list_whole_setWeaponeCount.Add(_new_setcount);


    }

    /// <summary>
    /// True when any single set has at least limit_count owned weapons.
    /// </summary>
    public bool checkSetCompleteCount(int limit_count)
    {
        for (int i = 0; i < list_whole_setWeaponeCount.Count; i++)
        {
            if (list_whole_setWeaponeCount[i].set_item_count >= limit_count)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns 0 for a set with no owned weapons.
    /// </summary>
    public int check_HaveSetCount(int setNumber)
    {
        foreach (WeaponeSetCount _getSetCount in list_whole_setWeaponeCount)
        {
            if (_getSetCount.setNumber == setNumber)
            {
                return _getSetCount.set_item_count;
            }

        }

        return 0;
    }

    /// <summary>
    /// Largest owned count across sets; 0 when nothing is owned.
    /// </summary>
    public int get_SetCompleteMaxCount()
    {
        int max_count = 0;
        foreach (WeaponeSetCount _setCount in list_whole_setWeaponeCount)
        {
            if (max_count < _setCount.set_item_count)
            {
                max_count = _setCount.set_item_count;
            }
        }

        return max_count;
    }

    /// <summary>
    /// Uses &gt;= so that extra weapons still count as complete: with a max condition of 4 and 5
    /// owned, the result is true.
    /// </summary>
    public bool checkWholeSetComplete(int setNumber)
    {
        foreach (WeaponeSetCount _getSetCount in list_whole_setWeaponeCount)
        {
            //해당셋의 적용된 갯수가 최대횟수보다 클시  (완성시>>완성조건 조회가 가능하도록. 초과될시 강화해서 스텟차이를 만들어내는 경우 때문에.)
            if (_getSetCount.setNumber == setNumber
                 && _getSetCount.set_item_count >= getWeaponeSetMaxCondition(_getSetCount.setNumber))
            {
                return true;
            }

        }

        return false;
    }
}
