/*
 * Serializable record of one boss pattern; PatternManager fills the first four fields from CSV,
 * and the counter and die flag keep their defaults.
 */
using UnityEngine;
[System.Serializable]
public class Boss_Status_Pattern
{
    public int no;
    public string explanation;
    public int pattern_totem_amount;
    public float pattern_duration;
    public float pattern_duration_counter = 0;
    public bool die = false;
}
