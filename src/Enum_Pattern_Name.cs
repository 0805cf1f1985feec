/// <summary>
/// Members after Attack_Twice take 2 onward by order; insertions renumber them.
/// </summary>
public enum Enum_Pattern_Name
{
    empty = 0,//지우지말것.

    Attack_Twice =1,//공격력 2배
    Reflect_Attack,//첫닿기 공격 반사 대미지 20%  발사체 20적용
    Health_Recover,//닿기를 통해 직접공격력의 50% 생명력 회복.
    Damage_Reduce,//몬스터의 모든 데미지 감소량 2배
    Immortal,//사망안되는 버프 추가( 대미지가 0이 되도록  Protected  변수 true)
    Attack_AttackSpeedTwice,//무기공격력 상승 , 무기스피드 상승.
    BigBulletFire //특수스킬 활성화.
}
