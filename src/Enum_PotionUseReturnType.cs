/// <summary>
/// Members take the values 0, 1 and 2 in declaration order.
/// </summary>
public enum Enum_PotionUseReturnType
{
    active,         //성공
    use_complete,      //헤당물약 사용
    no_have         //보유하지 않음. 
}
