/// <summary>
/// Ten gear spec kinds whose names match the gear bonus fields WeaponeManager applies.
/// </summary>
public enum GearSpecType
{
    attack_increase ,
    critical_percent_increase ,
    critical_damage_increase ,
    multi_hit_increase ,
    touch_count_decrease ,
    bullet_speed_increase ,
    attack_type_plus ,
    attack_type_plus_ability ,
    special_type ,
    special_ability
}
