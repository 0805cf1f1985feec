/*
 * Formats doubles as short display strings: a truncated percentage, or, from 100 upward, the
 * leading digits plus a letter suffix where each letter step is a factor of 100. The two ABC
 * formatters share the same digit grouping, and only one of them keeps two decimals.
 */
using UnityEngine;
using UnityEngine.UI;
public class NumberChanger : MonoBehaviour
{
    /// <summary>
    /// Index is the number of hidden two-digit groups, and index 0 adds no suffix.
    /// </summary>
    static string[] char_unit = new string[] { "", "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O", "P", "Q", "R", "S", "T", "U", "V", "W", "X", "Y", "Z" };



    public static string Get_Percentage_number(double number)
    {
        // Casting truncates, so 0.256 gives "25%".
        return ((int)(number * 100)) + "%";
    }

    public static string Get_ABC_number_no_Point(double number)
    {
        // Below 100 the value is cut, not rounded, to two decimals: 12.345 gives "12.34".
        if (number < 100)
        {
            number = number * 100;
            return (System.Math.Truncate(number) / 100).ToString();
        }

        string digits = number.ToString("F0");

        string returnvalue = string.Empty;

        int numberLength = digits.Length;
        int mod = 0;
        int count = 2;
        // mod counts the hidden two-digit groups and remain marks the first digit kept. For 12345,
        // mod is 2 and remain is 5, giving "1B"; 1234 gives "12A".
        mod = (numberLength - 1) / 2;
        int remain = 1 + (mod) * 2;

        for (int i = 0; i < numberLength; i++)
        {
            int digitsLeft = numberLength - i;
            if (digitsLeft >= remain)
            {
                if (digitsLeft == remain - 1)
                {
                    returnvalue += ".";
                }
                returnvalue += digits[i];
            }
        }

        returnvalue += char_unit[mod];
        return returnvalue;
    }

    static System.Text.StringBuilder sb = new System.Text.StringBuilder();

    public static string Get_ABC_number(double number)
    {
        sb.Remove(0, sb.Length);

        if (number < 100)
        {
            number = number * 100;
            sb.Append(System.Math.Truncate(number) / 100);
            return (System.Math.Truncate(number) / 100).ToString();
        }

        string digits = number.ToString("F0");

        int numberLength = digits.Length;
        int mod = 0;
        int count = 2;
        mod = (numberLength - 1) / 2;
        int remain = 1 + (mod) * 2;

        for (int i = 0; i < numberLength; i++)
        {
            int digitsLeft = numberLength - i;
            // Keeps two more digits after a point: 12345 gives "1.23B" and 1234 gives "12.34A".
            if (digitsLeft >= remain - 2)
            {
                if (digitsLeft == remain - 1)
                {
                    sb.Append(".");
                }
                sb.Append(digits[i]);
            }
        }
        sb.Append(char_unit[mod]);
        return sb.ToString();
    }

}
