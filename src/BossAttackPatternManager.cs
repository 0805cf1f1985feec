using UnityEngine;

/// <summary>
/// Inspector settings for boss bullet patterns. This class holds data only and has no behaviour.
/// </summary>
public class BossAttackPatternManager : MonoBehaviour
{
    [Header("일자 패턴")]
    public int AttackPatternStraight_bullet_amount; //일직선으로 날라갈 총알개수.
    public float AttackPatternStraight_fire_term; //일직선으로 쏘는 텀.
    public int AttackPatternStraight_level_increase_amount; //일직선으로 날라갈 총알개수가 레벨에 따라 증가하는 양.

    [Header("회전 패턴")]
    public int AttackPatternRadial_bullet_amount; // 일정 텀을 두고 회전하며 날라갈 총알개수.
    public int AttackPatternRadial_level_increase_amount; //회전할때 날라갈 총 탄환의 개수에 대한 레벨 보너스.

    [Header("핵 패턴")]
    public int AttackPatternHack_bullet_amount;
    public float AttackPatternHack_radious_distance;
    public int AttackPatternHack_hack_amount;
    public float AttackPatternHack_fire_term;
    public int AttackPatternHack_level_increase_amount;

    [Header("유도 패턴")]
    public int AttackPatternGuide_bullet_amount;
    public float AttackPatternGuide_fire_term;
    public int AttackPatternGuide_level_increase_amount;

    [Header("산탄 패턴")]
    public int AttackPatternShotGun_bullet_amount;
    public float AttackPatternShotGun_fire_term;
    public int AttackPatternShotGun_level_increase_amount;

    [Header("패턴의 경우 레벨이 올라갈때마다 탄속이 30%씩 상승되어진다.")]
    public float speed_up_percent_by_level = 0.1f; //레벨이 5개 상승해봐야 탄속은 50% 증가하는 메리트가 있기에 Monster 본체가 빠를경우 통상공격의 경우 활용하긴 힘들다.

    [Header("보스몬스터 탄환 체력")]
    public float bullet_health_percent = 0.05f;
}
