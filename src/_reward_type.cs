/// <summary>
/// Reward kinds with fixed codes: none 0, money 1, jewel 2.
/// </summary>
public enum _reward_type
{
    none = 0,
    money = 1,
    jewel = 2
}
