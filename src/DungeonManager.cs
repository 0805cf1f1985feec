/*
 * Runs dungeon sessions on top of the normal stage loop and keeps per-dungeon progress. Awake
 * loads the dungeon table from CSV into m_list_dungeon, then restores m_list_dungeonSave from a
 * binary file. setDungeon or setRankTestDungeon turn dungeon_mode on and hand control to the stage
 * and monster managers. updateSubStageUp counts kills until the boss appears, and
 * SuccessDungeonClear or FailDungeonClear end the run. A clear goes through
 * Update_DungeonSave_ClearLevel, which raises the stored level, calls DungeonNetworkManager and
 * rewrites the save file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class DungeonManager : MonoBehaviour
{
    /// <summary>
    /// True while a dungeon or rank test run is active: setDungeon and setRankTestDungeon set it,
    /// SuccessDungeonClear and FailDungeonClear clear it, and getBossTimer reads it.
    /// </summary>
    public bool dungeon_mode;
    bool dungeon_stage_mode;
    /// <summary>
    /// 1-based dungeon number of the current run, set by setDungeon and used by SuccessDungeonClear
    /// to record the clear.
    /// </summary>
    public int dungeon_number;
    /// <summary>
    /// Mirrors the stageUp argument of the last setDungeon call.
    /// </summary>
    public bool stage_up_flag;
    bool RankTest_Flag;
    public bool GetRankTest_Flag
    {
        get { return RankTest_Flag; }
        set { RankTest_Flag = value; }
    }

    public List<dungeonSave> m_list_dungeonSave; // 던전 저장 데이터
    public List<dungeon> m_list_dungeon; //던전 csv 로딩 데이터
    /// <summary>
    /// Raw CSV rows, kept after setDungeonCsvData builds m_list_dungeon from them.
    /// </summary>
    public List<Dictionary<string, object>> dungeon_data;

    /// <summary>
    /// Kill counter for the current run, raised by updateSubStageUp and reset to zero when a run
    /// starts without stageUp or fails.
    /// </summary>
    public int dungeon_monster_clearCount;
    /// <summary>
    /// Set once the boss phase begins: when the kill limit is reached, when setDungeon runs with
    /// stageUp, or at once for a rank test.
    /// </summary>
    public bool boss_On;
    /// <summary>
    /// Table row for the current run, or the entry built by setRankTestDungeon; null until a run
    /// starts.
    /// </summary>
    public dungeon cur_dungeonData;

    public float dungeon_level_Monster_health_up_percent = 1; //던전 레벨별 몬스터 체력 증가하는 퍼센테지 

    public float dungeon_level_Grade_up_percent = 0.01f;  //던전 레벨별 상급던전 몬스터 스테이지 상승	

    public int dungeon_monster_clearCount_Limit = 10; //던전 보스등장 까지 필요한 몬스터처치 수

    public int dungeon_level = 1; //던전 파이터 선택한 레벨


    /// <summary>
    /// The CSV must load first so that lookups work. A null load result (no file, another type or
    /// corrupt data) is replaced by an empty list, which is written out at once and creates the
    /// file.
    /// </summary>
    void Awake()
    {
        setDungeonCsvData();
        m_list_dungeonSave = LoadDungeonSaveData();
        if (m_list_dungeonSave == null)
        {
            m_list_dungeonSave = new List<dungeonSave>();
            SaveDungeonSaveData();
        }
    }

    /// <summary>
    /// Returns the current dungeon's time limit during a run, and 30 otherwise or when no dungeon
    /// data is set.
    /// </summary>
    public float getBossTimer()
    {
        if (dungeon_mode && cur_dungeonData != null)
        {
            return cur_dungeonData.time;
        }
        return 30;
    }

    /// <summary>
    /// Multiplies pumping_spec_gold of each dungeon whose appear_stage is strictly below stage,
    /// stopping at the first that is not, so the table must be ordered by appear_stage. With stages
    /// 10, 20 and 30 and factors 2, 3 and 4, stage 25 gives 2 × 3 = 6, stage 10 gives 1, and an
    /// empty table gives 1.
    /// </summary>
    public double getStagePumping(int stage)
    {
        double multiple = 1;
        for (int i = 0; i < m_list_dungeon.Count; i++)
        {
            dungeon cur_dungeon = m_list_dungeon[i];

            if (cur_dungeon.appear_stage < stage)
            {
                multiple *= cur_dungeon.pumping_spec_gold;
            }
            else
            {
                break;
            }
        }

        return multiple;
    }

    public List<DungeonDropItem> getDungeonDropItems(int dungeonNumber)
    {
        dungeon cur_dungeon = getDungeonData(dungeonNumber);

        List<DungeonDropItem> list = new List<DungeonDropItem>();

        string[] split = cur_dungeon.drop_numbers.Split('$');

        for (int i = 0; i < split.Length; i++)
        {
            string[] split_second = split[i].Split('@');

            DungeonDropItem item = new DungeonDropItem(int.Parse(split_second[0]), float.Parse(split_second[1], CultureInfo.InvariantCulture), int.Parse(split_second[2]));

            list.Add(item);
        }

        return list;
    }

    /// <summary>
    /// Returns true and counts a kill while the counter is under the limit. Once the counter equals
    /// the limit, it sets boss_On and returns false without counting. With the default limit of 10,
    /// calls one to ten raise the count to 10, and the eleventh call starts the boss.
    /// </summary>
    public bool updateSubStageUp()
    {
        if (dungeon_monster_clearCount < dungeon_monster_clearCount_Limit)
        {
            dungeon_monster_clearCount++;
            // Refreshes the display after the increment so that it shows the new count.
            GameManager.instance.stageManager.updateStageStatusDisplay();
            return true;
        }
        else
        {
            boss_On = true;
            return false;
        }
    }

    /// <summary>
    /// Builds a dungeon entry in code instead of reading the table, with number 999 and the boss
    /// phase on from the start; dungeon_number is left unchanged.
    /// </summary>
    public void setRankTestDungeon()
    {

        dungeon_mode = true;
        boss_On = true;
        RankTest_Flag = true;
        dungeon_level = 1;

        dungeon new_dungeon = new dungeon();

        new_dungeon.no = 999;
        new_dungeon.time = 60;
        new_dungeon.appear_stage = 1;
        new_dungeon.moving_speed = 3;
        new_dungeon.attack_speed = 0.5f;
        new_dungeon.name = "심판자 아이언가드";

        // Health comes from MonsterManager for stage 1, and attack damage copies that value.
        new_dungeon.hp = GameManager.instance.GetComponent<MonsterManager>().calMonsterHealth(new_dungeon.appear_stage, true);
        new_dungeon.attack_damage = new_dungeon.hp;

        cur_dungeonData = new_dungeon;

        // The boss timer is reset before existing monsters are cleared and the guard is spawned,
        // and the stage manager receives the finished data last.
        GameManager.instance.stageManager.clear_BossTime();

        GameManager.instance.GetComponent<MonsterManager>().clearExistMonsters();
        GameManager.instance.GetComponent<MonsterManager>().setRankGuarder(new_dungeon);

        GameManager.instance.stageManager.setRankTestGame(cur_dungeonData);
    }

    /// <summary>
    /// Starts a table dungeon; p_dungeonNumber is 1-based and throws if it is outside the table.
    /// With stageUp the boss spawns at once; otherwise the kill count restarts and normal spawning
    /// begins.
    /// </summary>
    public void setDungeon(int p_dungeonNumber, int p_dungeonLevel , bool stageUp )
    {
        GameManager.instance.uiManager.Ui_MainScreen.GetComponent<UI_mainScreen>().btn_stage_lock.GetComponent<UI_MainBtnStageLock>().hide(true);
        RankTest_Flag = false;
        dungeon_level = p_dungeonLevel;
        GameManager.instance.stageManager.clear_BossTime();

        SoundManager.PlayBossBGM();
        cur_dungeonData = getDungeonData(p_dungeonNumber);
        dungeon_number = p_dungeonNumber;

        stage_up_flag = stageUp;
        dungeon_mode = true;

        if (stageUp)
        {
            boss_On = true;
            GameManager.instance.GetComponent<MonsterManager>().setBossMonster();
        }
        else
        {
            GameManager.instance.stageManager.btn_Dungeon_Retreat.gameObject.SetActive(true);
            boss_On = false;
            dungeon_monster_clearCount = 0;
            GameManager.instance.GetComponent<MonsterManager>().clearExistMonsters();
            GameManager.instance.GetComponent<MonsterManager>().initMonstersSpriteNumber();
            // Cancelling any pending setMonsters call before scheduling a new one leaves a single
            // spawn queued after setMonster_Term seconds.
            GameManager.instance.GetComponent<MonsterManager>().CancelInvoke("setMonsters");
            GameManager.instance.GetComponent<MonsterManager>().Invoke("setMonsters", GameManager.instance.stageManager.setMonster_Term);
        }
    }

    /// <summary>
    /// Records the cleared level before leaving dungeon mode and before RewardManager grants the
    /// reward.
    /// </summary>
    public void SuccessDungeonClear()
    {
        RankTest_Flag = false;
        Update_DungeonSave_ClearLevel(dungeon_number, dungeon_level);
        boss_On = false;
        SoundManager.PlayNormalBGM();
        dungeon_mode = false;
        GameManager.instance.GetComponent<RewardManager>().getDungeonReward();
    
        GameManager.instance.stageManager.btn_Dungeon_Retreat.gameObject.SetActive(false);
    }

    /// <summary>
    /// Leaves dungeon mode like a clear, but saves nothing, grants nothing and resets the kill
    /// counter.
    /// </summary>
    public void FailDungeonClear()
    {
        RankTest_Flag = false;
        boss_On = false;
        dungeon_monster_clearCount = 0;
        SoundManager.PlayNormalBGM();
        dungeon_mode = false;

        GameManager.instance.stageManager.btn_Dungeon_Retreat.gameObject.SetActive(false);
    }

    /// <summary>
    /// Replaces m_list_dungeon with one entry per CSV row in file order, which is the order
    /// getDungeonData indexes by. A missing column throws KeyNotFoundException and a bad number
    /// throws FormatException. Decimal columns use the invariant culture, so '.' is read the same
    /// under any device locale.
    /// </summary>
    public void setDungeonCsvData()
    {
        dungeon_data = CSVReader.Read("dungeon");

        m_list_dungeon = new List<dungeon>();

        for (int i = 0; i < dungeon_data.Count; i++)
        {
            Dictionary<string, object> dict = dungeon_data[i];

            dungeon new_dungeon = new dungeon();

            new_dungeon.no = int.Parse(dict["no"].ToString());
            new_dungeon.name = dict["name"].ToString();
            new_dungeon.hp = double.Parse(dict["hp"].ToString(), CultureInfo.InvariantCulture);
            new_dungeon.time = float.Parse(dict["time"].ToString(), CultureInfo.InvariantCulture);
            new_dungeon.drop_numbers = dict["drop_numbers"].ToString();
            new_dungeon.need_jewel = float.Parse(dict["need_jewel"].ToString(), CultureInfo.InvariantCulture);
            new_dungeon.reward_gold = float.Parse(dict["reward_gold"].ToString(), CultureInfo.InvariantCulture);
            new_dungeon.ticket = int.Parse(dict["ticket"].ToString());

            new_dungeon.attack_damage = double.Parse(dict["attack_damage"].ToString(), CultureInfo.InvariantCulture);
            new_dungeon.attack_speed = float.Parse(dict["attack_speed"].ToString(), CultureInfo.InvariantCulture);
            new_dungeon.attack_amount = int.Parse(dict["attack_amount"].ToString());
            new_dungeon.critical_percent = float.Parse(dict["critical_percent"].ToString(), CultureInfo.InvariantCulture);
            new_dungeon.moving_speed = float.Parse(dict["moving_speed"].ToString(), CultureInfo.InvariantCulture);
            new_dungeon.pattern_number = int.Parse(dict["pattern_number"].ToString());
            new_dungeon.appear_stage = int.Parse(dict["appear_stage"].ToString());
            new_dungeon.pumping_spec = float.Parse(dict["pumping_spec"].ToString(), CultureInfo.InvariantCulture);
            new_dungeon.pumping_spec_gold = float.Parse(dict["pumping_spec_gold"].ToString(), CultureInfo.InvariantCulture);
            new_dungeon.attack_pattern_number = dict["attack_pattern_number"].ToString();

            m_list_dungeon.Add(new_dungeon);
        }
    }

    /// <summary>
    /// The entry fee is the table's need_jewel, unchanged by dungeon level.
    /// </summary>
    public float get_CalDungeonEnterFee(int dungeonNumber)
    {
        dungeon cur_dungeon = getDungeonData(dungeonNumber);

        return cur_dungeon.need_jewel;
    }

    /// <summary>
    /// Returns the first dungeon whose appear_stage equals stageNumber exactly, or null if none
    /// does.
    /// </summary>
    public dungeon checkDungeonByStageNumber(int stageNumber)
    {
        for (int i = 0; i < m_list_dungeon.Count; i++)
        {
            if (m_list_dungeon[i].appear_stage == stageNumber)
            {
                return m_list_dungeon[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Dungeon numbers are 1-based list positions, so 1 gives the first CSV row; 0 or a number
    /// above the row count throws ArgumentOutOfRangeException.
    /// </summary>
    public dungeon getDungeonData(int dungeonNumber)
    {
        return m_list_dungeon[dungeonNumber - 1];
    }

    /// <summary>
    /// clear_level is stored one above the highest level cleared. With clear_level 3, clearing
    /// level 3 or higher sets it to clearLevel + 1 and saves. Clearing level 2 changes nothing and
    /// sends nothing.
    /// </summary>
    public void Update_DungeonSave_ClearLevel(int dungeonNumber, int clearLevel)
    {
        dungeonSave cur = getDungeonSaveData(dungeonNumber);

        if (cur.clear_level <= clearLevel)
        {
            GameManager.instance.GetComponent<DungeonNetworkManager>().Update_DungeonLevelDataToServer(dungeonNumber, cur.clear_level); // 서버에 던전 랭킹 기록

            cur.clear_level = clearLevel + 1;
            SaveDungeonSaveData();
        }
    }

    /// <summary>
    /// Never returns null: a dungeon without an entry gets a new one, which also writes the save
    /// file.
    /// </summary>
    public dungeonSave getDungeonSaveData(int dungeonNumber)
    {
        for (int i = 0; i < m_list_dungeonSave.Count; i++)
        {
            dungeonSave cur_save = m_list_dungeonSave[i];

            if (cur_save.dungeonNumber == dungeonNumber)
            {
                return cur_save;
            }
        }

        return addDungeonSave(dungeonNumber);
    }

    /// <summary>
    /// New entries start with both the selected and the clear level at 1 and are saved immediately.
    /// </summary>
    public dungeonSave addDungeonSave(int dungeonNumber)
    {
        dungeonSave new_dSave = new dungeonSave();
        new_dSave.dungeonNumber = dungeonNumber;
        new_dSave.selected_level = 1;
        new_dSave.clear_level = 1;
        m_list_dungeonSave.Add(new_dSave);
        SaveDungeonSaveData();

        return new_dSave;
    }

    /// <summary>
    /// Skips writing while GameManager.SaveLock is set. When GameManager.instance does not exist
    /// yet, it writes anyway. File.Create replaces the whole file each time.
    /// </summary>
    public void SaveDungeonSaveData()
    {
        if (GameManager.instance != null)
            if (GameManager.instance.SaveLock)
            {
                return;
            }

        BinaryFormatter bf = new BinaryFormatter();

        FileStream file = File.Create(Application.persistentDataPath + "/" + "dungeonSaveData.gd");

        bf.Serialize(file, m_list_dungeonSave);
        file.Close();
    }

    /// <summary>
    /// Returns null when the file is missing, so that Awake creates it.
    /// </summary>
    public List<dungeonSave> LoadDungeonSaveData()
    {
        if (File.Exists(Application.persistentDataPath + "/" + "dungeonSaveData.gd"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            // The binder limits which types deserialization may resolve; anything it rejects ends
            // in the SerializationException caught below.
            bf.Binder = new DungeonSaveBinder();

            FileStream file = File.Open(Application.persistentDataPath + "/" + "dungeonSaveData.gd", FileMode.Open);

            // A file holding another type gives null through "as", which Awake treats like a
            // missing file; so does a corrupt file.
            try
            {
                return bf.Deserialize(file) as List<dungeonSave>;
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

        return null;
    }

    /// <summary>
    /// Resolves each serialized type name and accepts it only if it is List&lt;dungeonSave&gt; or
    /// comes from the same assembly as dungeonSave. Names that do not resolve, and any other types,
    /// throw.
    /// </summary>
    sealed class DungeonSaveBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = Type.GetType(typeName + ", " + assemblyName);

            if (type != null && (type == typeof(List<dungeonSave>) || type.Assembly == typeof(dungeonSave).Assembly))
            {
                return type;
            }

            throw new SerializationException("Unexpected type in dungeon save data: " + typeName);
        }
    }
}
