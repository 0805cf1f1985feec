/// <summary>
/// Quest reward kinds: none 0, jewel 1, then weapone through ticket 2 to 7.
/// </summary>
public enum quest_reward_type
{
    none = 0,
    jewel =1,
    weapone,
    potion,
    drill_drone_test,
    gear,
    gold,
    ticket,
    
}
