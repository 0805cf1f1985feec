/*
 * Boss projectiles that the player can shoot down: each BossBullet holds HP, a health bar and a
 * speed, while a separately attached mover component (straight or erratic homing) reads that speed
 * and direction every frame. A bullet leaves play when player hits drop its HP to zero, when it
 * touches the player, or when it leaves the camera view; each route removes it from the bullet
 * manager's list, destroys its mover components and returns it to the pool. init resets speed,
 * acceleration and Die for reuse.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BossBullet : FontPooledObject
{
    public Vector3 direction = Vector3.right;     // 기본적으로 정면 방향(오른쪽)을 향한다
    private double _hp = 1;
    public double HP_MAX = 0;
    public float speed = 1f;
    public float ori_speed;
    /// <summary>
    /// Added to speed by both movers; BossBullet_CrazyGuide raises it every frame, and init puts it
    /// back to 1.
    /// </summary>
    public float acc = 1f;      // 가속도

    public int DieEffect_number;

    // Used for Critical Mode
    public bool m_Critical_Mode = false;
    public UnityEngine.UI.Image img_healthBar;
    public bool Die;
    public Vector3 Ori_Scale;

    // Used in Speed Mode
    public Rigidbody2D rb2d;

    public double HP
    {
        get
        {
            return _hp;

        }
        set
        {
            _hp = value;
        }
    }
    private void Awake()
    {
        // Captured once so init can undo the multiplication done by Update_SpeedByLevel on a
        // reused bullet.
        ori_speed = speed;
        Ori_Scale = transform.localScale;

        // In Speed Mode, these are needed
        rb2d = GetComponent<Rigidbody2D>();

        // In Critical Mode, these are needed
        img_healthBar.gameObject.SetActive(false);
    }

    public void UpdateHealthBarUi()
    {
        // Division is done in double before narrowing; HP 30 of HP_MAX 120 gives a fill of 0.25.
        float fillAmount = (float)(HP / HP_MAX);

        img_healthBar.fillAmount = fillAmount;
    }

    public void DeleteFromList()
    {
        GameManager.instance.bulletManager.list_boss_bullets.Remove(gameObject);
    }
    /// <summary>
    /// The Die guard makes hits after death do nothing, which also ends the multi-hit loop in
    /// OnTriggerEnter2D.
    /// </summary>
    public void onHit(double damage)
    {
        if (Die)
        {
            return;
        }

        HP -= damage;

        if (HP <= 0)
        {
            // Set before Clear so the multi-hit loop and OnBecameInvisible see the bullet as
            // already released.
            Die = true;

            // First, show the bullet's DieEffect
            GameManager.instance.effectManager.setExplodedSprite(gameObject);

            // Second, delete the bullet from List
            Clear();
        }
        else
        {
            UpdateHealthBarUi();
        }
    }
    public void Clear()
    {
        // Delete from list
        DeleteFromList();

        DestroyMovingStyle();

        // Return to Pool
        ReturnToPool();
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Bullet") // player's bullet
        {
            bullet_fire the_bullet = collision.gameObject.GetComponent<bullet_fire>();

            if (the_bullet)
            {
                // Each multi-hit repeats the critical roll and damage until the bullet dies.
                for (int i = 0; i < the_bullet.m_MultipleHitCount && !Die; i++)
                {
                    the_bullet.check_Critical_Avail();

                    onHit(the_bullet.getDamage());

                    // Increase MP
                    the_bullet.onHitComplete(gameObject);
                }
            }
        }
        else if (collision.tag == "Player") // Boss Bullet hits the player
        {
            // Increase boss timer
            GameManager.instance.stageManager.Increase_boss_timer_ByAttack();

            // Delete from ManageList
            DeleteFromList();

            // Marking the bullet dead stops BossBullet_MoveStraight and keeps OnBecameInvisible
            // from releasing it a second time.
            Die = true;

            // delete moving style
            DestroyMovingStyle();

            // Return to Pool
            ReturnToPool();
        }
    }

    public void DestroyMovingStyle()
    {
        // Movers are attached per shot, so both are removed on release to keep a pooled bullet
        // from carrying an old movement style.
        Destroy(gameObject.GetComponent<BossBullet_MoveStraight>());
        Destroy(gameObject.GetComponent<BossBullet_CrazyGuide>());
    }

// Pool
    public void init()
    {
        speed = ori_speed;
        Die = false;
    
        acc = 1;

        UpdateHealthBarUi();
    }

    public void Update_SpeedByLevel(int level)
    {
        // Multiplies the current speed, so it should follow init; level 3 with
        // speed_up_percent_by_level 0.1 gives 1 + 2 × 0.1 = ×1.2, and level 1 leaves speed
        // unchanged.
        speed *= (1f + ((level-1) * GameManager.instance.bossAttackPatternManager.speed_up_percent_by_level));
    }

    private void OnBecameInvisible()
    {
         if(Die == false)
        {
            // Delete from Manage List
            DeleteFromList();
            Die = true;

            DestroyMovingStyle();

            // Return to Pool
            ReturnToPool();
           
        }
    }
}

public class BossBullet_MoveStraight : MonoBehaviour
{
    BossBullet _bossBullet;

    public void setBullet(BossBullet p_bossBullet)
    {
        _bossBullet = p_bossBullet;
    }

    void Update()
    {
        if(_bossBullet != null)
        {
            if (!_bossBullet.Die)
            {
                // Moves by (speed + acc) along direction each second; speed 1 and acc 1 heading
                // right advance 2 units per second.
                Vector3 position = new Vector3(transform.position.x + (_bossBullet.speed + _bossBullet.acc) * _bossBullet.direction.x * Time.deltaTime,
                transform.position.y + (_bossBullet.speed + _bossBullet.acc) * _bossBullet.direction.y * Time.deltaTime, transform.position.z);

                transform.position = position;
            }
        }
    }
}

public class BossBullet_CrazyGuide : MonoBehaviour
{
    BossBullet _bossBullet;

    Vector3 m_move_dir; // directions
    public float normalMovingTime = 0.15f;   // 사용자의 방향으로 가는 확률은, 70%?
    public float normalMovingTime_Counter = 0f;

    public float crazyMovingTime = 0.12f;
    public float crazyMovingTime_Counter = 0f;

    public void setBullet(BossBullet p_bossBullet)
    {
        _bossBullet = p_bossBullet;
    }

    /// <summary>
    /// Relies on setBullet having been called before this first frame; the first leg always aims at
    /// the player.
    /// </summary>
    private void Start()
    {
        m_move_dir = _bossBullet.direction;
     
        StartCoroutine("MoveNormal");
    }
    void Update()
    {
       

        Vector3 position = new Vector3(
            transform.position.x + (_bossBullet.speed + _bossBullet.acc) * m_move_dir.x * Time.deltaTime,
            transform.position.y + (_bossBullet.speed + _bossBullet.acc) * m_move_dir.y * Time.deltaTime,
            transform.position.z);

        transform.position = position;

        // Grows by 0.01 per frame, so at 60 frames per second the bullet gains about 0.6 units per
        // second of speed every second.
        _bossBullet.acc += 0.01f;
    }

    public Vector3 getNormalDirection()
    {
        // Computed once when a homing leg starts, so the bullet does not track the player during
        // the leg.
        Vector3 dir = GameManager.instance.player.transform.position - _bossBullet.transform.position;
        dir.Normalize();
        return dir;
    }

    public void getCrazyDirection()
    {
        // A random angle about the Z axis rotates the right vector into a random direction in the
        // 2D plane.
        float angle = Random.Range(0f, 360f);

        Quaternion rot = Quaternion.AngleAxis(angle, Vector3.forward);

        Vector3 dir =  rot * Vector3.right;

        Vector3 a_dir=dir;
        a_dir.Normalize();

        m_move_dir = a_dir;
    }


    /// <summary>
    /// Each leg starts the next coroutine by name before ending, so only one leg runs at a time.
    /// </summary>
    IEnumerator MoveNormal()
    {
        m_move_dir = getNormalDirection();

        yield return new WaitForSeconds(normalMovingTime);

        StartCoroutine("MoveAbnormal");
    }

    IEnumerator MoveAbnormal()
    {
        getCrazyDirection();

        crazyMovingTime_Counter = 0f;
        // Waits in tenths of crazyMovingTime; 0.12 gives steps of 0.012 seconds, about ten in all.
        float term = crazyMovingTime * 0.1f;
        while (crazyMovingTime_Counter < crazyMovingTime)
        {
            crazyMovingTime_Counter += term;
            yield return new WaitForSeconds(term);
        }

        float roll = Random.Range(0f, 1f);
        // About 70% of random legs are followed by a homing leg; otherwise another random leg
        // follows.
        if (roll <= 0.7f)
        {
            StartCoroutine("MoveNormal");
        }
        else
        {
            StartCoroutine("MoveAbnormal");
        }
    }
}

/// <summary>
/// Holds an attack pattern number together with the level it runs at.
/// </summary>
public class Boss_AttackPatternData
{
    public int attackPatternNumber;
    public int attackPatternLevel;

    public Boss_AttackPatternData(int p_attackPatternNumber, int p_attackPatternLevel)
    {
        attackPatternNumber = p_attackPatternNumber;
        attackPatternLevel = p_attackPatternLevel;
    }
}
