/// <summary>
/// using_device is 0, and the others follow as 1 and 2.
/// </summary>
public enum option_warning_tag
{
    using_device = 0,  // 다른 기기로 이미 사용한 계정정보.
    not_code_match,    // 매치된 코드 , id가 없을때.
    no_exist_id
}
