/*
 * Loads the rows of the "formula" CSV into FormulaData at Awake and evaluates them by formula
 * number in getCalValue, which picks either an exponential or a summed polynomial form.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class FormulaData
{
    public int no;


    public double init_value;
    public double start_increase;
    public double increase;
    public double weight;
    public string purpose;
}

public class FormulaManager : MonoBehaviour
{
    public List<Dictionary<string, object >> formula_csv_data;
    public List<FormulaData> list_FormulaData;
    // Use this for initialization
    void Awake()
    {
        setting_FormulaData();
    }

    /// <summary>
    /// Indexes by row position (number minus 1), not by the no column, so rows must run from 1 in
    /// order for the two to match; 0 or a number past the count throws.
    /// </summary>
    public FormulaData GetFormulaData(int FormulaNumber)
    {
        return list_FormulaData[FormulaNumber - 1];
    }

    /// <summary>
    /// Formulas 7 and above, except 11, return increase raised to X_Factor in float precision, e.g.
    /// increase 1.1 with X_Factor 2 gives about 1.21. All others use n = X_Factor + 1: init +
    /// increase·weight·(1²+…+n²) + increase·(1+…+n) + start_increase·n. For X_Factor 0, n is 1 and
    /// the result is init + increase·weight + increase + start_increase.
    /// </summary>
    public double getCalValue(int formulaNumber , int X_Factor)
    {
        double return_value = 0;
        X_Factor++;

        FormulaData formulaData = GetFormulaData(formulaNumber);	

        if (formulaNumber >= 7 && formulaNumber != 11)
        {
            X_Factor--;
            return_value = Mathf.Pow((float)formulaData.increase , (float)X_Factor);
        }
        else
        {
            double n = X_Factor;
            return_value = formulaData.init_value + (formulaData.increase * formulaData.weight) * ((n * (n + 1) * (2 * n + 1))/ 6) + (formulaData.increase * (n * (n + 1)) / 2) + (formulaData.start_increase * n) ;
        }
        return return_value;
    }

    public void setting_FormulaData()
    {
        formula_csv_data = CSVReader.Read("formula");

        list_FormulaData = new List<FormulaData>();

        for (int i = 0; i < formula_csv_data.Count; i++)
        {
            Dictionary<string, object> tempData = formula_csv_data[i];
            FormulaData temp = new FormulaData();

            temp.no = int.Parse(tempData["no"].ToString());
            // float.Parse keeps float precision before widening to double.
            temp.init_value = float.Parse(tempData["init_value"].ToString(), CultureInfo.InvariantCulture);
            temp.start_increase = float.Parse(tempData["start_increase"].ToString(), CultureInfo.InvariantCulture);
            temp.increase = float.Parse(tempData["increase"].ToString(), CultureInfo.InvariantCulture);
            temp.weight = float.Parse(tempData["weight"].ToString(), CultureInfo.InvariantCulture);
            temp.purpose = tempData["purpose"].ToString();
            

            list_FormulaData.Add(temp);
        }
    }
}
