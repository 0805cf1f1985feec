/*
 * Hands out pooled bullets and sets them up. setBullet takes a player bullet from GameManager's
 * player pool and fills in its damage, attack type, sprite and weapon data. setBossBullet takes a
 * boss bullet from the normal or critical pool, aims it and gives it full health.
 * list_boss_bullets is the set that Check_ActivatedBullet scans and Clear_RemainBossBullets
 * empties.
 */
using System.Collections.Generic;
using UnityEngine;

public class BulletManager : MonoBehaviour
{
    public List<GameObject> list_boss_bullets;
    public bullet_fire Bullet;

    public BossBullet pre_BossBullet;
    public BossBullet pre_BossCriBullet;

    public string[] bullet_names;

    public void Awake()
    {
        // The list is created at Awake, so it starts empty even if one was assigned in the
        // Inspector.
        list_boss_bullets = new List<GameObject>();
    }

    public void Clear_RemainBossBullets()
    {
        // Each bullet is flagged dead and its moving style removed before it goes back to the
        // pool, then the list is emptied so later checks find nothing.
        for (int i = 0; i < list_boss_bullets.Count; i++)
        {
            GameObject temp_go = list_boss_bullets[i];
            temp_go.GetComponent<BossBullet>().Die = true;
            temp_go.GetComponent<BossBullet>().DestroyMovingStyle();
            temp_go.GetComponent<BossBullet>().ReturnToPool();
        }
        list_boss_bullets.Clear();
    }

    public bullet_fire setBullet(Vector3 position, double damage, WeaponeData weapone_data)// 총알을 중심으로 지정된 방향이로 데미지를 가진체 날아감. 반환은 설정을 변경하기 위함.
    {
        // Out-of-range bullet numbers fall back to the last name: with 5 names, both 9 and 0
        // become 5, and the change is written into the passed weapon data.
        if (weapone_data.bullet_no > bullet_names.Length || weapone_data.bullet_no <= 0)
        {
            weapone_data.bullet_no = bullet_names.Length;
        }
        bullet_fire temp_bullet = (bullet_fire)GameManager.instance.PlayerBulletObjectPool.GetObject();
        temp_bullet.transform.position = position;
        temp_bullet.B_Type = (bullet_type)weapone_data.attack_type;
        temp_bullet.abillity_value = weapone_data.attack_type_ability;
        temp_bullet.gameObject.GetComponent<SpriteRenderer>().sprite = SpriteManager.getBulletSprite(weapone_data.bullet_no);
        bullet_fire temp_bf = temp_bullet.gameObject.GetComponent<bullet_fire>();
        // Damage and ori_damage start equal so penetration can later subtract shares of the
        // original, and acc is reset so a reused bullet starts at base speed.
        if (temp_bf)
        {
            temp_bf.damage = damage;
            temp_bf.ori_damage = damage;
            temp_bf.m_weaponeData = weapone_data;
            temp_bf.acc = 0f;
        }
        return temp_bf;
    }

    public bool Check_ActivatedBullet()
    {
        for (int i = 0; i < list_boss_bullets.Count; i++)
        {
            if (list_boss_bullets[i].activeSelf == true) return true;
        }
        return false;
    }

    public BossBullet setBossBullet(Vector3 ori, Vector3 target, double _hp, bool critical) // 총알을 중심으로 지정된 방향이로 데미지를 가진체 날아감. 반환은 설정을 변경하기 위함.
    {
        BossBullet temp_bullet = null;
        if (critical)
        {
            temp_bullet = (BossBullet)GameManager.instance.BossCriticalObjectPool.GetObject();
        }
        else
        {
            temp_bullet = (BossBullet)GameManager.instance.BossBulletObjectPool.GetObject();
        }

        temp_bullet.transform.position = ori;
        temp_bullet.init();
        Vector3 temp_dir = target - ori;
        temp_dir.Normalize();
        temp_bullet.HP_MAX = _hp;
        temp_bullet.HP = _hp;
        temp_bullet.direction = temp_dir;
        temp_bullet.UpdateHealthBarUi();

        return temp_bullet;
    }
}
