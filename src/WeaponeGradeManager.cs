/*
 * Loads the weapone_grade CSV when the component wakes, turns each row into a WeaponeGradeData and
 * answers lookups by grade number. Other components should query only after this Awake has filled
 * the list.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class WeaponeGradeData
{
    public int no;
    public string grade_name;
    public float attack_damage;
    public float fusion_percent;  // 합성 확률
    public float fusion_price;  // 합성 가격
    public float grade_up_buff;
}

public class WeaponeGradeManager : MonoBehaviour
{
     
    public List<WeaponeGradeData> list_grade_data;
    /// <summary>
    /// Raw CSV rows keyed by column name; they stay here after parsing.
    /// </summary>
    public List<Dictionary<string, object>> weapone_grade_csv_data;


    private void Awake()
    {
        list_grade_data = new List<WeaponeGradeData>();

        weapone_grade_csv_data = CSVReader.Read("weapone_grade");
        setGradeClassList();
    }

    /// <summary>
    /// Linear scan that returns the first row whose no matches, or null when the grade is not in
    /// the table.
    /// </summary>
    public WeaponeGradeData getWeaponeGradeData(int gradeNumber)
    {
        for (int i = 0; i < list_grade_data.Count; i++)
        {
            WeaponeGradeData gradeData = list_grade_data[i];
            if (gradeData.no == gradeNumber)
            {
                return gradeData;
            }
        }
        return null;
    }


    public void setGradeClassList()
    {
        for (int i = 0; i < weapone_grade_csv_data.Count; i++)
        {
            Dictionary<string, object> weapone_grade_data = weapone_grade_csv_data[i];

            WeaponeGradeData data = new WeaponeGradeData();

            // A missing column throws KeyNotFoundException and a malformed number throws
            // FormatException, so one bad row stops the load; floats parse with the invariant
            // culture, so 1.5 reads the same on devices that use a decimal comma.
            data.no = int.Parse(weapone_grade_data["no"].ToString());
            data.grade_name = weapone_grade_data["grade_name"].ToString();
            data.attack_damage = float.Parse(weapone_grade_data["attack_damage"].ToString(), CultureInfo.InvariantCulture);
            data.fusion_percent = float.Parse(weapone_grade_data["fusion_percent"].ToString(), CultureInfo.InvariantCulture);
            data.fusion_price = float.Parse(weapone_grade_data["fusion_price"].ToString(), CultureInfo.InvariantCulture);
            data.grade_up_buff = float.Parse(weapone_grade_data["grade_up_buff"].ToString(), CultureInfo.InvariantCulture);

            this.list_grade_data.Add(data);
        }
    }
}
