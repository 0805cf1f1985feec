/// <summary>
/// Bullet kinds: empty is 0, then normal through aiming run 1 to 5.
/// </summary>
public enum bullet_type
{
    empty = 0,
    normal,
    shotgun,
    penetrate,
    explosion,
    aiming,
}
