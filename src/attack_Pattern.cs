/// <summary>
/// Attack pattern codes: none is 0, then straight through shotgun run 1 to 5.
/// </summary>
public enum attack_Pattern
{
    //없음 직진
    none = 0,
    straight,
    radial,
    hack,
    guide,
    shotgun
}
