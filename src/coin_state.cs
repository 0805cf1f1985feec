/// <summary>
/// Three coin states, ready, forced and returning, valued 0 to 2.
/// </summary>
public enum coin_state
{
    ready,
    forced,
    returning
}
