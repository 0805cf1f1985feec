using UnityEngine;

//해킹 효과 테스트 및 도트데미지 계산용 클래스
public struct Elec_EffectData
{
    /// <summary>
    /// A struct, so each copy is independent; changing one leaves others unchanged.
    /// </summary>
    public Vector3 _centerPos;
    public float _Angle;

   
}
