//세트별 마지막 단계 조건
public class WeaponeSetMaxConditionData
{
    /// <summary>
    /// max_SetCondition holds the set_condition from the set's last row.
    /// </summary>
    public int setNumber;
    public int max_SetCondition;
}
