/// <summary>
/// Plain data record for one dungeon: its hp, time, jewel cost, gold reward and ticket, the boss's
/// attack and movement stats, a pattern number, and drop and attack-pattern fields kept as strings.
/// </summary>
public class dungeon
{
    public int no = 0;
    public string name = null;
    public double hp = 0;
    public float time = 0;
    public string drop_numbers = null;
    public float need_jewel = 0;
    public float reward_gold = 0;
    public int ticket = 0;

    public double attack_damage = 0;
    public float attack_speed = 0;
    public int attack_amount = 0;
    public float critical_percent = 0; //치명타 발동 퍼센트 
    public float moving_speed = 0;
    public int pattern_number = 0;
    public int appear_stage = 0;

    public float pumping_spec = 0;
    public float pumping_spec_gold = 0;
    public string attack_pattern_number = null;
}
