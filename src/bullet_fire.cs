/*
 * Holds a player bullet's combat state and hit handling. BulletManager.setBullet fills in damage
 * and weapon data. check_Critical_Avail turns damage into critified_damage, which getDamage and
 * floatingDamageFont then report. onHitComplete spawns the hit effect and sound and decides
 * whether the bullet returns to the pool or keeps going with less damage. Die marks a bullet
 * already returned, so onHitComplete and OnBecameInvisible do nothing a second time.
 */
using UnityEngine;

public class bullet_fire : FontPooledObject
{
    public double ori_damage;
    public int DieEffect_number;
    public bool m_Critical_Mode = false;
    public int m_MultipleHitCount = 0;
    public bool m_fever_mode = false;
    public bool m_luckyMode = false;
    private bullet_type _type;

    public Vector2 move_dir;
    public float abillity_value;
    public Rigidbody2D rb2d;
    public Vector2 direction = Vector2.right;
    public float acc = 1f;
    public double damage = 1d; // 총알 피해량
    public double critified_damage=1d;
    public float m_weapone_critical_percent = 0f;
    public WeaponeData m_weaponeData;
    public bool Die = false; // 어떠한 효과를 가져서 소멸해야 하는가
    public int die_SoundNumber;

    #region Base
    public bullet_type B_Type // bullet type
    {
        get
        {
            return _type;
        }
        set
        {
            _type = value;
        }
    }
    #endregion
    #region Function && Method
    // Start is called before the first frame update
    void Start()
    {
        rb2d = GetComponent<Rigidbody2D>();
    }

    public bool check_Critical_Avail()
    {
        // Starting from the plain damage means a failed roll still reports base damage through
        // getDamage.
        critified_damage = damage;
        m_Critical_Mode = false;
        // The gate adds only the weapon and player chances, while the potion bonus counts only in
        // the roll, so it cannot give a crit when both are zero.
        if ((m_weapone_critical_percent + GameManager.instance.player.critical_percent) != 0)
        {
            float probability = Random.Range(0.0f, 1.0f);
            if (probability <= (m_weapone_critical_percent + GameManager.instance.player.critical_percent + GameManager.instance.potionManager.m_cri_pumping))
            {
                // Example: damage 100 with cri_damage 0.5 and player critical_dmg_percent 0.5
                // gives 100 + 100 × 1.0 = 200.
                critified_damage += (critified_damage * (m_weaponeData.cri_damage + GameManager.instance.player.critical_dmg_percent));
                m_Critical_Mode = true;
                return m_Critical_Mode;
            }
        }
        m_Critical_Mode = false;
        return m_Critical_Mode;
    }

    public float getBulletSpeed()
    {
        if (m_fever_mode == true)
        {
            // Fever makes bullets 70% faster, e.g. speed 10 becomes 17.
            return m_weaponeData.bullet_speed * 1.7f;
        }
        else
        {
            return m_weaponeData.bullet_speed;
        }
    }

    public double getDamage() // 총알 데미지 구하기.
    {
        return critified_damage;
    }

    /// <summary>
    /// Only sets the flag; critified_damage is left as it is.
    /// </summary>
    public void SetCriticalMode()
    {
        m_Critical_Mode = true;
    }

    public void floatingDamageFont(GameObject _hitObject)
    {
        if (m_Critical_Mode)
        {
            FloatingTextController.CreateCriticalFloatingText(NumberChanger.Get_ABC_number(critified_damage),
                                                                _hitObject.transform);
        }
        else
        {
            FloatingTextController.CreateFloatingText(NumberChanger.Get_ABC_number(critified_damage),
                                                                _hitObject.transform);
        }
    }

    public void onHitComplete(GameObject _hitObject)
    {
        // A bullet already returned to the pool ignores further hits.
        if (Die == true) return;

        GameObject hit_effect;
        if (m_luckyMode == false)
        {
            hit_effect = GameManager.instance.effectManager.setEffect(DieEffect_number, gameObject.transform.position);
        }
        else //럭키샷 이펙트
        {
            hit_effect = GameManager.instance.effectManager.set_LuckyStrike_Effect(gameObject.transform.position);
        }

        if (m_fever_mode == true)
        {
            hit_effect.transform.localScale *= 1.5f;
        }
        //Effect 생성하기.
        SoundManager.PlayWeaponeFireSound(die_SoundNumber);
        //무기로 데미지를 입히고 난 후의 후처리...

        WeaponeAttackTypeData penetrate_type = m_weaponeData.isHaveThisAttackType(3);
        // Without attack type 3 the bullet ends on its first hit, after a ranged attack at the hit
        // point if it has attack type 4.
        if (penetrate_type == null) // 총알 두개가 겹쳐지더라도 한시점에서만 있으면 끝나니깐 그 이후는 null로 넘어감.
        {
            WeaponeAttackTypeData poison_type = m_weaponeData.isHaveThisAttackType(4);
            if (poison_type != null)
            { //독 속성총이라면 불타는 독총알을 발사함.
                GameManager.instance.GetComponent<MonsterManager>().RangeAttackByPoint(_hitObject, this.transform.position, critified_damage, poison_type.typeValue);
            }
            //방사 데미지 주기.
            Die = true;
            ReturnToPool();
        }
        else
        {
            float penetrate_damage_share = penetrate_type.typeValue;
            // Each hit removes typeValue of the original damage: with ori_damage 100 and typeValue
            // 0.25, damage goes 75, 50, 25, 0 and the bullet returns on the fourth hit;
            // critified_damage is not recalculated here.
            damage -= (ori_damage * penetrate_damage_share);
            if (damage <= 0)
            {
                damage = 0f;
                Die = true;
                ReturnToPool();
            }
        }
    }
    private void OnBecameInvisible()
    {
        // Leaving every camera's view returns a live bullet to the pool once.
        if (Die == false)
        {
            Die = true;
            ReturnToPool();
        }
    }
    #endregion
}
