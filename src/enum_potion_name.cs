/// <summary>
/// Potion names numbered from 0: attack potion, money potion, then hyper potion.
/// </summary>
public enum enum_potion_name
{
    attack_potion = 0,
    money_potion,
    hyper_potion,
}
