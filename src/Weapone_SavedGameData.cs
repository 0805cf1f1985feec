/*
 * Save record for one weapon: ownership, current and best grade, and an amount kept between 0 and
 * 100.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class Weapone_SavedGameData
{
    public int weapone_number;
    public bool isGet;
    public int weapone_grade_number;
    public int weapone_best_grade_number;
    public int amount;

    public Weapone_SavedGameData()
    {
        this.weapone_best_grade_number = 0;
    }

    /// <summary>
    /// Sets the current grade and raises the best only when it is exceeded; grade 3 after a best of
    /// 5 leaves the best at 5. Always returns true.
    /// </summary>
    public bool Update_WeaponeGradeData(int weaponeGrade)
    {
        this.weapone_grade_number = weaponeGrade;
        if (this.weapone_grade_number > this.weapone_best_grade_number)
        {
            this.weapone_best_grade_number = this.weapone_grade_number;
        }

        return true;
    }

    public bool Update_WeaponeAmount(bool up)
    {

        if (up)
        {
			// Increments only below 100, so 99 becomes 100 and a further call returns false; a
			// decrement stops at 0.
			if( 100 > this.amount)
			{
				this.amount++;
				return true;
			}
			return false;
        }
        else
        {
            if (this.amount > 0)
			{                
				this.amount--;
            	return true;
			}
        }

        return false;

    }
}
