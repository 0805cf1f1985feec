//세트별 보유 무기 갯수
public class WeaponeSetCount
{
    /// <summary>
    /// set_item_count starts at 0 and is raised on each push.
    /// </summary>
    public int setNumber;
    public int set_item_count;
}
