/// <summary>
/// Two boss bullet movement kinds: straight is 0 and crazy_guide is 1.
/// </summary>
public enum boss_bullet_move_type
{
    straight,
    crazy_guide,
}
