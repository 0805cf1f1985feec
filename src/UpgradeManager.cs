/*
 * Holds the player enhance table read from the player_enhance CSV, and the saved level of each
 * enhance. Spec values and upgrade costs come from a table row plus a level, either linearly or
 * through FormulaManager. updateLevel checks the max, pays gold, raises the level and schedules a
 * debounced save. Saves are written with BinaryFormatter to UpgradeSaveData.gd under the
 * persistent data path, and are skipped while GameManager's save lock is on.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// One row of the enhance table. Its list position, not no, is the upgradeTag used by the other
/// methods.
/// </summary>
public class EnhanceUpgradeData {
    public int no;
    public string explain;
    public float incresement;
    public int spec_increse_formula_number;
    public float price;
    public int price_increse_formula_number;
    public int max;
}

public class UpgradeManager : MonoBehaviour {
    [HideInInspector]
    public UpgradeSaveData _upgradeSaveData;

    List<Dictionary<string, object>> player_enhance_data;

    [HideInInspector]
    public List<EnhanceUpgradeData> m_ListEnhance_Upgrade;
    
    private void Awake() {
        player_enhance_data = CSVReader.Read("player_enhance");

        _upgradeSaveData = Load_UpgradeSaveData();
        // A missing or unreadable save gives null, and a fresh all-zero save replaces it. If the
        // save lock is on, that new save exists only in memory.
        if (_upgradeSaveData == null) {
            _upgradeSaveData = new UpgradeSaveData();
            Save_UpgradeSaveData();
        }
        
        m_ListEnhance_Upgrade = new List<EnhanceUpgradeData>();
        setEnhanceExcelDataToList();
    }

    public void setEnhanceExcelDataToList() {
        // Row i becomes upgradeTag i. Floats parse with the invariant culture, so 1.5 reads the
        // same under any device locale. A missing column or a malformed number throws.
        for (int i = 0; i < player_enhance_data.Count; i++) {
            Dictionary<string, object> _dic = player_enhance_data[i];
            EnhanceUpgradeData temp_enhance_upgrade_data = new EnhanceUpgradeData();
            temp_enhance_upgrade_data.no = int.Parse(_dic["no"].ToString());
            temp_enhance_upgrade_data.explain = _dic["explain"].ToString();
            temp_enhance_upgrade_data.incresement = float.Parse(_dic["incresement"].ToString(), CultureInfo.InvariantCulture);
            temp_enhance_upgrade_data.spec_increse_formula_number = int.Parse(_dic["spec_increse_formula_number"].ToString());
            temp_enhance_upgrade_data.price = float.Parse(_dic["price"].ToString(), CultureInfo.InvariantCulture);
            temp_enhance_upgrade_data.price_increse_formula_number = int.Parse(_dic["price_increse_formula_number"].ToString());
            temp_enhance_upgrade_data.max = int.Parse(_dic["max"].ToString());
            m_ListEnhance_Upgrade.Add(temp_enhance_upgrade_data);
        }
    }

    public int getLevel(int upgradeTag) {
        return _upgradeSaveData.getWeaponeEnhanceLevel(upgradeTag);
    }

    public int getMaxLevel(int upgradeTag) { return m_ListEnhance_Upgrade[upgradeTag].max; }

    public double getSpec(int upgradeTag) {
        return calSpec(upgradeTag, getLevel(upgradeTag));
    }

    public double getFutureSpec(int upgradeTag) {
        return calSpec(upgradeTag, getLevel(upgradeTag) + 1);
    }

    /// <summary>
    /// DB에서 해당 공식을 가져와서 현재 스펙값을 계산해준다.
    /// </summary>
    public double calSpec(int upgradeTag, int level) {
        // A nonzero formula number takes the FormulaManager value for the level. Otherwise the
        // value is linear, starting at 1 for tag 0 and 0 for other tags. Tag 0 with incresement 2
        // at level 3 gives 1 + 6 = 7; tag 1 with incresement 0.5 at level 4 gives 2.
        EnhanceUpgradeData _enhanceUpgradeData = m_ListEnhance_Upgrade[upgradeTag];
        double _returnValue = 0.0;

        if (upgradeTag == 0) {
            _returnValue = 1;
        }
        
        if (_enhanceUpgradeData.spec_increse_formula_number != 0) {
            _returnValue = GameManager.instance.GetComponent<FormulaManager>().getCalValue(_enhanceUpgradeData.spec_increse_formula_number, level);
        } else {
            _returnValue += _enhanceUpgradeData.incresement * level;
        }
        
        return _returnValue;
    }

    public double calUpgradeMoney(int upgradeTag) {
        int _upgradeLevel = getLevel(upgradeTag);
        EnhanceUpgradeData _enhanceUpgradeData = m_ListEnhance_Upgrade[upgradeTag];
        double _returnValue = _enhanceUpgradeData.price;

        // Formula numbers 0 and 1 give the cost straight from FormulaManager, and the price column
        // is not used. Higher numbers scale the price, so price 100 with a formula value of 1.5
        // costs 150.
        if (_enhanceUpgradeData.price_increse_formula_number < 2) {
            _returnValue = GameManager.instance.GetComponent<FormulaManager>().getCalValue(_enhanceUpgradeData.price_increse_formula_number, _upgradeLevel);
        } else {
            _returnValue *= GameManager.instance.GetComponent<FormulaManager>().getCalValue(_enhanceUpgradeData.price_increse_formula_number, _upgradeLevel);
        }

        return _returnValue;
    }

    /// <summary>
    /// True while the level is still below max, meaning one more upgrade is allowed; a max of 0
    /// never allows one.
    /// </summary>
    public bool CheckMaxLevel(int upgradeTag) {
        int _maxLevel = getMaxLevel(upgradeTag);
        int _upgradeLevel = getLevel(upgradeTag);

        if (_maxLevel > _upgradeLevel) {
            return true;
        }

        return false;
    }

    public bool updateLevel(int upgradeTag) {
        if (CheckMaxLevel(upgradeTag) == true) {
            // The level rises only after updateGold accepts the cost. A row at max level, or a
            // refused payment, returns false and changes nothing here.
            if (GameManager.instance.resourceManager.updateGold(calUpgradeMoney(upgradeTag), false)) {
                _upgradeSaveData.upgradeWeaponeEnhanceLevel(upgradeTag);
                
                Invoke_Delayed_Save_With_Enhance();
                return true;
            }
        }

        return false;
    }

    public void Save_UpgradeSaveData() {
        // Nothing is written while the lock is on; otherwise File.Create replaces any earlier
        // file.
        if (GameManager.instance.SaveLock) { return; }

        System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bin = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
        System.IO.FileStream file = System.IO.File.Create(Application.persistentDataPath + "/UpgradeSaveData.gd");
        bin.Serialize(file, _upgradeSaveData);
        file.Close();
    }

    public UpgradeSaveData Load_UpgradeSaveData() {
        if (System.IO.File.Exists(Application.persistentDataPath + "/UpgradeSaveData.gd")) {
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bin
                       = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            bin.Binder = new UpgradeSaveDataBinder();
            System.IO.FileStream file
                       = System.IO.File.Open(Application.persistentDataPath + "/UpgradeSaveData.gd", System.IO.FileMode.Open);
            // The binder accepts only UpgradeSaveData and int[]. Any other type in the file throws
            // SerializationException; then, as for a corrupt file, it loads as no save.
            try {
                // If the root object is not an UpgradeSaveData (for example a bare int[]), the as
                // cast gives null and Awake makes a fresh save.
                return bin.Deserialize(file) as UpgradeSaveData;
            } catch (System.Runtime.Serialization.SerializationException) {
                return null;
            } finally {
                file.Close();
            }
        }
        return null;
    }

    /// <summary>
    /// Each call cancels any pending save and restarts the 1.5 second wait. Five upgrades 0.5 s
    /// apart produce one write, 1.5 s after the last.
    /// </summary>
    public void Invoke_Delayed_Save_With_Enhance() {
        CancelInvoke("Save_UpgradeSaveData");
        Invoke("Save_UpgradeSaveData", 1.5f);
    }

    sealed class UpgradeSaveDataBinder : System.Runtime.Serialization.SerializationBinder {
        /// <summary>
        /// Matches on the full type name only; the assembly name is not checked.
        /// </summary>
        public override System.Type BindToType(string assemblyName, string typeName) {
            if (typeName == typeof(UpgradeSaveData).FullName) return typeof(UpgradeSaveData);
            if (typeName == typeof(int[]).FullName) return typeof(int[]);
            throw new System.Runtime.Serialization.SerializationException(typeName);
        }
    }
}

[System.Serializable]
// 강화에 대한 정보
public class UpgradeSaveData {
    //index : 0 = 발사체 공격력, 1 = 치명타 확률, 2 = 치명타 데미지, 3 = 자동 발사 속도, 4 = 2회 발사 확률, 5 = 보스공격시 추가 데미지율, 6 = 보스공격 시간 연장, 7 = 포션 효과1, 8 = 포션 효과2, 9 = 포션 효과3
    [Header("Player Upgrade Levels")]
    public int[] upgradeLevel;

    public UpgradeSaveData() {
        // Ten levels, one per enhance index, all starting at 0; tags outside 0 to 9 throw.
        upgradeLevel = new int[10];
        for (int i = 0; i < upgradeLevel.Length; i++) {
            upgradeLevel[i] = 0;
        }
    }

    /// <summary>
    /// No max check here; updateLevel enforces the limit through CheckMaxLevel.
    /// </summary>
    public void upgradeWeaponeEnhanceLevel(int param_UpgradeTag) {
        upgradeLevel[param_UpgradeTag]++;
    }

    public int getWeaponeEnhanceLevel(int param_UpgradeTag) {
        return upgradeLevel[param_UpgradeTag];
    }

}
