/*
 * Holds one row of the "gear" CSV, filled by GearManager.setGearData. value is the row's draw
 * weight within its grade, and a weapone_number of "0" marks gear with no overlap limit.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
[System.Serializable]
public class GearCsvData
{
    public int no;
    public string name;
    public int grade;
    public float value;
    public string content;

    public string weapone_number;

    public float attack_increase;
    public float critical_percent_increase;
    public float critical_damage_increase;
    public int multi_hit_increase;
    public int touch_count_decrease;
    public float bullet_speed_increase;
    public int attack_type_plus;
    public float attack_type_plus_ability;
    public int special_type;
    public int special_ability;
}
