/// <summary>
/// Gear special effect codes; WeaponeManager compares gear special_type with elec and lucky.
/// </summary>
public enum Gear_Special_Type
{
    none = 0,
    elec = 1 ,
    lucky =2
}
