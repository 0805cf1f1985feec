/*
 * A pooled enemy that wanders toward random points around MonsterManager's center, takes bullet
 * damage and pays out when it dies. SetSpec fills HP and HP_MAX, which the health bar divides, and
 * setRandomValues and setHack rescale from HP_MAX. OnTriggerEnter2D feeds bullet damage into hit.
 * On a kill, hit either passes a Hack monster to MonsterManager's bomb handling or runs
 * DieSequence, which grants gold, updates quests and returns the object to the pool.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Monster : PooledObject
{
    public double HP = 10;

    /// <summary>
    /// Full health set by SetSpec; the health bar and the regeneration are relative to it.
    /// </summary>
    private double HP_MAX;

    public float gold = 1;

    public float jewel = 1;

    /// <summary>
    /// Upper bound for a move's duration; initRandomValue restores lerpTime to it.
    /// </summary>
    private float lerpTime_MAX = 2.5f;
    private float lerpTime = 2.5f;
    private bool Moving;

    private float currentLerpTime;
    private Vector3 start;
    private Vector3 goal;

    private Vector3 move_dir = new Vector3(0, 0, 0);
    private float move_speed;

    [Header("Force")]
    private Vector3 force_dir = new Vector3(0, 0, 0);
    private float force;
    /// <summary>
    /// Subtracted from force once per frame, not per second, so a push of 1 fades over about ten
    /// frames.
    /// </summary>
    private float decrease_force_value = 0.1f;

    private Quaternion rotation;

    public Transform HealthBarParent;
    public Image img_healthBar;

    public SpriteRenderer spriteRenderer;

    private Vector3 temp_pose = new Vector3(0, 0, 0);

    /// <summary>
    /// Marks a monster whose death triggers MonsterManager's bomb instead of DieSequence.
    /// </summary>
    private bool Hack;
    public bool _die;

    private Vector3 _orignScale;

    /// <summary>
    /// Sets a push toward p_target, whose strength then decays in MoveUpdate.
    /// </summary>
    public void setForctToDir(Vector3 p_target, float p_force)
    {
        force = p_force;
        force_dir = p_target - this.transform.position;
        force_dir.Normalize();
    }

    /// <summary>
    /// Stores the starting scale before any random resizing. It also stores the health bar's
    /// rotation, so that LateUpdate can undo the spin applied in MoveUpdate.
    /// </summary>
    void Awake()
    {
        _orignScale = transform.localScale;
        spriteRenderer = GetComponent<SpriteRenderer>();

        rotation = HealthBarParent.rotation;
        gameObject.AddComponent<FontTargetObject>();
    }

    private void LateUpdate()
    {
        HealthBarParent.rotation = rotation;
    }

    public void setSprite(Sprite sprite)
    {
        spriteRenderer.sprite = sprite;
    }

    /// <summary>
    /// Returns true only while the monster survives the hit; the killing hit and ignored hits
    /// return false. A Hack monster is only marked dead here and is not returned to the pool.
    /// </summary>
    public bool hit(double damage)
    {
        // A monster already at or below zero or marked dead ignores further hits.
        if (HP <= 0 || _die)
        {
            return false;
        }

        HP -= damage;

        UpdateHealthBarUi();

        if (HP <= 0)
        {
            if (Hack)
            {
                _die = true;
                GameManager.instance.GetComponent<MonsterManager>().ActiveBombMonster();
            }
            else
            {
                GameManager.instance.GetComponent<MonsterManager>().delete_DieMonsterInStageManager(gameObject);
                DieSequence();
            }

            return false;
        }

        return true;
    }

    /// <summary>
    /// Each second restores 1% of HP_MAX, capped at HP_MAX; with HP_MAX 500 that is 5 per second.
    /// DieSequence stops it by name.
    /// </summary>
    IEnumerator healthPercentPlus()
    {
        while (true)
        {
            yield return new WaitForSeconds(1);

            double heal_hp = HP_MAX * 0.01f;

            HP += heal_hp;

            if (HP > HP_MAX)
            {
                HP = HP_MAX;
            }

            UpdateHealthBarUi();
        }
    }

    public void UpdateHealthBarUi()
    {
        // HP can drop below zero on a killing hit; Image.fillAmount clamps the value to 0–1.
        double percent = HP / HP_MAX;

        img_healthBar.fillAmount = (float)percent;
    }

    /// <summary>
    /// Gold is computed separately for the payout and the effect, and _die is set before the object
    /// returns to the pool.
    /// </summary>
    public void DieSequence()
    {
        gameObject.GetComponent<FontTargetObject>().Die();

        GameManager.instance.questManager.UpdateQuestCondition((int)quest_condition_type.MonsterKillCount, 1, true); // 몬스터 잡기
        GameManager.instance.questManager.UpdateQuestCondition((int)quest_condition_type.MonsterKillCountForRepeat, 1, true); // 몬스터 잡기
        GameManager.instance.resourceManager.updateGold(GameManager.instance.stageManager.calStageGetGold(), true);
        GameManager.instance.effectManager.setRewardEffect(this.transform.position, GameManager.instance.effectManager.Money_ReturnPos.transform.position, GameManager.instance.stageManager.calStageGetGold(), 1);
        _die = true;
        StopCoroutine("healthPercentPlus");
        GameManager.instance.effectManager.setExplodedSprite(this.gameObject);
        ReturnToPool();
    }

    /// <summary>
    /// Turning Hack on doubles HP_MAX and refills health. Turning it off only restores the colour,
    /// so the doubled health stays.
    /// </summary>
    public void setHack(bool flag)
    {
        Hack = flag;

        if (flag)
        {
            SetSpec(HP_MAX * 2);
            spriteRenderer.color = Color.red;
        }
        else
        {
            spriteRenderer.color = Color.white;
        }
    }

    /// <summary>
    /// Rotates one degree per frame and moves along move_dir at move_speed, plus the decaying push.
    /// When a leg's time runs out, the next target is chosen at once, and this frame's step already
    /// uses the new direction.
    /// </summary>
    public void MoveUpdate()
    {
        if (Moving)
        {
            transform.Rotate(0, 0, 1);
            currentLerpTime += Time.deltaTime;

            if (currentLerpTime >= lerpTime)
            {
                currentLerpTime = lerpTime;

                Moving = false;

                SetNextPositionAndMove();
            }

            temp_pose.x = transform.position.x + ((move_dir.x * move_speed) + (force_dir.x * force)) * Time.deltaTime;
            temp_pose.y = transform.position.y + ((move_dir.y * move_speed) + (force_dir.y * force)) * Time.deltaTime;
            temp_pose.z = transform.position.z;

            if (force <= 0)
            {
                force = 0;
            }
            else
            {
                force -= decrease_force_value;
            }

            transform.position = temp_pose;
        }
    }

    private void Update()
    {
        MoveUpdate();
    }

    /// <summary>
    /// Speed is planar distance divided by lerpTime, so each leg takes lerpTime seconds whatever
    /// its length: 3 units with lerpTime 1.5 gives 2 units per second.
    /// </summary>
    public void MoveToPos(Vector3 pos)
    {
        currentLerpTime = 0;
        start = transform.position;
        goal = pos;
        move_dir = goal - start;
        move_speed = (Mathf.Sqrt(move_dir.x * move_dir.x + move_dir.y * move_dir.y) / lerpTime);
        move_dir.Normalize();
        Moving = true;
    }

    public void SetSpec(double hp)
    {
        _die = false;
        HP_MAX = hp;
        HP = hp;
        gameObject.GetComponent<FontTargetObject>().Init();
        UpdateHealthBarUi();
    }

    public void initRandomValue()
    {
        lerpTime = lerpTime_MAX;
        transform.localScale = _orignScale;
    }

    /// <summary>
    /// Draws a duration below the current lerpTime, so calling again without initRandomValue can
    /// only shorten it. Size scales by 0.6–1.3 and health follows it: HP_MAX 100 with size 1.2
    /// becomes 120.
    /// </summary>
    public void setRandomValues()
    {
        float f_lerpMax = Random.Range(0.6f, lerpTime);
            lerpTime = f_lerpMax;

        float f_size = Random.Range(0.6f, 1.3f);
        Vector3 vec_size = new Vector3(_orignScale.x * f_size, _orignScale.y * f_size, _orignScale.z * f_size);
        transform.localScale = vec_size;

        SetSpec(HP_MAX * f_size);
    }

    public void SetNextPositionAndMove()
    {
        Vector3[] pos = GameManager.instance.GetComponent<MonsterManager>().get_RandomPosAroundCenterPos(GameManager.instance.GetComponent<MonsterManager>().MonsterCenterPos.transform.position, 1);
        MoveToPos(pos[0]);
    }

    /// <summary>
    /// Each bullet applies m_MultipleHitCount hits and rolls a critical before each one, then
    /// reports completion once.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Bullet")
        {
            bullet_fire b_fire = collision.gameObject.GetComponent<bullet_fire>();

            if (b_fire != null)
            {
                for (int i = 0; i < b_fire.m_MultipleHitCount; i++)
                {
                    b_fire.check_Critical_Avail();
                    hit(b_fire.getDamage());
                    b_fire.floatingDamageFont(this.gameObject);
                }

                b_fire.onHitComplete(this.gameObject);
            }
        }
    }
}
