/// <summary>
/// Gift kinds: empty 0, gold 1, jewel 2, then weapone through drilldrone 3 to 6.
/// </summary>
public enum gift_type
{
    empty = 0,
    gold = 1,
    jewel = 2,
    weapone,
    gear,
    potion,
    drilldrone,
}
