/// <summary>
/// Ten upgrade tags with fixed values 0 to 9, covering attack, critical, fever and potions.
/// </summary>
public enum UpgradeTag
{
    attack = 0,
    cri_percent = 1,
    cri_damage_percent = 2,
    auto_touch_speed = 3,
    double_touch_percent = 4,
    fever_attack_dmg_percent = 5,
    fever_time = 6,
    potion_attack = 7,
    potion_hyper = 8,
    potion_gold = 9,
}
