//무기 세트효과 데이터
public class WeaponeSetEffectData
{
    public int no;
    public int set_number;
    public float set_attack_damage;
    public float set_crt_percent;
    public float set_crt_damage;
    public int multiple_hit;
    /// <summary>
    /// Number of set weapons required; the set manager matches it exactly against counts.
    /// </summary>
    public int set_condition;
    public string set_name;
}
