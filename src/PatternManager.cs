/*
 * Reads the "pattern" CSV table into Boss_Status_Pattern objects when Awake runs and hands them
 * out by pattern number. getPattern finds a row by its position in the list, not by its no field,
 * so the CSV rows must be ordered and numbered from 1.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class PatternManager : MonoBehaviour
{
    private List<Boss_Status_Pattern> list_patterns;
    public List<Dictionary<string, object>> pattern_csv_data;

    public GameObject[] _listPrefabPatterns;

    private void Awake()
    {
        setting_PatternData();

    }

    public Boss_Status_Pattern getPattern(int patternNumber)
    {
        // Number 1 maps to index 0; 0, a negative number or one past the row count throws.
        return list_patterns[patternNumber - 1];
    }

    public void setting_PatternData()
    {
        pattern_csv_data = CSVReader.Read("pattern");

        list_patterns = new List<Boss_Status_Pattern>();

        // Each CSV row becomes one list entry, in file order.
        for (int i = 0; i < pattern_csv_data.Count; i++)
        {
            Dictionary<string, object> pattern_row = pattern_csv_data[i];

            Boss_Status_Pattern csv_pat_data = new Boss_Status_Pattern();

            // Each parse throws if its column is missing or the cell is not a number.
            csv_pat_data.no = int.Parse(pattern_row["no"].ToString());
            csv_pat_data.explanation = pattern_row["explanation"].ToString();
            csv_pat_data.pattern_totem_amount = int.Parse(pattern_row["pattern_totem_amount"].ToString());
            // The invariant culture makes a decimal point parse the same under any device locale.
            csv_pat_data.pattern_duration = float.Parse(pattern_row["pattern_duration"].ToString(), CultureInfo.InvariantCulture);

            list_patterns.Add(csv_pat_data);
        }
    }
}
