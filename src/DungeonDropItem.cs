/*
 * Plain data holder for one drop entry, with a weapon number, a percent and a level limit, all set
 * only through the constructor.
 */
using UnityEngine;

public class DungeonDropItem
{
    public int weaponeNumber;
    public float percent;
    public int level_limit;
    public DungeonDropItem(int p_weaponeNumber, float p_percent, int p_level_limit)
    {
        weaponeNumber = p_weaponeNumber;
        percent = p_percent;
        level_limit = p_level_limit;

    }
}
