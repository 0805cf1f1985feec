/*
 * Drives one drill drone: it steers toward the nearest monster, moves along that heading each
 * frame and deals area damage through MonsterManager on a fixed interval. setSpec loads the
 * drone's stats from the DrillDroneManager CSV row for its level. Levels 3 and 4 also run a loop
 * that spawns two level-1 drones every summon_Term seconds, and DieTimer destroys each of them
 * after dieTime. Awake already applies level 3, so each later setSpec call first stops the summon
 * loop and then restarts it only for levels 3 and 4.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DrillDrone : MonoBehaviour
{
    float tracingTime_Timer = 0.0f;
    float tracingTime = 0.025f;

    float attackSpeed_Timer = 0.0f;
    float attackSpeed = 0.15f;

    float moveSpeed = 10.0f;
    float radious = 100.0f;
    double damage = 1.5;

    bool attackOn = true;

    public float dieTime = 4.0f;

    Vector2 _dir;

    [HideInInspector]
    public GameObject prefab_DrillDrone;

    public int drill_level;
    DrillDroneCSV _DrillDrone_csvData;

    Animator animator;

    public float summon_Term = 7.0f;

    // Use this for initialization
    void Awake()
    {
        animator = GetComponent<Animator>();
        setSpec(3);
    }

    IEnumerator DieTimer()
    {
        yield return new WaitForSeconds(dieTime);
        Destroy(this.gameObject);
    }

    IEnumerator summonBaby()
    {
        while(true)
        {
            yield return new WaitForSeconds(summon_Term);
            for(int i =0; i < 2; i ++)
            {
                // Babies are cloned from prefab_DrillDrone, which setDrillDrone fills in just
                // after setSpec; the first wait of summon_Term seconds comes before this line, so
                // the field is set by then.
                GameObject babyDrone = Instantiate(prefab_DrillDrone);
                babyDrone.AddComponent<DrillDrone>();
                babyDrone.GetComponent<DrillDrone>().setSpec(1);
                babyDrone.GetComponent<DrillDrone>().StartCoroutine("DieTimer");
            }
            
        }
    }

    // Update is called once per frame
    void Update()
    {
        tracingTime_Timer += Time.deltaTime;
        // Retargeting runs once more than 0.025 seconds have built up, and at most once per frame.
        if (tracingTime_Timer > tracingTime)
        {
            tracingTime_Timer = 0.0f;
            setTargetDir();
        }

        // Movement is scaled by Time.deltaTime, so moveSpeed is in world units per second along
        // the unit heading.
        Vector3 tempPos = new Vector3(transform.position.x + moveSpeed * _dir.x * Time.deltaTime, transform.position.y + moveSpeed * _dir.y * Time.deltaTime, transform.position.z);
        transform.position = tempPos;

        attackSpeed_Timer += Time.deltaTime;

        // The timer is cleared before the popup check, so while a popup is open each due attack is
        // dropped rather than held until the popup closes.
        if (attackSpeed < attackSpeed_Timer)
        {
            attackSpeed_Timer = 0.0f;


            if (GameManager.instance.uiManager.IsPopupOn())
                return;

            GameManager.instance.GetComponent<MonsterManager>().RangeAttackByDrillDrone(transform.position, damage * GameManager.instance.player.GET_SUM_DMG, radious, false, drill_level);
        }
    }

    public void setTargetDir()
    {
        Vector3 closestMonsterPos = GameManager.instance.GetComponent<MonsterManager>().getNearestMonsterPosition(this.gameObject.transform.position);
        Vector3 drill_drone_pos = this.gameObject.transform.position;

        // If the nearest monster sits exactly on the drone, Normalize leaves a zero vector and the
        // drone stands still until the next retarget.
        Vector3 dir_vec = closestMonsterPos - drill_drone_pos;
        dir_vec.Normalize();

        _dir = dir_vec;

        // Turns the sprite so its axis faces the heading: for a target straight up, Atan2 gives 90
        // degrees, so levels 1 and 2 end at 0 and levels 3 and 4 at 90.
        float adjAngle = -90f;
        if (drill_level == 3 || drill_level == 4)
            adjAngle += 90;

        float angle = Mathf.Atan2(dir_vec.y, dir_vec.x) * Mathf.Rad2Deg + adjAngle;
        transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
    }

    public void setSpec(int p_drill_level)
    {
        drill_level = p_drill_level;
        _DrillDrone_csvData = GameManager.instance.GetComponent<DrillDroneManager>().getDrillDroneCSV_Data(drill_level);
        StopCoroutine("summonBaby");

        damage = _DrillDrone_csvData.attack_damage;
        moveSpeed = _DrillDrone_csvData.moving_speed;
        radious = _DrillDrone_csvData.attack_radious;

        if(drill_level == 3)
        {
            StartCoroutine("summonBaby");
        }

        if(drill_level == 4)
        {
            StartCoroutine("summonBaby");
        }
    }

}
