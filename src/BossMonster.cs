/*
 * Drives a boss enemy: its health, a small random state machine, timed bullet attacks and timed
 * status patterns that change how it fights and takes damage. Start enters the waiting state and
 * begins the basic firing loop. Waiting lasts one second, then the boss moves to a random point,
 * and on arrival SetNextPattern picks moving, waiting or one attack pattern, each of which ends by
 * setting moving again. Status patterns are kept in a list that Update ages and expires, while
 * hit, getAttackDamage, getCoolTime and getLerpTime check that list to change their results.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BossMonster : MonoBehaviour
{
    public enum eState
    {
        waiting,
        moving,
        attack,
    }

    /// <summary>
    /// Seconds a full move takes before pattern 6 halves it; setBossPatternData and
    /// setRankGuardPattern replace it with 1 / moving_speed, so a speed of 2 gives 0.5.
    /// </summary>
    float lerpTime = 0.5f;

    //공격 패턴
    List<Boss_AttackPatternData> list_boss_AttackPatternData;

    /// <summary>
    /// Progress of the current move, reset to 0 by SetMovingGoal and advanced by Moving up to
    /// getLerpTime().
    /// </summary>
    float currentLerpTime;
    /// <summary>
    /// Attack pattern chosen by start_AttackPattern; in rank test mode get_Attack_PatternData also
    /// uses it as a one-slot hold that it returns and clears.
    /// </summary>
    Boss_AttackPatternData Cur_Active_attack_type;

    /// <summary>
    /// Ends of the current move, set by SetMovingGoal and blended by Moving.
    /// </summary>
    Vector3 start, goal;

    //체력
    double HP;
    /// <summary>
    /// Set together with HP by setHp; the health bar, the 50% and 20% triggers, regen and damage
    /// are all fractions of it.
    /// </summary>
    double HP_MAX;


    //던전 보스인지...?
    public bool _dungeonBoss;
    public int _bossNumber;

    /// <summary>
    /// In rank test mode hit adds damage here instead of lowering HP, and the total goes to the
    /// stage manager.
    /// </summary>
    public double _StackDamage;

    //완전 죽었는지
    private bool _die;

    //보스 데이터
    public dungeon _dungeonData;
    //보스 능력치 체크용//
    public bool _attackPatternAvail = true;

    //체력30프로 패턴이 발동되었는지...
    public bool HP_50_percent_Pattern_On;
    /// <summary>
    /// Guards the trigger at 20% health in UpdateHealthBarUi, so each threshold starts one status
    /// pattern only once.
    /// </summary>
    public bool HP_30_percent_Pattern_On;


    //보스 데이터 자체를 저장
    List<Boss_Status_Pattern> list_status_pattern_data = new List<Boss_Status_Pattern>();
    //자신 머리 위 생성되어 있는 패턴 정보를 뿌려주는 아이콘
    private List<GameObject> list_pattern_icons = new List<GameObject>();
    /// <summary>
    /// The setter runs ExitState for the old state before EnterState for the new one, so assigning
    /// a state stops the old state's coroutine and starts the new one; assigning the same state
    /// restarts it.
    /// </summary>
    public eState _state
    {

        get { return state_; }
        set
        {
            ExitState(state_);
            state_ = value;
            EnterState(state_);
        }
    }

    /// <summary>
    /// Starts at its default, waiting, so the first assignment in Start runs ExitState(waiting),
    /// which only stops a coroutine that is not running yet.
    /// </summary>
    eState state_;

    void Awake()
    {
        this.gameObject.AddComponent<FontTargetObject>();
    }
    void Start()
    {

        // EnterState(waiting) turns on the Rigidbody2D added in SetSpec, so SetSpec has to run
        // before Start.
        _state = eState.waiting;
        StartCoroutine("fireBullet");
    }

    void Update()
    {
        // Ages every active status pattern by the frame time and removes each one once its
        // duration is reached, stepping i back after a removal so the next entry is not skipped.
        for (int i = 0; i < list_status_pattern_data.Count; i++)
        {
            list_status_pattern_data[i].pattern_duration_counter += Time.deltaTime;

            if (list_status_pattern_data[i].pattern_duration_counter >= list_status_pattern_data[i].pattern_duration)
            {
                // Pattern 7 never expires here; fireBullet removes it after firing its charged
                // shot.
                if (list_status_pattern_data[i].no == 7)
                {
                    continue;
                }

                ReleasePattern(list_status_pattern_data[i].no);
                list_status_pattern_data.Remove(list_status_pattern_data[i]);
                i--;
            }
        }
    }
    /// <summary>
    /// Finds the last entry with the given number, releases its effect and icon, and removes that
    /// one entry; nothing happens if none matches.
    /// </summary>
    public void Delete_StatusPattern(int patternNumber)
    {
        Boss_Status_Pattern _tempBossPattern = null;
        for (int i = 0; i < list_status_pattern_data.Count; i++)
        {
            Boss_Status_Pattern _tempBossStatusPattern = list_status_pattern_data[i];
            if (_tempBossStatusPattern.no == patternNumber)
            {
                _tempBossPattern = _tempBossStatusPattern;
            }
        }
        if (_tempBossPattern != null)
        {
            ReleasePattern(_tempBossPattern.no);
            list_status_pattern_data.Remove(_tempBossPattern);
        }
    }
    /// <summary>
    /// Sets up the boss from dungeon data; for a dungeon boss it computes and stores health, then
    /// loads attack patterns or, in rank test mode, starts the damage ramp, and finally adds a
    /// kinematic Rigidbody2D and BoxCollider2D for triggers.
    /// </summary>
    public void SetSpec(dungeon p_dungeonData, bool normal_boss)
    {
        this._dungeonData = p_dungeonData;

        if (normal_boss)
        {

        }
        else
        {

            // Health is the stage health times the dungeon multiplier, times (1 + percent × (level
            // − 1)), times 2 raised to level / 100 with integer division; at level 250 with 0.1
            // percent that is × 25.9 × 4.
            double _bossHp = GameManager.instance.GetComponent<MonsterManager>().calMonsterHealth(this._dungeonData.appear_stage, true);
            _bossHp = _bossHp * _dungeonData.hp;

            float _monster_health_up_percent = GameManager.instance.GetComponent<DungeonManager>().dungeon_level_Monster_health_up_percent;
            int _dungeonLevel = GameManager.instance.GetComponent<DungeonManager>().dungeon_level;
            _bossHp = _bossHp * (1f + _monster_health_up_percent * (_dungeonLevel - 1));

            // Integer division gives 0 for levels 1 to 99, 1 for 100 to 199 and so on, so health
            // doubles at each hundred levels.
            int _cur_dungeonLvl_set_appear_boss_times = _dungeonLevel / 100;
            float hp_times = Mathf.Pow(2f, _cur_dungeonLvl_set_appear_boss_times);
            _bossHp = _bossHp * hp_times;

            base.GetComponent<BossMonster>().setHp(_bossHp);
            base.GetComponent<BossMonster>()._bossNumber = _dungeonData.no;
            base.GetComponent<BossMonster>()._dungeonBoss = true;
        }

        if (!GameManager.instance.GetComponent<DungeonManager>().GetRankTest_Flag)
        {
            base.GetComponent<BossMonster>().setBossPatternData();
        }
        else
        {
            // Rank test bosses get no pattern data from the dungeon here; their attack damage
            // keeps climbing in RankTestBossPowerUp.
            base.StartCoroutine("RankTestBossPowerUp");
            GameManager.instance.stageManager.Update_BossStackDamage(_StackDamage);
        }

        // LateUpdate reads the BoxCollider2D size for icon placement and EnterState needs the
        // Rigidbody2D, so both are added here.
        base.gameObject.AddComponent<Rigidbody2D>();
        base.gameObject.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        base.gameObject.AddComponent<BoxCollider2D>();
    }


    /// <summary>
    /// Each second advances a virtual stage by acc and sets attack_damage to that stage's health
    /// value; acc grows by 1 every five ticks up to 10, so stages rise by 1 for five seconds, then
    /// by 2 for five, and so on, ending at 10 per second.
    /// </summary>
    IEnumerator RankTestBossPowerUp()
    {
        int init_stage = this._dungeonData.appear_stage;

        int acc = 1;
        int acc_Up_Count = 0;
        int acc_Count_Limit = 5;
        while (true)
        {
            yield return new WaitForSeconds(1);
            init_stage += acc;

            acc_Up_Count++;
            if (acc_Up_Count == acc_Count_Limit)
            {
                acc_Up_Count = 0;
                acc++;
                if (acc >= 10)
                {
                    acc = 10;
                }
            }

            _dungeonData.attack_damage = GameManager.instance.GetComponent<MonsterManager>().calMonsterHealth(init_stage, true);
        }

    }
    /// <summary>
    /// Places status icons in a row above the boss: icon i sits i icon-widths right of the boss,
    /// raised by the collider height, using the first icon's sprite width for all.
    /// </summary>
    private void LateUpdate()
    {
        for (int i = 0; i < list_pattern_icons.Count; i++)
        {
            float iconWidth = this.list_pattern_icons[0].GetComponent<SpriteRenderer>().sprite.bounds.size.x;

            var _tempIconGameObject = list_pattern_icons[i];
            if (_tempIconGameObject != null)
            {
                float boos_collider_y_size = this.gameObject.GetComponent<BoxCollider2D>().size.y;
                _tempIconGameObject.transform.position = new Vector3(this.transform.position.x + iconWidth * i, this.transform.position.y + boos_collider_y_size, this.transform.position.z);
                _tempIconGameObject.GetComponent<SpriteRenderer>().sortingOrder = 2;
            }

        }
    }

    /// <summary>
    /// Blocks a new attack pick for one second; SetNextPattern starts it each time it offers
    /// attack.
    /// </summary>
    IEnumerator AttackPatternAvailCheck()
    {
        this._attackPatternAvail = false;
        yield return new WaitForSeconds(1);
        this._attackPatternAvail = true;
    }

    /// <summary>
    /// Destroys every icon object and empties the list; the status pattern data itself is kept.
    /// </summary>
    public void Clear_All_Status_Pattern_Icon()
    {
        for (int i = 0; i < this.list_pattern_icons.Count; i++)
        {
            GameObject.Destroy(list_pattern_icons[i]);
        }
        this.list_pattern_icons.Clear();
    }
    private void OnDestroy()
    {
        Clear_All_Status_Pattern_Icon();
        this.StopCoroutine("healthRegene");
    }
    /// <summary>
    /// Adds one random status pattern from pattern_number's digits; if that pattern is already
    /// active nothing is added, though the caller's threshold flag is already spent.
    /// </summary>
    public void Active_BossEffectPattern()
    {
        // 웨이브에 소환된 보스는 하지않음.
        if (_dungeonBoss == false)
        {
            return;
        }

        int patternNumber = getPatternNumber();
        if (!Check_IsHave_StatusPattern(patternNumber))
        {
            var statusPattern = GameManager.instance.GetComponent<PatternManager>().getPattern(patternNumber);
            ActivePatternSpecEffect(statusPattern.no);
            this.ShowPatternIcon(statusPattern.no);

            list_status_pattern_data.Add(statusPattern);
        }

    }


    /// <summary>
    /// Loads the fixed set of attack patterns 1 to 5 instead of reading them from dungeon data, and
    /// sets the move time from moving_speed.
    /// </summary>
    public void setRankGuardPattern(dungeon _tempDungeonData)
    {
        _dungeonData = _tempDungeonData;
        this.lerpTime = 1f / _dungeonData.moving_speed;

        list_boss_AttackPatternData = new List<Boss_AttackPatternData>();
        // Fixed list: attack patterns 1 to 5, each paired with 1.
        string pattern = "1@1$2@1$3@1$4@1$5@1";
        string[] split_string = pattern.Split('$');
        for (int i = 0; i < split_string.Length; i++)
        {
            string[] split_element = split_string[i].Split('@');
            Boss_AttackPatternData temp_data = new Boss_AttackPatternData(int.Parse(split_element[0].ToString()), int.Parse(split_element[1].ToString()));
            list_boss_AttackPatternData.Add(temp_data);
        }
    }
    /// <summary>
    /// Parses attack_pattern_number as '$'-separated entries, each two '@'-separated integers
    /// passed to the Boss_AttackPatternData constructor; int.Parse throws on a malformed entry.
    /// </summary>
    public void setBossPatternData()
    {
        this.lerpTime = 1f / _dungeonData.moving_speed;

        list_boss_AttackPatternData = new List<Boss_AttackPatternData>();
        // Outside rank test mode get_Attack_PatternData reads entries 0 and 1 by health, so this
        // string needs at least two entries.
        string[] split_string = this._dungeonData.attack_pattern_number.Split('$');
        for (int i = 0; i < split_string.Length; i++)
        {
            string[] split_element = split_string[i].Split('@');
            Boss_AttackPatternData temp_data = new Boss_AttackPatternData(int.Parse(split_element[0].ToString()), int.Parse(split_element[1].ToString()));
            list_boss_AttackPatternData.Add(temp_data);
        }
    }
    /// <summary>
    /// Treats the decimal digits of pattern_number as the choice set and returns one uniformly; 136
    /// gives 1, 3 or 6, and a repeated digit is that much more likely.
    /// </summary>
    public int getPatternNumber()
    {
        int _boss_pattern_number = _dungeonData.pattern_number;
        string digits = _boss_pattern_number.ToString();

        int number = Random.Range(0, digits.Length);

        return int.Parse(digits[number].ToString());
    }

    /// <summary>
    /// Waiting and moving run their coroutines with physics on; attack starts whichever pattern
    /// coroutine start_AttackPattern chooses.
    /// </summary>
    private void EnterState(eState state)
    {
        switch (state)
        {
            case eState.waiting:
                this.gameObject.GetComponent<Rigidbody2D>().simulated = true;
                StartCoroutine("Stop");
                break;
            case eState.moving:
                this.gameObject.GetComponent<Rigidbody2D>().simulated = true;
                StartCoroutine("Moving");
                break;
            case eState.attack:
                start_AttackPattern();
                break;
        }
    }
    /// <summary>
    /// Stops the coroutine of the state being left; for attack it stops the coroutine matching the
    /// pattern get_Attack_PatternData returns now.
    /// </summary>
    private void ExitState(eState state)
    {
        switch (state)
        {
            case eState.waiting:
                StopCoroutine("Stop");
                break;
            case eState.moving:
                StopCoroutine("Moving");
                break;
            case eState.attack:
                release_AttackPattern();
                break;
        }
    }

    /// <summary>
    /// Ends waiting after one second by moving; the setter's ExitState stops this same coroutine by
    /// name.
    /// </summary>
    IEnumerator Stop()
    {
        yield return new WaitForSeconds(1f);
        _state = eState.moving;
    }


    /// <summary>
    /// In rank test mode calls alternate: a held pattern is returned and cleared, otherwise a
    /// random pattern is picked, held and returned. Otherwise entry 0 is used at half health or
    /// more and entry 1 below.
    /// </summary>
    public Boss_AttackPatternData get_Attack_PatternData()
    {
        if (GameManager.instance.GetComponent<DungeonManager>().GetRankTest_Flag)
        {
            if (this.Cur_Active_attack_type != null)
            {
                Boss_AttackPatternData _tempBossAttackData = Cur_Active_attack_type;
                Cur_Active_attack_type = null;
                return _tempBossAttackData;
            }

            int attack_pattern_index = Random.Range(0, list_boss_AttackPatternData.Count);
            Cur_Active_attack_type = list_boss_AttackPatternData[attack_pattern_index];
            return Cur_Active_attack_type;
        }

        // At exactly half health this still picks entry 0.
        if (HP >= HP_MAX * 0.5)
        {
            return list_boss_AttackPatternData[0];
        }
        else
        {
            return list_boss_AttackPatternData[1];
        }
    }
    /// <summary>
    /// Maps attackPatternNumber 1 to 5 onto its coroutine; any other number starts nothing and the
    /// boss stays in attack.
    /// </summary>
    public void start_AttackPattern()
    {
        this.Cur_Active_attack_type = get_Attack_PatternData();

        switch (this.Cur_Active_attack_type.attackPatternNumber)
        {
            case 1:
                StartCoroutine("pattern_attack_straight");
                break;
            case 2:
                StartCoroutine("pattern_radial_attack");
                break;
            case 3:
                StartCoroutine("pattern_hack_attack");
                break;
            case 4:
                StartCoroutine("pattern_guide_attack");
                break;
            case 5:
                StartCoroutine("pattern_shot_gun");
                break;
        }
    }
    public void release_AttackPattern()
    {
        var attackPatternData = get_Attack_PatternData();
        switch (attackPatternData.attackPatternNumber)
        {
            case 1:
                StopCoroutine("pattern_attack_straight");
                break;
            case 2:
                StopCoroutine("pattern_radial_attack");
                break;
            case 3:
                StopCoroutine("pattern_hack_attack");
                break;
            case 4:
                StopCoroutine("pattern_guide_attack");
                break;
            case 5:
                StopCoroutine("pattern_shot_gun");
                break;
        }
    }

    /// <summary>
    /// Fires bullets one at a time at the player's position at each shot; count is base + per-level
    /// amount × pattern level.
    /// </summary>
    private IEnumerator pattern_attack_straight()
    {
        int _bulletAmount = GameManager.instance.bossAttackPatternManager.AttackPatternStraight_bullet_amount + GameManager.instance.bossAttackPatternManager.AttackPatternStraight_level_increase_amount * get_Attack_PatternData().attackPatternLevel;

        for (int i = 0; i < _bulletAmount; i++)
        {
            yield return new WaitForSeconds(GameManager.instance.bossAttackPatternManager.AttackPatternStraight_fire_term);
            var _bossBullet = this.setBullet(getAttackDamage(), this.transform.position, GameManager.instance.player.transform.position, 0);
            _bossBullet.Update_SpeedByLevel(get_Attack_PatternData().attackPatternLevel);
        }

        _state = eState.moving;
    }
    /// <summary>
    /// Spreads bullets evenly around a full circle, 0.01 s apart; with 8 bullets the step is 360 /
    /// 8 = 45 degrees, starting along +x.
    /// </summary>
    private IEnumerator pattern_radial_attack()
    {
        int _bulletAmount = GameManager.instance.bossAttackPatternManager.AttackPatternRadial_bullet_amount + GameManager.instance.bossAttackPatternManager.AttackPatternRadial_level_increase_amount * get_Attack_PatternData().attackPatternLevel;

        int bullet_count = _bulletAmount;
        float angle_scale = 360.0f / (float)bullet_count;
        float angle = 0.0f;

        for (int i = 0; i < bullet_count; i++)
        {
            yield return new WaitForSeconds(0.01f);
            Vector3 vForce = Quaternion.AngleAxis(angle, Vector3.forward) * Vector3.right;
            angle += angle_scale;

            var _bossBullet = this.setBullet(getAttackDamage(), this.transform.position, this.transform.position + vForce, 0);
            _bossBullet.Update_SpeedByLevel(get_Attack_PatternData().attackPatternLevel);
        }

        _state = eState.moving;
    }
    /// <summary>
    /// Fires hack_amount rings of bullets, each ring centred on the boss at radius
    /// radious_distance, every bullet moving in the same direction: toward where the player was
    /// when the pattern began.
    /// </summary>
    private IEnumerator pattern_hack_attack()
    {
        int _bulletAmount = GameManager.instance.bossAttackPatternManager.AttackPatternHack_bullet_amount + GameManager.instance.bossAttackPatternManager.AttackPatternHack_level_increase_amount * get_Attack_PatternData().attackPatternLevel;

        int bullet_count = _bulletAmount;
        float angle_scale = 360.0f / (float)bullet_count;
        float angle = 0.0f;

        float radious_distance = GameManager.instance.bossAttackPatternManager.AttackPatternHack_radious_distance;

        Vector3 move_dir = GameManager.instance.player.transform.position - this.transform.position;
        move_dir.Normalize();


        for (int j = 0; j < GameManager.instance.bossAttackPatternManager.AttackPatternHack_hack_amount; j++)
        {
            yield return new WaitForSeconds(GameManager.instance.bossAttackPatternManager.AttackPatternHack_fire_term);

            for (int i = 0; i < bullet_count; i++)
            {
                // angle keeps growing across rings, but each ring adds a full 360 degrees, so
                // every ring uses the same spawn points.
                Vector3 vForce = Quaternion.AngleAxis(angle, Vector3.forward) * Vector3.right;
                vForce *= radious_distance;
                angle += angle_scale;

                var _bossBullet = this.setBullet(getAttackDamage(), this.transform.position + vForce, this.transform.position + vForce + move_dir, 0);
                _bossBullet.Update_SpeedByLevel(get_Attack_PatternData().attackPatternLevel);
            }
        }

        _state = eState.moving;
    }
    /// <summary>
    /// Like the straight pattern but type 1, so each bullet gets the BossBullet_CrazyGuide mover.
    /// </summary>
    private IEnumerator pattern_guide_attack()
    {
        int _bulletAmount = GameManager.instance.bossAttackPatternManager.AttackPatternGuide_bullet_amount + GameManager.instance.bossAttackPatternManager.AttackPatternGuide_level_increase_amount * get_Attack_PatternData().attackPatternLevel;

        for (int i = 0; i < _bulletAmount; i++)
        {
            yield return new WaitForSeconds(GameManager.instance.bossAttackPatternManager.AttackPatternGuide_fire_term);
            var _bossBullet = this.setBullet(getAttackDamage(), this.transform.position, GameManager.instance.player.transform.position, 1);
            _bossBullet.Update_SpeedByLevel(get_Attack_PatternData().attackPatternLevel);
        }

        _state = eState.moving;
    }
    /// <summary>
    /// Builds spawn points on an arc around the player at the boss's 2D distance, spanning 50
    /// degrees centred on the player-to-boss direction, then fires from them in shuffled order at
    /// the player's current position.
    /// </summary>
    private IEnumerator pattern_shot_gun()
    {
        int _bulletAmount = GameManager.instance.bossAttackPatternManager.AttackPatternShotGun_bullet_amount + GameManager.instance.bossAttackPatternManager.AttackPatternShotGun_level_increase_amount * get_Attack_PatternData().attackPatternLevel;

        int bullet_count = _bulletAmount;
        Vector3 _toShiptankDir = this.transform.position - GameManager.instance.player.transform.position;
        float distance = Mathf.Sqrt((_toShiptankDir.x * _toShiptankDir.x) + (_toShiptankDir.y * _toShiptankDir.y));

        _toShiptankDir.Normalize();
        float _toShiptankDir_angle = Mathf.Atan2(_toShiptankDir.y, _toShiptankDir.x) * Mathf.Rad2Deg;
        float angle_radial = 50.0f;
        float angle_scale = angle_radial / (float)bullet_count;

        List<Vector3> fire_poses = new List<Vector3>();

        for (int i = 0; i < bullet_count; i++)
        {
            Vector3 temp_player_pos = GameManager.instance.player.transform.position;
            // For 5 bullets the step is 10 degrees, so offsets are +25, +15, +5, −5 and −15 from
            // the boss direction; the arc is not symmetric.
            float angle_ = _toShiptankDir_angle + (angle_radial / 2) - (i * angle_scale);
            Vector3 vForce = Quaternion.AngleAxis(angle_, Vector3.forward) * Vector3.right;
            vForce.Normalize();
            temp_player_pos = temp_player_pos + vForce * distance;

            fire_poses.Add(temp_player_pos);
        }

        SpriteManager.ShuffleList<Vector3>(fire_poses);
        for (int i = 0; i < fire_poses.Count; i++)
        {
            yield return new WaitForSeconds(GameManager.instance.bossAttackPatternManager.AttackPatternShotGun_fire_term);
            var _bossBullet = this.setBullet(getAttackDamage(), fire_poses[i], GameManager.instance.player.transform.position, 0);
            // An effect is played at each spawn point as its bullet fires.
            GameManager.instance.effectManager.set_LuckyStrike_Effect(fire_poses[i]);
            _bossBullet.Update_SpeedByLevel(get_Attack_PatternData().attackPatternLevel);
        }

        _state = eState.moving;
    }






    /// <summary>
    /// Picks a goal up to 5 units away on each axis and keeps drawing until the goal lies within 3
    /// units of MonsterCenterPos.
    /// </summary>
    public void SetMovingGoal()
    {
        this.currentLerpTime = 0f;
        start = this.transform.position;
        var monsterCenter = GameManager.instance.GetComponent<MonsterManager>().MonsterCenterPos;

        bool setNewGoalPos = true;
        while (setNewGoalPos)
        {
            setNewGoalPos = false;
            float move_dist = 5f;

            Vector3 ori_pos = this.transform.position;
            float tempX = Random.Range(-1f, 1f);
            float tempY = Random.Range(-1f, 1f);
            Vector3 goal_candidate = new Vector3(ori_pos.x + tempX * move_dist, ori_pos.y + tempY * move_dist, ori_pos.z);
            goal = goal_candidate;

            // 목적지의 제한 카운트 - 적전체 스폰 위치
            // 후보군 포지션과, 스폰위치 중간 위치에서 생성거리를 비교해서, 목적지의 제한 카운트
            float temp_dist = Vector3.Distance(monsterCenter.transform.position, goal_candidate);
            if (temp_dist > 3.0f)
            {
                setNewGoalPos = true;
            }
        }
    }
    /// <summary>
    /// Moving and waiting are always offered; attack is offered only when the one-second lockout
    /// has passed, and offering it restarts the lockout whether or not it is picked.
    /// </summary>
    public void SetNextPattern()
    {
        List<eState> stateList = new List<eState>();
        stateList.Add(eState.moving);
        stateList.Add(eState.waiting);
        if (_attackPatternAvail)
        {
            stateList.Add(eState.attack);
            StartCoroutine("AttackPatternAvailCheck");
        }

        int _state_idx = Random.Range(0, stateList.Count);
        _state = stateList[_state_idx];
    }
    /// <summary>
    /// Advances 0.01 per step with a 0.01 s wait, so a 0.5 move takes about 50 steps, blending from
    /// start to goal and picking the next state on arrival.
    /// </summary>
    IEnumerator Moving()
    {
        bool _isMoving = true;
        SetMovingGoal();

        while (_isMoving)
        {
            currentLerpTime += 0.01f;
            // Clamping to the move time puts the final blend at exactly the goal.
            if (currentLerpTime >= getLerpTime())
            {
                currentLerpTime = getLerpTime();
                _isMoving = false;
                SetNextPattern();
                yield return null;
            }

            float Perc = currentLerpTime / getLerpTime();
            transform.position = Vector3.Lerp(start, goal, Perc);

            yield return new WaitForSeconds(0.01f);
        }
    }

    /// <summary>
    /// Sets both current and maximum health, so a refill and a new maximum happen together, and
    /// refreshes the bar.
    /// </summary>
    public void setHp(double p_HP)
    {
        this.HP_MAX = p_HP;
        this.HP = p_HP;

        UpdateHealthBarUi();
    }
    /// <summary>
    /// Shows health as a fraction; at half or less and at 20% or less it starts one status pattern
    /// each once outside rank test mode, and at zero it grants rewards and ends the hunt.
    /// </summary>
    public void UpdateHealthBarUi()
    {
        double _boss_hp = this.HP / this.HP_MAX;
        GameManager.instance.stageManager.Boss_Health_Bar.value = (float)_boss_hp;

        if (_boss_hp <= 0.5)
        {
            if (!this.HP_50_percent_Pattern_On && !GameManager.instance.GetComponent<DungeonManager>().GetRankTest_Flag)
            {
                HP_50_percent_Pattern_On = true;
                this.Active_BossEffectPattern();
            }
        }
        // The 20% threshold is guarded by the flag named for 30 percent.
        if (_boss_hp <= 0.2f)
        {
            if (!this.HP_30_percent_Pattern_On && !GameManager.instance.GetComponent<DungeonManager>().GetRankTest_Flag)
            {
                HP_30_percent_Pattern_On = true;
                this.Active_BossEffectPattern();
            }
        }

        if (this.HP <= 0)
        {
            //웨이브 보스라면 골드획득하지않음.
            if (_dungeonBoss == false)
            {
                double getGold = GameManager.instance.stageManager.calStageGetGold();
                GameManager.instance.resourceManager.updateGold(getGold, true);

                // 사라볼 돈..이펙트 n개..
                for (int i = 0; i < 5; i++)
                {
                    // Five reward effects each carry 20% of the gold, 100% in total.
                    GameManager.instance.effectManager.setRewardEffect(this.transform.position, GameManager.instance.effectManager.Money_ReturnPos.transform.position, getGold * 0.2f, 1);
                }

                var amount_of_jewel = 1.0;
                // 보석 지급
                GameManager.instance.resourceManager.updateJewel(amount_of_jewel, true);
                // The jewel is granted either way; only its effect and a random potion depend on
                // this condition.
                if (GameManager.instance.stageManager.GetSaveData.IsThisJewelGetCondition())
                {
                    GameManager.instance.effectManager.setRewardEffect(this.transform.position, GameManager.instance.effectManager.Jewel_ReturnPos.transform.position, amount_of_jewel, 2);
                    GameManager.instance.potionManager.getRandomPotion(this.transform.position);
                }
            }

            gameObject.GetComponent<FontTargetObject>().DieSoonTextFontGoal();
            gameObject.GetComponent<FontTargetObject>().Init();

            _die = true;

            GameManager.instance.effectManager.setExplodedSprite(this.gameObject);
            GameManager.instance.stageManager.Success_HuntingBoss();
        }
    }
    /// <summary>
    /// Linear search by pattern number, used by most checks below; false on an empty list.
    /// </summary>
    public bool Check_IsHave_StatusPattern(int patternNumber)
    {
        for (int i = 0; i < list_status_pattern_data.Count; i++)
        {
            Boss_Status_Pattern _tempBossStatusPattern = list_status_pattern_data[i];
            if (_tempBossStatusPattern.no == patternNumber)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Returns false without effect once health is at or below zero; otherwise applies one status
    /// modifier, then subtracts damage or, in rank test mode, adds it to the stack.
    /// </summary>
    public bool hit(double damage)
    {
        if (this.HP <= 0.0f)
            return false;

        if (list_status_pattern_data.Count != 0)
        {
            //무적
            if (Check_IsHave_StatusPattern(4))
            {
                damage = damage * 0.5f;
            }
            //분열
            else if (Check_IsHave_StatusPattern(2))
            {
                // The roll passes for any value Random.Range(0f, 1f) returns, so only the cap of
                // 15 boss bullets decides whether a half-damage bullet fires back at the player.
                float random_coll = Random.Range(0f, 1f);
                if (random_coll <= 1.0f && GameManager.instance.bulletManager.list_boss_bullets.Count <= 15)
                {
                    this.setBullet(getAttackDamage() / 2f, this.transform.position, GameManager.instance.player.transform.position, 0);
                }
            }
            //회피
            else if (Check_IsHave_StatusPattern(5))
            {
                // Pattern 5 leaves 1% of the damage, so 1000 becomes 10.
                damage *= 0.01f;
            }
        }


        // isRankTestFlag
        if (GameManager.instance.GetComponent<DungeonManager>().GetRankTest_Flag)
        {
            _StackDamage += damage;
            // In rank test mode HP does not change, so this only refreshes the bar.
            UpdateHealthBarUi();
            // 보스 공격적(dps)
            GameManager.instance.stageManager.Update_BossStackDamage(_StackDamage);
        }
        else
        {
            // 보스 방어형
            HP -= damage;
            UpdateHealthBarUi();
        }

        return true;
    }
    /// <summary>
    /// A bullet lands m_MultipleHitCount hits, with critical chance, damage text and hit handling
    /// rerun for each.
    /// </summary>
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Bullet")
        {
            bullet_fire temp_bullet = collision.gameObject.GetComponent<bullet_fire>();

            if (temp_bullet)
            {
                for (int i = 0; i < temp_bullet.m_MultipleHitCount; i++)
                {
                    temp_bullet.check_Critical_Avail();
                    this.hit(temp_bullet.getDamage());
                    temp_bullet.floatingDamageFont(this.gameObject);
                    temp_bullet.onHitComplete(this.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Icon prefabs are indexed by pattern number minus one, so pattern 1 uses element 0;
    /// LateUpdate positions the clone each frame.
    /// </summary>
    public void ShowPatternIcon(int pattern_number)
    {
        GameObject _prefabPatternIcon = GameManager.instance.GetComponent<PatternManager>()._listPrefabPatterns[pattern_number - 1];
        GameObject _patternIconClone = GameObject.Instantiate(_prefabPatternIcon);
        _patternIconClone.transform.position = Vector3.zero;
        _patternIconClone.transform.localScale = new Vector3(1f, 1f, 1f);
        _patternIconClone.SetActive(true);
        _patternIconClone.AddComponent<BossStatusPatternIcon>();
        _patternIconClone.GetComponent<BossStatusPatternIcon>().patternNumber = pattern_number;

        this.list_pattern_icons.Add(_patternIconClone);
    }
    /// <summary>
    /// Pattern 3 is the only one with extra cleanup, stopping regen; every pattern's icon is
    /// removed.
    /// </summary>
    public void ReleasePattern(int pattern_number)
    {
        switch (pattern_number)
        {
            case 1:
                break;
            case 2:
                break;
            case 3:
                StopCoroutine("healthRegene");
                break;
            case 4:
                break;
            case 5:
                break;
            case 6:
                break;
            case 7:
                break;
        }

        ReleasePatternIcon(pattern_number);
    }
    /// <summary>
    /// Destroys the icons whose BossStatusPatternIcon carries this number.
    /// </summary>
    public void ReleasePatternIcon(int pattern_no)
    {
        for (int i = 0; i < this.list_pattern_icons.Count; i++)
        {
            var _patternIconGo = this.list_pattern_icons[i];
            if (_patternIconGo.GetComponent<BossStatusPatternIcon>().patternNumber == pattern_no)
            {
                this.list_pattern_icons.Remove(_patternIconGo);
                GameObject.Destroy(_patternIconGo);
            }
        }
    }
    /// <summary>
    /// Pattern 3 is the only one started here; the other patterns act through lookups in hit,
    /// getAttackDamage, getCoolTime, getLerpTime and fireBullet.
    /// </summary>
    public void ActivePatternSpecEffect(int pattern_no)
    {
        switch (pattern_no)
        {
            case 1:
                break;
            case 2:
                break;
            case 3:
                StartCoroutine("healthRegene");
                break;
            case 4:
                break;
            case 5:
                break;
            case 6:
                break;
            case 7:
                break;
        }
    }

    /// <summary>
    /// Heals 1.5% of maximum health each second, capped at the maximum; with HP_MAX 10000 that is
    /// 150 per second, computed once when regen starts.
    /// </summary>
    public IEnumerator healthRegene()
    {
        // 보스 체력 회복
        double _healHp = HP_MAX * 0.0150f;

        while (true)
        {
            yield return new WaitForSeconds(1f);

            HP += _healHp;

            if (HP >= HP_MAX)
            {
                HP = HP_MAX;
            }

            //hp update
            UpdateHealthBarUi();
        }
    }











    /// <summary>
    /// Seconds between basic shots, taken from attack_speed and halved while pattern 6 is active.
    /// </summary>
    public float getCoolTime()
    {
        float coolTime = this._dungeonData.attack_speed;

        if (this.Check_IsHave_StatusPattern(6))
        {
            coolTime *= 0.5f;
        }

        return coolTime;
    }
    /// <summary>
    /// Halving the move time while pattern 6 is active makes each move of the same distance twice
    /// as fast.
    /// </summary>
    public float getLerpTime()
    {
        float _lerpTime = lerpTime;
        if (Check_IsHave_StatusPattern(6))
        {
            _lerpTime = lerpTime * 0.5f;

        }

        return _lerpTime;
    }
    /// <summary>
    /// Basic fire loop started in Start; cool time is read again each round so pattern 6 takes
    /// effect on the next shot.
    /// </summary>
    private IEnumerator fireBullet()
    {
        float cool_time = getCoolTime();
        while (true)
        {
            cool_time = getCoolTime();
            yield return new WaitForSeconds(cool_time);

            if (Check_IsHave_StatusPattern(7))
            {
                // Pattern 7 replaces one basic shot with a charged bullet dealing 30% of maximum
                // health, scaled 3.25 times, then removes pattern 7.
                var bossbullet = setBullet(this.HP_MAX * 0.30f, this.transform.position, GameManager.instance.player.transform.position, 0);
                Vector3 bulletScale = bossbullet.transform.localScale;
                bossbullet.transform.localScale = bulletScale * 3.25f;

                Delete_StatusPattern(7);
            }
            else
            {
                var bossbullet = setBullet(getAttackDamage(), this.transform.position, GameManager.instance.player.transform.position, 0);
                // Resets the scale so a pooled bullet does not keep a charged shot's size.
                bossbullet.transform.localScale = bossbullet.Ori_Scale;
            }
        }
    }

    /// <summary>
    /// Dungeon bosses outside rank test deal maximum health × attack_damage, rank test uses
    /// attack_damage as is, and others use maximum health × bullet_health_percent; HP_MAX 1000 and
    /// 0.05 give 50, or 100 with pattern 1 or 6.
    /// </summary>
    public double getAttackDamage()
    {
        double damage = 0;
        if (this._dungeonBoss && !GameManager.instance.GetComponent<DungeonManager>().GetRankTest_Flag)//던전 보스일 경우, 최대 체력의 비례 공격력
        {
            damage = HP_MAX * _dungeonData.attack_damage;
        }
        else if (GameManager.instance.GetComponent<DungeonManager>().GetRankTest_Flag)     // 랭크 테스트의 경우, 보스의 절대 공격력 
        {
            damage = _dungeonData.attack_damage;
        }
        else
        {
            //기본 공격만 하는 보스
            damage = HP_MAX * GameManager.instance.bossAttackPatternManager.bullet_health_percent;
        }

        if (Check_IsHave_StatusPattern(1) || Check_IsHave_StatusPattern(6))
        {
            return damage * 2d;
        }
        else
        {
            return damage;
        }

    }
    /// <summary>
    /// Rolls critical against critical_percent, where a critical multiplies damage by 12.5 so 100
    /// becomes 1250, then gets a bullet, registers it once in list_boss_bullets and adds a mover: 0
    /// straight, 1 guided, any other type none.
    /// </summary>
    public BossBullet setBullet(double damage, Vector3 ori, Vector3 target, int type)
    {
        bool _critical = false;
        float rand = Random.Range(0f, 1f);
        if (rand < _dungeonData.critical_percent)
        {
            _critical = true;
            damage = damage * 12.5;
        }

        BossBullet temp = GameManager.instance.bulletManager.setBossBullet(ori, target, damage, _critical);
        temp.transform.localScale = temp.Ori_Scale;

        if (GameManager.instance.bulletManager.list_boss_bullets.Contains(temp.gameObject) == false)
        {
            GameManager.instance.bulletManager.list_boss_bullets.Add(temp.gameObject);
        }

        switch (type)
        {
            case 0:
                temp.gameObject.AddComponent<BossBullet_MoveStraight>();
                temp.gameObject.GetComponent<BossBullet_MoveStraight>().setBullet(temp);
                break;
            case 1:
                temp.gameObject.AddComponent<BossBullet_CrazyGuide>();
                temp.gameObject.GetComponent<BossBullet_CrazyGuide>().setBullet(temp);
                break;
        }

        return temp;
    }


}
