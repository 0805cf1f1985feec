/*
 * Drives the player ship. It copies enhance values from UpgradeManager into the stat fields and
 * keeps the equipped weapon objects for the active slot set. Two sources call UpdateTouchCount on
 * those weapons: screen touches in Update and the timed AllTouchAtOnce loop. do_autoAiming and
 * Update together glide the focus point toward the nearest monster. The weapon-changing methods
 * here keep all_sum_dmg in step with list_weapone, and all but ClearCurSetWeapones write the list
 * back to the slot data. Start fills the stats, then equips the saved weapons, refreshes the
 * weapon panel and starts both coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Player : MonoBehaviour {
    [Header("PlayerDamage")]
    public double damage = 10;

    [Header("PlayerCritical")]
    public double critical_percent;
    public double critical_dmg_percent;

    [Header("AutoTouch")]
    public double auto_attack_speed;
    public double double_touch_percent;

    [Header("Fever")]
    public double fever_attack_increase;
    public double fever_active_time_limit;

    [Header("PotionEnhance")]
    public double effect_potion1;
    public double effect_potion2;
    public double effect_potion3;

    [Header("level_pumping_step_increase")]
    private int level_pumping_step_init = 50;
    private int level_pumping_step_increase = 25;
    private int level_pumping_step_increase_increase = 5;

    public List<GameObject> list_weapone;
    public GameObject Pos_Weapone_Basic;
    public GameObject Pos_Weapone_Upper;
    public GameObject Pos_Weapone_Lower;
    public GameObject Pos_Weapone_Auto;
    public GameObject Pos_Weapone_Ammo;

    public GameObject ShiptangBody_Focus_point;
    public Animator _animator;
    public GameObject _particle_fever;
    public Animator[] weapone_bones_animators;

    [Header("Pattern")]
    public bool _stunState;

    #region For Player_Aim
    public bool aiming = false;
    /// <summary>
    /// Each glide lasts lerpTime seconds. currentLerpTime counts up from 0 and is reset when the
    /// glide ends.
    /// </summary>
    float lerpTime = 0.2f;
    float currentLerpTime = 0f;
    /// <summary>
    /// The focus point position when the glide started, and the nearest monster position it glides
    /// toward.
    /// </summary>
    Vector3 start, goal;
    #endregion

    [HideInInspector]
    bool touch_lock = false;

    /// <summary>
    /// Player damage stat times the summed damage of the equipped weapons, so with nothing equipped
    /// it is 0. For example, damage 20 with weapons of 3 and 5 gives 160.
    /// </summary>
    public double GET_SUM_DMG {
        get {
            return (damage * all_sum_dmg);
        }
    }

    /// <summary>
    /// Recomputed by Cal_SumOfAllWeapones after each add or remove, and reset to 0 by
    /// ClearCurSetWeapones.
    /// </summary>
    float all_sum_dmg = 0.0f;

    private void Start() {
        // The list is replaced here, so entries assigned in the Inspector leave the list before
        // the saved slot set is equipped.
        list_weapone = new List<GameObject>();
        set_My_Specs();

        loadMySlotStatus();
        // The panel is refreshed only after loading, so it reflects the weapons just equipped.
        GameManager.instance.uiManager.Ui_WeaponeSetting.GetComponent<UI_weaponeSetting>().SetWeaponeSpecToPanel();
        StartCoroutine(nameof(AllTouchAtOnce));
        StartCoroutine(nameof(do_autoAiming));
    }

    /// <summary>
    /// Current weapons are saved into the active slot set before they are destroyed; clearing first
    /// would save an empty set. After the slot number changes, loading equips the new set, and each
    /// equip saves it under the new number.
    /// </summary>
    public void ChangeMySlotStatus(int slotNumber) {
        saveMySlotStatus(); //save my current slot status
        ClearCurSetWeapones();
        GameManager.instance.weaponeManager._slotParentData.setSlotNumber(slotNumber);
        loadMySlotStatus(); //load new slot status
    }

    /// <summary>
    /// Requests an aim about every 0.085 seconds. AutoAim ignores requests during a running 0.2
    /// second glide, so the target changes at most once per glide.
    /// </summary>
    IEnumerator do_autoAiming() {
        while (true) {
            yield return new WaitForSeconds(0.085f);
            AutoAim();
        }
    }

    public void AutoAim() {
        if (aiming == false) {
            aiming = true;
            start = ShiptangBody_Focus_point.transform.position;
            goal = GameManager.instance.GetComponent<MonsterManager>().getNearestMonsterPosition(this.gameObject.transform.position);
        }
    }

    /// <summary>
    /// Weapon types are 1-based: type 1 plays state fire_anis1 on weapone_bones_animators[0]. A
    /// type of 0, or one above the array length, throws.
    /// </summary>
    public void PlayWeaponeBoneReboundAnimation(int weaponeType) {
        weapone_bones_animators[weaponeType - 1].Play("fire_anis" + weaponeType);
    }

    /// <summary>
    /// StartCoroutine runs this up to its first yield at once, so the lock is already set when
    /// Update continues. It clears after about 13 milliseconds, or on the next frame if that is
    /// longer.
    /// </summary>
    IEnumerator Start_LockTimer() {
        touch_lock = true;
        yield return new WaitForSeconds(0.013f);
        touch_lock = false;
    }

    private void Update() {
        if (aiming == true) {
            currentLerpTime += Time.deltaTime;
            // Once the glide time is used up, aiming ends and the next AutoAim call picks a new
            // target. Until then the point moves the fraction perc of the way; 0.1 s into a 0.2 s
            // glide puts it halfway.
            if (currentLerpTime >= lerpTime) {
                aiming = false;
                currentLerpTime = 0f;
            } else {
                float perc = currentLerpTime / lerpTime;
                ShiptangBody_Focus_point.transform.position = Vector3.Lerp(start, goal, perc);
            }
        }

        if (Input.touchCount > 0) {
            foreach (Touch touch in Input.touches) {
                if (touch.phase == TouchPhase.Began) {
                    // double touch check!
                    if (touch_lock == false) {
                        // At most one began touch is handled per frame, and none while the lock is
                        // set, so two fingers landing together count as one touch.
                        StartCoroutine(nameof(Start_LockTimer));
                        // Quest touch counts rise even while a screen is open or the player is
                        // stunned; only the weapon firing below is blocked.
                        GameManager.instance.questManager.UpdateQuestCondition((int)quest_condition_type.TouchCount, 1, true);
                        GameManager.instance.questManager.UpdateQuestCondition((int)quest_condition_type.TouchCountForRepeat, 1, true);
                        // This checks only the managed screen flag, while AllTouchAtOnce checks
                        // IsPopupOn, which also covers sub popups.
                        if (GameManager.instance.uiManager.POPUP_ON == false && GameManager.instance.player._stunState == false) {
                            //auto touch
                            for (int i = 0; i < list_weapone.Count; i++) {
                                //auto attack weapone exception
                                if (list_weapone[i].GetComponent<Weapone>().weapone_data.type != 4) {
                                    list_weapone[i].GetComponent<Weapone>().UpdateTouchCount();
                                }
                            }
                        }
                        break;
                    }
                }
            }
        }
    }

    public void setFeverAnimationBody(bool m_fever) {
        if (m_fever) {
            _animator.Play("ship_tank_fever_ani1");
            _particle_fever.SetActive(true);
        } else {
            _animator.Play("ship_tank_ani1");
            _particle_fever.SetActive(false);
        }
    }

    public void set_My_Specs() {
        // Refreshes every stat by enhance row index. Indexes without a case in update_my_Spec fall
        // to default and change nothing.
        for (int i = 0; i < GameManager.instance.upgradeManager.m_ListEnhance_Upgrade.Count; i++) {
            update_my_Spec(i);
        }
    }

    public void set_FeverModeToAll_EquiptWeapone(bool flag) {
        for (int i = 0; i < list_weapone.Count; i++) {
            list_weapone[i].GetComponent<Weapone>().setFeverTime(flag);
        }
    }

    /// <summary>
    /// AutoTouch Time 계산하는 방법을 담당하는 것!
    /// </summary>
    public float getPlayerAutoTouchTime() {
        // The delay is 1 / (1 + speed): speed 0 gives one auto touch per second, speed 1 gives 0.5
        // s and speed 3 gives 0.25 s. The speed is read through GameManager.instance.player rather
        // than this object.
        float _resultVar = 1f;
        _resultVar *= (1f / (1f + (float)GameManager.instance.player.auto_attack_speed));
        return _resultVar;
    }

    IEnumerator AllTouchAtOnce() {
        while (true) {
            // The delay is recomputed every round, so a new auto speed takes effect from the next
            // wait.
            float delay = getPlayerAutoTouchTime();
            yield return new WaitForSeconds(delay);
            // Unlike touches in Update, this loop also drives type 4 weapons, and it pauses for
            // sub popups as well as managed screens.
            if (_stunState == false && GameManager.instance.uiManager.IsPopupOn() == false) {
                //auto touch
                for (int i = 0; i < list_weapone.Count; i++) {
                    list_weapone[i].GetComponent<Weapone>().UpdateTouchCount();
                }
            }
        }
    }

    /// <summary>
    /// With flag_Cur true, returns the pumping threshold above the main damage level; with false,
    /// the threshold at or below it, or 0 before the first. At level 60 the remainder is 10 after
    /// the 50 step and goes negative after the 75 step, so true gives 125 and false gives 50. Level
    /// 10 gives 50 and 0. Level 50 exactly counts as passed, giving 125 and 50.
    /// </summary>
    public int get_Cur_LevelUpPumping_GoalLevel(bool flag_Cur) {
        int _playerLevel = GameManager.instance.upgradeManager.getLevel(0);

        int step = level_pumping_step_init;
        int stepIncrease = level_pumping_step_increase;
        int _retVal = 0;
        while (true) {
            _retVal += step;
            _playerLevel -= step;

            if (_playerLevel < 0) {
                if (!flag_Cur) {
                    _retVal -= step;
                }
                return _retVal;
            }

            step += stepIncrease;
            stepIncrease += level_pumping_step_increase_increase;
        }
    }
    /// <summary>
    /// 레벨 업 펌핑 값을 계산해주는 것이다.
    /// </summary>
    public double get_Level_up_pumping() {
        // Doubles once for each threshold reached. Level 49 gives 1 and level 60 gives 2. Level
        // 125 gives 4, because a remainder of exactly 0 still counts.
        int _playerLevel = GameManager.instance.upgradeManager.getLevel(0);

        int step = level_pumping_step_init;
        int stepIncrease = level_pumping_step_increase;
        double _retVal = 1;
        while (true) {
            _playerLevel -= step;

            if (_playerLevel < 0) {
                break;
            }

            _retVal *= 2;

            step += stepIncrease;
            stepIncrease += level_pumping_step_increase_increase;
        }

        return _retVal;
    }

    /// <summary>
    /// Each case copies the upgrade value at that enhance index into a stat. Damage also takes the
    /// pumping multiplier. When engine data exists, damage and critical damage are scaled by 1 plus
    /// the engine percent.
    /// </summary>
    public void update_my_Spec(int specNumber) {
        EngineCSV_Data tempEngineDataFromEngineManager = GameManager.instance.GetComponent<EngineManager>().getCurEngineData();
        switch(specNumber) {
            case 0:
                damage = GameManager.instance.upgradeManager.getSpec(specNumber);
                // For example, spec 10 at level 60 doubles to 20, and an engine attack_percent of
                // 0.5 then makes it 30.
                damage *= get_Level_up_pumping();

                if (tempEngineDataFromEngineManager != null) {
                    damage *= (1f + GameManager.instance.GetComponent<EngineManager>().getCurEngineData().attack_percent);
                }
                break;
            case 1:
                critical_percent = GameManager.instance.upgradeManager.getSpec(specNumber);
                break;
            case 2:
                critical_dmg_percent = GameManager.instance.upgradeManager.getSpec(specNumber);
                if (tempEngineDataFromEngineManager != null) {
                    critical_dmg_percent *= (1f + GameManager.instance.GetComponent<EngineManager>().getCurEngineData().cri_damage_percent);
                }
                break;
            case 3:
                auto_attack_speed = GameManager.instance.upgradeManager.getSpec(specNumber);
                break;
            case 4:
                double_touch_percent = GameManager.instance.upgradeManager.getSpec(specNumber);
                break;
            case 5:
                fever_attack_increase = GameManager.instance.upgradeManager.getSpec(specNumber);
                break;
            case 6:
                fever_active_time_limit = GameManager.instance.upgradeManager.getSpec(specNumber);
                break;
            case 7:
                effect_potion1 = GameManager.instance.upgradeManager.getSpec(specNumber);
                break;
            case 9:
                effect_potion2 = GameManager.instance.upgradeManager.getSpec(specNumber);
                break;
            case 8:
                effect_potion3 = GameManager.instance.upgradeManager.getSpec(specNumber);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// A weapon is matched to a slot through weapone_data.type, so a slot number is a weapon type.
    /// Returns the first match, or null.
    /// </summary>
    public Weapone getEquiptWeaponeData(int slot_number) {
        for (int i = 0; i < list_weapone.Count; i++) {
            Weapone temp_weapone = list_weapone[i].GetComponent<Weapone>();
            if (temp_weapone.weapone_data.type == slot_number) {
                return temp_weapone;
            }
        }
        return null;
    }

    public void checkExistWeapone(int slot_number) {
        // -2 means no weapon occupies the slot; then nothing is destroyed, saved or updated.
        int _weaponeIndex = -2;
        for (int i = 0; i < list_weapone.Count; i++) {
            GameObject _tempWeapone = list_weapone[i];
            Weapone _compWeapone = _tempWeapone.GetComponent<Weapone>();
            if (_compWeapone.weapone_data.type == slot_number) {
                _weaponeIndex = i;
                break;
            }
        }
        if (_weaponeIndex != -2) {
            // Destroy takes effect at frame end, but the list entry goes at once, so the new sum
            // and the save already leave this weapon out.
            GameObject.Destroy(list_weapone[_weaponeIndex]);
            list_weapone.RemoveAt(_weaponeIndex);
            all_sum_dmg = Cal_SumOfAllWeapones();
            saveMySlotStatus(); //save my current slot status

            GameManager.instance.uiManager.Ui_WeaponeSetting.GetComponent<UI_weaponeSetting>().deleteWeaponeEquipt_ThumbNailImage(slot_number);
        }
    }

    public int getWeaponeEquiptCountBySetNumber(int set_number) {
        int resultVar = 0;
        for (int i = 0; i < list_weapone.Count; i++) {
            if (list_weapone[i].GetComponent<Weapone>().weapone_data.weapone_set_number == set_number)
                resultVar++;
        }
        return resultVar;
    }

    public void set_WeaponeUpdateByType(int slot_number) {
        for (int i = 0; i < list_weapone.Count; i++) {
            if (list_weapone[i].GetComponent<Weapone>().weapone_data.type == slot_number) {
                list_weapone[i].GetComponent<Weapone>().UpdateSpec();
            }
        }
    }

    /// <summary>
    /// Adds the data damage of each equipped weapon; an empty list gives 0.
    /// </summary>
    public float Cal_SumOfAllWeapones() {
        float sumOfDamage = 0.0f;
        for (int i = 0; i < list_weapone.Count; i++) {
            Weapone _tempWeapone = list_weapone[i].GetComponent<Weapone>();
            sumOfDamage += _tempWeapone.weapone_data.damage;
        }
        return sumOfDamage;
    }

    /* 
    * input : int Slot, weaponeNumber
    */
    public void setWeaponeToSlot(int slot_number, int weaponeNumber) {
        // Emptying the slot first keeps one weapon per slot type for weapons added through this
        // method.
        checkExistWeapone(slot_number);
        GameObject _newWeapone = GameManager.instance.weaponeManager.GetWeaponeByNumber(weaponeNumber);
        _newWeapone.transform.position = Vector3.zero;
        list_weapone.Add(_newWeapone);
        // Slots 1 to 5 map to the basic, upper, lower, auto and ammo bones. Any other number keeps
        // the weapon in the list without attaching it to a bone.
        if (slot_number == 1) {
            _newWeapone.transform.SetParent(Pos_Weapone_Basic.GetComponent<Anima2D.Bone2D>().transform, false);
        } else if (slot_number == 2) {
            _newWeapone.transform.SetParent(Pos_Weapone_Upper.GetComponent<Anima2D.Bone2D>().transform, false);
        } else if (slot_number == 3) {
            _newWeapone.transform.SetParent(Pos_Weapone_Lower.GetComponent<Anima2D.Bone2D>().transform, false);
        } else if (slot_number == 4) {
            _newWeapone.transform.SetParent(Pos_Weapone_Auto.GetComponent<Anima2D.Bone2D>().transform, false);
        } else if (slot_number == 5) {
            _newWeapone.transform.SetParent(Pos_Weapone_Ammo.GetComponent<Anima2D.Bone2D>().transform, false);
        }
        // The sum and the save run after the add, so both include the new weapon.
        all_sum_dmg = Cal_SumOfAllWeapones();
        saveMySlotStatus();
    }

    /// <summary>
    /// Destroys the equipped weapon objects and zeroes the sum without saving, so the slot data
    /// keeps the set until the next save.
    /// </summary>
    public void ClearCurSetWeapones() {
        for (int i = 0; i < list_weapone.Count; i++) {
            GameObject.Destroy(list_weapone[i]);
        }
        list_weapone.Clear();
        all_sum_dmg = 0.0f;
    }

    /// <summary>
    /// Stores each weapon as a (type, number) pair in the active slot set, then persists the slot
    /// data.
    /// </summary>
    public void saveMySlotStatus() {
        List<WeaponeSlotData> tempWeaponeSlotDatas = new List<WeaponeSlotData>();
        for (int i = 0; i < list_weapone.Count; i++) {
            Weapone tempWeaponeAfter = list_weapone[i].GetComponent<Weapone>();
            WeaponeSlotData tempSlotData = new WeaponeSlotData(tempWeaponeAfter.weapone_data.type, tempWeaponeAfter.weapone_data.no);
            tempWeaponeSlotDatas.Add(tempSlotData);
        }
        GameManager.instance.weaponeManager._slotParentData.setWeaponeSlotData(tempWeaponeSlotDatas);
        GameManager.instance.weaponeManager.SaveWeaponeSlot();
    }

    /// <summary>
    /// The bonus comes from the type 5 weapon's all_attack_incresement; with none equipped it is 0.
    /// </summary>
    public float getAmmoAttackDamage() {
        for (int i = 0; i < list_weapone.Count; i++) {
            Weapone _tempWeapone = list_weapone[i].GetComponent<Weapone>();
            if (_tempWeapone.weapone_data.type == 5) {
                return _tempWeapone.weapone_data.all_attack_incresement;
            }
        }
        return 0.0f;
    }

    /// <summary>
    /// Entries with slot 0 or weapon 0 are treated as empty and skipped; a null list equips
    /// nothing.
    /// </summary>
    public void loadMySlotStatus() {
        List<WeaponeSlotData> tempWeaponeSlotData = GameManager.instance.weaponeManager._slotParentData.getWeaponeSlotData();
        if (tempWeaponeSlotData != null) {
            for (int i = 0; i < tempWeaponeSlotData.Count; i++) {
                if (tempWeaponeSlotData[i].slotNumber != 0 && tempWeaponeSlotData[i].weaponeNumber != 0)
                    setWeaponeToSlot(tempWeaponeSlotData[i].slotNumber, tempWeaponeSlotData[i].weaponeNumber);

            }
        }
    }

    /// <summary>
    /// Matches by weapon number, not by slot type, so it tells whether a particular weapon is
    /// equipped in any slot.
    /// </summary>
    public bool just_CheckExistWeapone(int weaponeNumber) {
        for (int i = 0; i < list_weapone.Count; i++) {
            Weapone _tempWeapone = list_weapone[i].GetComponent<Weapone>();
            if (_tempWeapone.weapone_data.no == weaponeNumber) return true;
        }
        return false;
    }

    /// <summary>
    /// The stun lasts 3 seconds from the first hit. Calls made while stunned don't extend it,
    /// because the release is scheduled only on entry.
    /// </summary>
    public void Active_Stun() {
        if (_stunState == false) {
            _stunState = true;
            Invoke("Release_Stun", 3.0f);
        }
    }

    public void Release_Stun() {
        _stunState = false;
    }

    /// <summary>
    /// Opens the weapon info sub popup for the weapon in a slot; an empty slot opens nothing.
    /// </summary>
    public void show_PopupWeaponeInfo(int slotNumber) {
        for (int i = 0; i < list_weapone.Count; i++) {
            Weapone _tempWeapone = list_weapone[i].GetComponent<Weapone>();
            if (_tempWeapone.weapone_data.type == slotNumber) {
                GameManager.instance.uiManager.ShowSubPopup(GameManager.instance.uiManager.Popup_WeaponeInfoNormal);
                GameManager.instance.uiManager.Popup_WeaponeInfoNormal.GetComponent<popup_weapone_info>().SetWeaponeDataToUi(_tempWeapone.weapone_data.no);
                break;
            }
        }
    }
}
