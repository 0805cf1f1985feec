/*
 * Tracks three potions: how many the player holds, which are running, and the buff values other
 * code reads while one runs. Stock lives in PotionSaveData, which is seeded from the potion CSV on
 * first launch and saved as JSON on every count change. Drops come from getRandomPotion and
 * getRandomPotionByLow. Use goes through Use_Potion, which sets the buff fields in
 * active_PotionSpec and starts a one-second countdown coroutine that calls ClearSpec when the
 * duration runs out. The list index, the potion_ui slot and the m_list_Text slot all name the same
 * potion.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Globalization;
using UnityEngine.UI;

[System.Serializable]
public class Potion
{
    public int no;
    public string name;
    public string explain;

    // 특성
    public float spec_percent;
    /// <summary>
    /// Second stat, read only for potion 2, where it is the critical chance and spec_percent is the
    /// damage bonus.
    /// </summary>
    public float spec_percent_sub;

    public float duration;
    public int amount;
    /// <summary>
    /// Set while the buff runs; Start clears every flag after loading, since the countdown
    /// coroutines do not survive a restart.
    /// </summary>
    public bool isActive;
}

[System.Serializable]
public class PotionSaveData
{
    public List<Potion> m_list_potions;

    public PotionSaveData()
    {
        m_list_potions = new List<Potion>();
    }

    public void Clear_ActiveState_All_Potion()
    {
        for(int i =0; i < m_list_potions.Count; i++)
        {
            var potion_value = m_list_potions[i];
            potion_value.isActive = false;
        }
    }
}

public class PotionManager : MonoBehaviour
{
    public float m_dmg_pumping;
    /// <summary>
    /// Gold multiplier: 1 means no bonus. ClearSpec puts it back to 1, while the damage and
    /// critical fields return to 0.
    /// </summary>
    float m_money_pumping = 1.0f;

    public float m_dmg_pumping2;
    public float GetMoneyPumping
    {
        get
        {
            return m_money_pumping;
        }
    }
    public float m_cri_pumping;
    public float m_hyper_dmg_pumping;

    public float potion_get_percent = 0.3f;
    /// <summary>
    /// Cumulative weights by list index: a kind roll below 0.45 picks potion 0, a roll below 0.9
    /// picks potion 1, and any other roll picks potion 2.
    /// </summary>
    float[] specific_potion_get_percent = new float[] { 0.45f, 0.45f, 0.1f };
    public btn_potion_use[] potion_ui;

    public List<Text> m_list_Text;

    public List<Dictionary<string, object>> potion_data;

    public PotionSaveData _saveData;

    private void Awake()
    {
        potion_data = CSVReader.Read("potion");
    }

    public float getDmgPumping()
    {
        // Damage bonus from potion 0 and potion 2 added together; each part is 0 while its potion
        // is not running.
        return m_dmg_pumping + m_hyper_dmg_pumping;
    }

    void Start()
    {
        _saveData = LoadPotionData();
        if (_saveData == null)
        {
            _saveData = new PotionSaveData();

            // On first launch each CSV row becomes a potion with amount 0. The player is then
            // given 10 of potion 0 and one each of potions 1 and 2, and each grant saves the file.
            for(int i = 0; i < potion_data.Count; i++)
            {
                var potion = potion_data[i];
                Potion potion_csv_temp = new Potion();

                potion_csv_temp.no              = int.Parse(potion["no"].ToString());
                potion_csv_temp.name            = potion["name"].ToString();
                potion_csv_temp.explain         = potion["explain"].ToString();
                potion_csv_temp.spec_percent    = float.Parse(potion["spec_percent"].ToString(), CultureInfo.InvariantCulture);
                potion_csv_temp.spec_percent_sub = float.Parse(potion["spec_percent_sub"].ToString(), CultureInfo.InvariantCulture);
                potion_csv_temp.duration        = float.Parse(potion["duration"].ToString(), CultureInfo.InvariantCulture);
                potion_csv_temp.amount = 0;
                potion_csv_temp.isActive = false;

                _saveData.m_list_potions.Add(potion_csv_temp);
            }

            for (int i = 0; i < 10; i++)
            {
                updatePotion(0, true);
            }
            updatePotion(1, true);
            updatePotion(2, true);
        }


        Refresh_Ui_Text();

        // This runs after loading on every start, so a potion saved as active can be used again.
        _saveData.Clear_ActiveState_All_Potion();
    }

    public void Refresh_Ui_Text()
    {
        update_PotionText(0);
        update_PotionText(1);
        update_PotionText(2);
    }

    public void getRandomPotionByLow(Vector3 start_pos)
    {
        float percent = UnityEngine.Random.Range(0.0f, 1.0f);

        // Rolls below 0.09 give nothing, so a drop happens about 91 percent of the time, against
        // 70 percent in getRandomPotion.
        if (percent < (potion_get_percent * 0.3f))
            return;

        // 구해졌다! 아이템을 먹을 수 있다
        float percent_for_kind = UnityEngine.Random.Range(0.0f, 1.0f);

        float sum_percent = 0;
        for (int i = 0; i< _saveData.m_list_potions.Count; ++i)
        {
            sum_percent += specific_potion_get_percent[i];
            // Example: a kind roll of 0.5 fails against 0.45 and passes against 0.9, so potion 1
            // is granted.
            if(percent_for_kind < sum_percent)
            {
                updatePotion(i, true);
                set_PotionGetEffect(start_pos, _saveData.m_list_potions[i].no+2);
                return;
            }
        }
    }

    public void getRandomPotion(Vector3 start_pos)
    {
        float percent = UnityEngine.Random.Range(0.0f, 1.0f);

        // Rolls below potion_get_percent, 0.3 by default, give nothing.
        if (percent < potion_get_percent)
            return;

        // 구해졌다! 아이템을 먹을 수 있다
        float percent_for_kind = UnityEngine.Random.Range(0.0f, 1.0f);

        float sum_percent = 0;
        for (int i = 0; i< _saveData.m_list_potions.Count; ++i)
        {
            sum_percent += specific_potion_get_percent[i];
            if(percent_for_kind < sum_percent)
            {
                updatePotion(i, true);
                set_PotionGetEffect(start_pos, _saveData.m_list_potions[i].no + 2);
                return;
            }
        }
    }

    public void set_PotionGetEffect(Vector3 startPos, int potionNumber)
    {
        GameManager.instance.effectManager.setRewardEffect(startPos, GameManager.instance.effectManager.Potion_ReturnPos.transform.position, GameManager.instance.stageManager.calStageGetGold(), potionNumber);
    }

    /// <summary>
    /// potion_name is a list index. Raising always succeeds, while lowering fails and changes
    /// nothing when the count is 0. Each change saves and refreshes that potion's text.
    /// </summary>
    public bool updatePotion(int potion_name, bool up)
    {
        Potion potion_value = _saveData.m_list_potions[potion_name];
        if (up)
        {
            potion_value.amount++;
            SavePotionData();
            update_PotionText(potion_name);
            return true;
        }
        else
        {
            if (potion_value.amount > 0)
            {
                potion_value.amount--;
                SavePotionData();
                update_PotionText(potion_name);
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Fixed fees by potion index; any other index returns 0.
    /// </summary>
    public double Get_PotionBuyFee(int potionNumber)
    {
        if (potionNumber == 0)
        {
            return 50;
        }
        else if (potionNumber == 1)
        {
            return 50;
        }
        else if (potionNumber == 2)
        {
            return 200;
        }  

        return 0;
    }

    public string Get_PotionExplainString(int potion_name)
    {
        float upgrade_spec_potion = get_CurPotionBuffSpec(potion_name);
        string poitionExplain = string.Empty;

        if (potion_name == 0)
        {
            // Uses the same base times (1 + upgrade) formula as active_PotionSpec, so the text
            // matches the bonus actually applied.
            float spec_percent = _saveData.m_list_potions[potion_name].spec_percent + _saveData.m_list_potions[potion_name].spec_percent * upgrade_spec_potion;
            poitionExplain = "공격력" + NumberChanger.Get_Percentage_number(spec_percent) + "증가";
        }
        else if (potion_name == 1)
        {
            float spec_percent = _saveData.m_list_potions[potion_name].spec_percent + _saveData.m_list_potions[potion_name].spec_percent * upgrade_spec_potion;
            poitionExplain = "골드획득량" + NumberChanger.Get_Percentage_number(spec_percent) + "증가";
        }
        else if (potion_name == 2)
        {
            float spec_percent_sub = _saveData.m_list_potions[potion_name].spec_percent_sub + _saveData.m_list_potions[potion_name].spec_percent_sub * upgrade_spec_potion;
            float spec_percent = _saveData.m_list_potions[potion_name].spec_percent + _saveData.m_list_potions[potion_name].spec_percent * upgrade_spec_potion;

            poitionExplain = "공격력" + NumberChanger.Get_Percentage_number(spec_percent) + " 크리확률" + NumberChanger.Get_Percentage_number(spec_percent_sub);

        }

        return poitionExplain;
    }

    /// <summary>
    /// Returns 0 when that potion is already running, 1 when one was spent and the buff started,
    /// and 2 when none were left.
    /// </summary>
    public int Use_Potion(int potion_name)
    {
        Potion potion_value = _saveData.m_list_potions[potion_name];

        if (potion_value.isActive)
        {
            return 0;
        }

        if (updatePotion(potion_name, false))
        {
            GameManager.instance.questManager.UpdateQuestCondition((int)quest_condition_type.PotionUseCount, 1, true);
            potion_value.isActive = true;
            active_PotionSpec(potion_name);
            // The coroutine gets no minus 1, which names the same potion only while the CSV no
            // values run 1, 2, 3 in list order.
            StartCoroutine(waitAndFinishPotion(_saveData.m_list_potions[potion_name].duration, _saveData.m_list_potions[potion_name].no - 1));
            potion_ui[potion_name].setParticleEffect(true);
            GameManager.instance.popupManager.popup_PotionEffectExplain.GetComponent<popup_potion_effect_show>().show_PotionEffectExplain(potion_name);
            return 1;
        }
        return 2;
    }
    IEnumerator waitAndFinishPotion(float p_time, int potion_name)
    {
        var remain_time = p_time;
        float term = 1.0f;
        // Time passes in one-second steps and only while no popup is open. Example: a duration of
        // 2.5 shows 1.5, then 0.5, then -0.5, and ends after three counted seconds.
        while (remain_time > 0.0f)
        {
            yield return new WaitForSeconds(term);
            if (!GameManager.instance.uiManager.POPUP_ON)
            {
                remain_time -= term;
                UpdatePotionUi(potion_name, remain_time);
            }
        }
        ClearSpec(potion_name);
    }

    public void UpdatePotionUi(int potion_name, float time)
    {
        potion_ui[potion_name].UpdatePotion_CoolTimeText(time);
    }

    /// <summary>
    /// Upgrade bonus for the potion as a fraction, taken from UpgradeManager; unknown indices get
    /// 0.
    /// </summary>
    public float get_CurPotionBuffSpec(int potion_name)
    {
        // 업그레이드 확인
        if (potion_name == 0)
        {
            return (float)GameManager.instance.upgradeManager.getSpec((int)UpgradeTag.potion_attack);
        }
        else if (potion_name == 1)
        {
            return (float)GameManager.instance.upgradeManager.getSpec((int)UpgradeTag.potion_gold);
        }
        else if (potion_name == 2)
        {
            return (float)GameManager.instance.upgradeManager.getSpec((int)UpgradeTag.potion_hyper);
        }
        else
        {
            return 0;
        }        
    }

    public void active_PotionSpec(int potion_name)
    {
        float upgrade_spec_potion = get_CurPotionBuffSpec(potion_name);

        if (potion_name == 0)
        {
            // Each bonus is base times (1 + upgrade): a spec_percent of 0.5 with an upgrade of 0.2
            // gives 0.6.
            m_dmg_pumping = _saveData.m_list_potions[potion_name].spec_percent + _saveData.m_list_potions[potion_name].spec_percent * upgrade_spec_potion;
        }
        else if (potion_name == 1)
        {
            // While potion 1 runs, the multiplier becomes spec_percent times (1 + upgrade) in
            // place of 1, not 1 plus a bonus.
            m_money_pumping = _saveData.m_list_potions[potion_name].spec_percent + _saveData.m_list_potions[potion_name].spec_percent * upgrade_spec_potion;
        }
        else if (potion_name == 2)
        {
            m_cri_pumping = _saveData.m_list_potions[potion_name].spec_percent_sub + _saveData.m_list_potions[potion_name].spec_percent_sub * (upgrade_spec_potion);
            m_hyper_dmg_pumping = _saveData.m_list_potions[potion_name].spec_percent + _saveData.m_list_potions[potion_name].spec_percent * (upgrade_spec_potion);
        }
    }

    public void ClearSpec(int potion_name)
    {
        if (potion_name == 0)
        {
            m_dmg_pumping = 0;
        }
        else if (potion_name == 1)
        {
            m_money_pumping = 1;
        }
        else if (potion_name == 2)
        {
            m_cri_pumping = 0;
            m_hyper_dmg_pumping = 0;
        }

        _saveData.m_list_potions[potion_name].isActive = false;
        potion_ui[potion_name].setParticleEffect(false);
    }

    public void update_PotionText(int potion_name)
    {
        Potion potion_value = _saveData.m_list_potions[potion_name];
        // Shows the count followed by the Korean counter word for items.
        m_list_Text[potion_name].text = potion_value.amount.ToString() + "개";
    }

    public Potion getPotionData(int potionNumber)
    {
        return _saveData.m_list_potions[potionNumber];
    }

    public void SavePotionData()
    {
        // While SaveLock is set nothing is written.
        if (GameManager.instance.SaveLock) return;

        File.WriteAllText(Application.persistentDataPath + "/loadPotionSaveData.gd", JsonUtility.ToJson(_saveData));
    }

    public PotionSaveData LoadPotionData()
    {
        if (File.Exists(Application.persistentDataPath + "/loadPotionSaveData.gd"))
        {
            try
            {
                return JsonUtility.FromJson<PotionSaveData>(File.ReadAllText(Application.persistentDataPath + "/loadPotionSaveData.gd"));
            }
            catch (System.ArgumentException)
            {
                // Unparsable JSON counts as no save, so Start rebuilds stock from the CSV and
                // grants the starting potions again.
                return null;
            }
        }
        return null;
    }
}
