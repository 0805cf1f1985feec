/*
 * Holds a weapon's spec and its attack-type entries. Each WeaponeAttackTypeData pairs a type
 * number with a value, and isHaveThisAttackType looks one up. Weapone.FireBullet uses the value of
 * type 2 as its bullet count and the presence of type 5 to switch bullets to homing movement. Copy
 * builds a new WeaponeData field by field.
 */
using System.Collections.Generic;
using UnityEngine;

public class WeaponeAttackTypeData
{
    public int typeNumber;
    /// <summary>
    /// Its meaning depends on typeNumber; for type 2 it is cast to int and used as a bullet count.
    /// </summary>
    public float typeValue;
}

public class WeaponeData
{
    public int no;
    public int type;
    public string weapone_name;
    public float damage;  // 웨폰 공격력
    public int touch_count;  // 터치 카운트
    public float cri_percent; // 크리티컬
    public float cri_damage;
    public float all_attack_incresement;  // 전체 데미지
    public int multiple_hit;  // 몇번 타격하는지
    public int weapone_set_number;  // 웨폰 세트 넘버
    public int attack_type;  // 무기 공격 타입입니다.
    public int bullet_no;   // 총알 몇개나오는지
    public float bullet_scale;  // 총알 사이즈
    public float bullet_speed;  // 총알 스피드
    public int fire_effect_type;  // 총알 파이어 이펙트
    public int hit_effect_type;   // 총알 파열 이펙트
    public float attack_type_ability;  // 공격타입이 각각 하는 일
    public int attack_sound_number;  // 총알 소리
    public int hit_sound_number;  // 총알 히트 소리
    public int ui_order_number;  // 무기의 순서 번호 팝업 itemBox 에 순서
    public float grade_up_gold;
    public float grade_up_jewel;
    public float grade_up_buff;
    public List<WeaponeAttackTypeData> list_attack_types;

	//추가 계산값
	public float	cal_grade_plus_percent;
	public float	cal_set_plus_percent;
	public float	cal_gear_plus_percent;
	// 전기 기어 전용
	public ElecGearSpec _ElecGearSpec;
	/// <summary>
	/// Like _ElecGearSpec, null means the weapon has none of this gear, and Weapone then skips the
	/// matching roll.
	/// </summary>
	public LuckyGearSpec _LuckyGearSpec;

    // 동일웨폰 장착 갯수
    public int Set_Weapone_Equipt_Count;

    public  WeaponeData()
    {            
    }

    /// <summary>
    /// Value fields are copied one at a time into a new instance, so later changes to the copy's
    /// numbers leave the source unchanged.
    /// </summary>
    public WeaponeData Copy()
    {
        WeaponeData instance = new WeaponeData();
        
        instance.no = this.no;
        instance.type = this.type;
        instance.weapone_name = this.weapone_name;
        instance.damage = this.damage;
        instance.touch_count = this.touch_count;
        instance.cri_percent = this.cri_percent;
        instance.cri_damage = this.cri_damage;
        instance.all_attack_incresement = this.all_attack_incresement;
        instance.multiple_hit = this.multiple_hit;
        instance.weapone_set_number = this.weapone_set_number;
        instance.attack_type = this.attack_type;
        instance.bullet_no = this.bullet_no;
        instance.bullet_scale = this.bullet_scale;
        instance.bullet_speed = this.bullet_speed;
        instance.fire_effect_type = this.fire_effect_type;
        instance.hit_effect_type = this.hit_effect_type;
        instance.attack_type_ability = this.attack_type_ability;
        instance.attack_sound_number = this.attack_sound_number;
        instance.hit_sound_number = this.hit_sound_number;
        instance.ui_order_number = this.ui_order_number;
        instance.grade_up_gold = this.grade_up_gold;
        instance.grade_up_jewel = this.grade_up_jewel;
        instance.grade_up_buff = this.grade_up_buff;
        instance.Set_Weapone_Equipt_Count = this.Set_Weapone_Equipt_Count;
        instance.list_attack_types = new List<WeaponeAttackTypeData>();


		instance.cal_grade_plus_percent = this.cal_grade_plus_percent;
		instance.cal_set_plus_percent = this.cal_set_plus_percent;
		instance.cal_gear_plus_percent = this.cal_gear_plus_percent;

		instance._ElecGearSpec = this._ElecGearSpec;
		instance._LuckyGearSpec = this._LuckyGearSpec;


        return instance;
    }

    /// <summary>
    /// Linear scan that returns the first entry with the given typeNumber, or null;
    /// list_attack_types must be non-null.
    /// </summary>
    public WeaponeAttackTypeData isHaveThisAttackType(int type)
    {
        for (int i = 0; i < this.list_attack_types.Count; i++)
        {
            WeaponeAttackTypeData attack_type_data = this.list_attack_types[i];
            if (attack_type_data.typeNumber == type)
            {
                return attack_type_data;
            }
        }
        return null;
    }

}
