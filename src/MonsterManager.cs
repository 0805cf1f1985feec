/*
 * Spawns and tracks the enemies of a stage: normal monsters come from a pool seeded by monster[0]
 * and are kept in list_Monsters, while the current boss is held in ObjectBossMonster.
 * monster_SpriteNumber, drawn by initMonstersSpriteNumber, should be set before setMonsters or
 * setBossMonster so that the wave and the stage boss share one sprite number; until then it is 0.
 * Targeting and area attacks read list_Monsters, the boss and the boss bullets kept by
 * bulletManager. When list_Monsters empties through delete_DieMonsterInStageManager, or
 * ActiveBombMonster kills the whole wave, stageManager.nextStage is called, so this list decides
 * when a stage ends.
 */
using UnityEngine;
using System.Collections.Generic;

public class MonsterManager : MonoBehaviour
{
	public Monster[] monster;
	public Monster[] boss_monster;
    public int monster_SpriteNumber;
    public Sprite[] monster_sprite;
    
    /// <summary>
    /// Live normal monsters of the current wave; createNewMonster adds to it, deaths remove from
    /// it, and an empty list moves the game to the next stage.
    /// </summary>
    public List<GameObject> list_Monsters;

    public GameObject prefab_BossMonster;
    /// <summary>
    /// Current boss instance or null; targeting and range attacks test it against null, so it is
    /// reset to null whenever the boss is destroyed here.
    /// </summary>
    public GameObject ObjectBossMonster;
    public GameObject MonsterCenterPos;
    
    /// <summary>
    /// Dungeon row for the current boss, written by setRankGuarder and setBossMonster.
    /// </summary>
    dungeon _curDungeonData;

    /// <summary>
    /// Exclusive upper bound of the integer Random.Range in setMonsters, so a wave has 4 to 9
    /// monsters.
    /// </summary>
    const int MAX_SET_MONSTER_AMOUNT = 10;

	/// <summary>
	/// True only after the stage-boss branch of setBossMonster; dungeon bosses leave it false.
	/// </summary>
	public bool NormalBoss;

	/// <summary>
	/// The list is created here, so any method that touches list_Monsters before Awake has run
	/// would throw on null.
	/// </summary>
	void Awake() {
		list_Monsters = new List<GameObject>();
	}

	/// <summary>
	/// The boss is destroyed outright while normal monsters go back to their pool, and the list is
	/// cleared only after the loop so every entry is returned first.
	/// </summary>
	public void clearExistMonsters(){
        if (ObjectBossMonster)
        {
            Destroy(ObjectBossMonster);
            ObjectBossMonster = null;
        }
        for (int i = 0; i < list_Monsters.Count; i++) {
            list_Monsters[i].GetComponent<Monster>().ReturnToPool();
        }
        list_Monsters.Clear();
	}
	public void initMonstersSpriteNumber(){
		// The integer overload excludes its maximum, so the number is 1 to 35.
		monster_SpriteNumber = Random.Range (1, 36);
	}
	public void setMonsters(){
        int monster_amount = Random.Range(4, MAX_SET_MONSTER_AMOUNT);
        Vector3[] monster_poses = get_RandomPosAroundCenterPos(MonsterCenterPos.transform.position, monster_amount);

        // Either 0 or 1, so on about half of the waves the first monster gets hack set to true and
        // all others false.
        int random_hack = Random.Range(0, 2);
        for (int i = 0; i < monster_amount; i++)
        {
            bool hack = false;
            if (random_hack == 1 && i == 0)
            {
                hack = true;
            }
			createNewMonster(hack).transform.position = monster_poses[i];
        }
        // MoveAllMonster draws a new random position for every listed monster, so the positions
        // set above are only where the monsters appear before moving.
        MoveAllMonster();
    }
    /// <summary>
    /// Spawns the ranking guard boss from a fixed Resources prefab at the spawn center and
    /// configures it from the given dungeon row as a dungeon boss.
    /// </summary>
    public void setRankGuarder(dungeon _temp_RankDungeonData)
    {
        _curDungeonData = _temp_RankDungeonData;

        string spritePath = "Sprites/ranking_guarder/ranking_guarder";
        GameObject p_Object = Resources.Load<GameObject>("" + spritePath);

        ObjectBossMonster = Instantiate (p_Object);
        ObjectBossMonster.transform.position = MonsterCenterPos.transform.position;
        
        // BossMonster is added at runtime, so SetSpec, the pattern and the flag can only be set
        // after this AddComponent.
        ObjectBossMonster.AddComponent<BossMonster>();
        double cur_boss_Max_health = calMonsterHealth(_curDungeonData.appear_stage, true) * _curDungeonData.hp;
        ObjectBossMonster.GetComponent<BossMonster>().SetSpec(_curDungeonData, false);
        ObjectBossMonster.GetComponent<BossMonster>().setRankGuardPattern(_temp_RankDungeonData);
        ObjectBossMonster.GetComponent<BossMonster>()._dungeonBoss = true;

        // The stage status display is refreshed after the boss is in place so it can reflect the
        // new boss.
        GameManager.instance.stageManager.updateStageStatusDisplay();
    }
	public void setBossMonster(){		
		NormalBoss = false;
		// In dungeon mode the boss prefab and its spec both come from the active dungeon;
		// otherwise a stage boss is built from prefab_BossMonster.
		if (GameManager.instance.GetComponent<DungeonManager> ().dungeon_mode) {

            int _dungeon_number = GameManager.instance.GetComponent<DungeonManager>().dungeon_number;
            _curDungeonData = GameManager.instance.GetComponent<DungeonManager>().getDungeonData(_dungeon_number);

			// The prefab path is built from the dungeon number, e.g. dungeon 3 loads
			// "BossSprite/3".
			string spritePath = "BossSprite/" + _dungeon_number;
			GameObject p_Object = Resources.Load<GameObject>("" + spritePath);

			ObjectBossMonster = Instantiate (p_Object);
			ObjectBossMonster.transform.position = MonsterCenterPos.transform.position;

			ObjectBossMonster.AddComponent<BossMonster> ();

            ObjectBossMonster.GetComponent<BossMonster>().SetSpec(_curDungeonData, false);

		} else {
			NormalBoss = true;
		// No AddComponent follows, so prefab_BossMonster must already carry a BossMonster
		// component for the GetComponent calls below.
		ObjectBossMonster = Instantiate (prefab_BossMonster);
		ObjectBossMonster.transform.position = MonsterCenterPos.transform.position;
		ObjectBossMonster.GetComponent<BossMonster> ().SetSpec (GameManager.instance.GetComponent<DungeonManager> ().getDungeonData (1), true); //boss는 던전 형식 쓰는게 매우 헷갈려서 임시로 사용
		ObjectBossMonster.GetComponent<BossMonster> ()._dungeonBoss = false;

		// Stage boss health uses the boss formula at the saved current stage, then setHp applies
		// it after SetSpec.
		double cur_boss_Max_health = GameManager.instance.GetComponent<MonsterManager> ().calMonsterHealth (GameManager.instance.stageManager.GetComponent<StageManager> ().GetSaveData.CurStage, true);
		ObjectBossMonster.GetComponent<BossMonster> ().setHp (cur_boss_Max_health);

			// The boss sprite follows the wave's sprite number, e.g. 12 loads "MonsterSprite/12".
			string spritePath = "MonsterSprite/" + monster_SpriteNumber;
			Sprite replacementSprite = Resources.Load (spritePath, typeof(Sprite)) as Sprite;
			ObjectBossMonster.GetComponent<SpriteRenderer> ().sprite = replacementSprite;
		}
		GameManager.instance.stageManager.updateStageStatusDisplay ();
	}

	/// <summary>
	/// Takes a monster from the pool, scales its health to the current stage, sets the hack flag
	/// and sprite, and registers it in list_Monsters so that stage completion tracks it.
	/// </summary>
	public Monster createNewMonster(bool hack){
        int _curStage = 0;
        if (GameManager.instance.GetComponent<DungeonManager>().dungeon_mode)
        {
            // In dungeon mode the stage level is the dungeon's appear_stage, so monster health
            // depends on the dungeon rather than on the player's saved stage.
            _curStage = GameManager.instance.GetComponent<DungeonManager>().getDungeonData(GameManager.instance.GetComponent<DungeonManager>().dungeon_number).appear_stage;
        }
        else
        {
            _curStage = GameManager.instance.stageManager.GetComponent<StageManager>().GetSaveData.CurStage;
        }

        Monster temp_monster = monster[0].GetPooledInstance<Monster>();
        temp_monster.GetComponent<Monster>().initRandomValue();
        double monster_health = calMonsterHealth(_curStage, false);
        if (GameManager.instance.GetComponent<DungeonManager>().dungeon_mode)
        {
            float p_up_Percent = GameManager.instance.GetComponent<DungeonManager>().dungeon_level_Monster_health_up_percent;
            int dungeonLevel = GameManager.instance.GetComponent<DungeonManager>().dungeon_level;
            // Health grows linearly with dungeon level, e.g. with p_up_Percent 0.1 at level 250
            // the factor is 1 + 0.1 * 249 = 25.9, and at level 1 it is 1.
            monster_health = monster_health * (1 + p_up_Percent * (dungeonLevel - 1));

            int dungeonLevel_hundreds = dungeonLevel / 100;
            // Integer division gives one doubling per full hundred levels, so level 250 yields 2^2
            // = 4 and the total factor becomes 25.9 * 4 = 103.6.
            float hundred_exp_health = Mathf.Pow(2, dungeonLevel_hundreds);
            monster_health *= hundred_exp_health;
        }
        temp_monster.GetComponent<Monster>().SetSpec(monster_health);
        temp_monster.GetComponent<Monster>().setHack(hack);
        temp_monster.GetComponent<Monster>().setRandomValues();
        Sprite temp_sprite = SpriteManager.getMonsterSprite(monster_SpriteNumber);
        temp_monster.GetComponent<Monster>().setSprite(temp_sprite);
        // Adding to the list is what makes this monster count toward the end of the stage.
        list_Monsters.Add(temp_monster.gameObject);

		return temp_monster;
	}
	/////////////////////////////////////////////////
	public static void ShuffleArray<T>(T[] array) {
		int j;
		int k;
		T temp;
		for (int i = 0; i < array.Length; i++) {
			j = Random.Range(0, array.Length);
			k = Random.Range(0, array.Length);
			temp = array[j];
			array[j] = array[k];
			array[k] = temp;
		}
	}

	/// <summary>
	/// Returns a target point near p_basic_pos: the closest normal monster inside the play area,
	/// otherwise the closest live boss bullet, otherwise the boss, otherwise the spawn center.
	/// </summary>
	public Vector3 getNearestMonsterPosition(Vector3 p_basic_pos){
        Vector3 temp_direction = p_basic_pos;

		if (list_Monsters.Count == 0) {
            if (ObjectBossMonster != null && GameManager.instance.bulletManager.Check_ActivatedBullet())
            {
                Vector3 boss_bullet_direciton = Vector3.zero;

                // Large starting value so the first bullet found always becomes the current
                // closest.
                float boss_bullet_temp_min=1000000000;
                for (int i = 0; i < GameManager.instance.bulletManager.list_boss_bullets.Count; i++)
                {
                    GameObject boss_bullet = GameManager.instance.bulletManager.list_boss_bullets[i];

                    // Bullets with x below -3 or y outside -4 to 3.2 are skipped, so only targets
                    // inside that area are picked.
                    if (boss_bullet.transform.position.x < -3f || boss_bullet.transform.position.y > 3.2f || boss_bullet.transform.position.y < -4f) continue;
                    if (boss_bullet.GetComponent<BossBullet>().Die == false)
                    {
                        float temp_distance = Vector3.Distance(p_basic_pos, boss_bullet.transform.position);
                        if (temp_distance < boss_bullet_temp_min)
                        {
                            boss_bullet_temp_min = temp_distance;
                            boss_bullet_direciton = boss_bullet.gameObject.transform.position;
                        }
                    }
                }
                // Vector3.zero serves as the "nothing found" marker, so the search falls through
                // to the boss when no live bullet lies in the area.
                if(boss_bullet_direciton != Vector3.zero)
                {
                    return boss_bullet_direciton;
                }
            }
            if (ObjectBossMonster != null)
            {
                return ObjectBossMonster.gameObject.transform.position;
            }
            else
            {
                // With neither monsters nor a boss, the spawn center is returned as the target.
                Vector3 p_direction = GameManager.instance.player.gameObject.transform.position;
                p_direction = MonsterCenterPos.transform.position;
                return p_direction;
            }
		} else {
			Vector3 temp_direction2 = new Vector3 ();

        float temp_min = 1000000000;
			for (int i = 0; i < list_Monsters.Count; i++) {
                // The same area bounds apply to monsters; if every monster lies outside them, the
                // zero vector is returned.
                if (list_Monsters[i].gameObject.transform.position.x < -3f || list_Monsters[i].gameObject.transform.position.y > 3.2f || list_Monsters[i].gameObject.transform.position.y < -4f) continue;
                float temp_distance = Vector3.Distance(p_basic_pos, list_Monsters[i].gameObject.transform.position);
				if (temp_distance < temp_min) {
					temp_min = temp_distance;
					temp_direction2 = list_Monsters [i].gameObject.transform.position;
				}
			}
            return temp_direction2;
		}
	}
	/////////////////////////////////////////////////
	public void MoveAllMonster(){
        // One fresh random position is drawn per listed monster, so the array length always
        // matches the list.
        Vector3[] monster_poses = get_RandomPosAroundCenterPos(MonsterCenterPos.transform.position, list_Monsters.Count);
        for (int i = 0; i < list_Monsters.Count; i++)
        {
            list_Monsters[i].GetComponent<Monster>().MoveToPos(monster_poses[i]);
        }
    }
    /// <summary>
    /// Damages every normal monster within range of point (distance &lt;= range inclusive), then
    /// live boss bullets in range, then the boss if it is in range.
    /// </summary>
    public void RangeAttackByDrillDrone(Vector3 point, double damage, float range, bool oneTarget, int drillLevel){
		for (int i = 0; i < list_Monsters.Count; i++) {
            Monster a_monster = list_Monsters[i].GetComponent<Monster>();
            float distance = Vector3.Distance(a_monster.transform.position, point);
			if (distance <= range ) {
				a_monster.hit (damage);
                // At drill level 4 each hit monster is also pushed with a force of 4 relative to
                // the impact point.
                if (drillLevel == 4)
                {
                    a_monster.setForctToDir(point,4.0f);
                }
                // With oneTarget the method returns after the first hit monster, so boss bullets
                // and the boss are not touched in that call.
                if (oneTarget)
                {
                    return;
                }
            }
		}

        for (int i = 0; i < GameManager.instance.bulletManager.list_boss_bullets.Count; i++)
        {
            GameObject boss_bullet = GameManager.instance.bulletManager.list_boss_bullets[i];
            if (boss_bullet.GetComponent<BossBullet>().Die == false)
            {
                float distance = Vector3.Distance(boss_bullet.transform.position, point);
                if (distance <= range)
                {
                    boss_bullet.GetComponent<BossBullet>().onHit(damage);
                }
            }
        }

        if (ObjectBossMonster != null)
        {
            float distance = Vector3.Distance(ObjectBossMonster.transform.position, point);
            if (distance <= range)
            {
                ObjectBossMonster.GetComponent<BossMonster>().hit(damage);
            }
        }
    }
    /// <summary>
    /// Splash damage around point that skips _hitObject, so the object already struck is not hit a
    /// second time here; each hit shows the damage as floating text.
    /// </summary>
    public void RangeAttackByPoint(GameObject _hitObject, Vector3 point, double damage, float range){

        for (int i = 0; i < list_Monsters.Count; i++)
        {
            Monster a_monster = list_Monsters[i].GetComponent<Monster>();
            if (a_monster.gameObject != _hitObject)
            {
                float distance = Vector3.Distance(a_monster.transform.position, point);
                if (distance <= range)
                {
                    a_monster.hit(damage);
                    FloatingTextController.CreateFloatingText(NumberChanger.Get_ABC_number(damage), a_monster.gameObject.transform);
                }
            }
        }

        for (int i = 0; i < GameManager.instance.bulletManager.list_boss_bullets.Count; i++)
        {
            BossBullet boss_bullet = GameManager.instance.bulletManager.list_boss_bullets[i].GetComponent<BossBullet>();
            if (boss_bullet.gameObject != _hitObject)
            {
                float distance = Vector3.Distance(boss_bullet.transform.position, point);
                if (distance <= range)
                {
                    boss_bullet.onHit(damage);
                    FloatingTextController.CreateFloatingText(NumberChanger.Get_ABC_number(damage), boss_bullet.gameObject.transform);
                }
            }
        }
    }
    /// <summary>
    /// Runs the death sequence of every listed monster, empties the list and moves straight to the
    /// next stage.
    /// </summary>
    public void ActiveBombMonster(){
		for (int i = 0; i < list_Monsters.Count; i++) {
			list_Monsters [i].GetComponent <Monster>().DieSequence();
		}
		list_Monsters.Clear();
        GameManager.instance.stageManager.nextStage();
    }
    /// <summary>
    /// Removes the given monster from the list and advances the stage once no normal monster is
    /// left.
    /// </summary>
    public void delete_DieMonsterInStageManager(GameObject passed_die_monster){
		for (int i = 0; i < list_Monsters.Count; i++) {
			if ( list_Monsters [i].gameObject == passed_die_monster ) {
				list_Monsters.RemoveAt (i);
			}
		}
		if (list_Monsters.Count == 0) {
			GameManager.instance.stageManager.nextStage ();
		}
	}
	/// <summary>
	/// Boss and normal monsters read different FormulaManager entries for the stage, and both are
	/// multiplied by the stage manager's pumping factor, e.g. base 1000 with factor 1.5 gives 1500.
	/// </summary>
	public double calMonsterHealth(int stageNumber, bool boss){
        double monster_health = 0;
		if (boss) {
			monster_health = GameManager.instance.GetComponent<FormulaManager> ().getCalValue (4, stageNumber);
		} else {
			monster_health = GameManager.instance.GetComponent<FormulaManager> ().getCalValue (3, stageNumber);
		}
		monster_health *= GameManager.instance.stageManager.monster_health_pumping_spec;

        return monster_health;
	}
    /// <summary>
    /// Returns amount points spread uniformly over a rectangle of ±3.5 on x and ±2.5 on y around
    /// centerPos with its z kept, e.g. x 0.5 and y -1 around the origin give (1.75, -2.5, 0); an
    /// amount of 0 gives an empty array.
    /// </summary>
    public Vector3[] get_RandomPosAroundCenterPos(Vector3 centerPos, int amount)
    {
        Vector3[] returnPoses = new Vector3[amount];

        float xRange = 3.5f;
        float yRange = 2.5f;
        for (int i = 0; i < amount; i++)
        {
            float rand_xPercent = Random.Range(-1.0f, 1.0f);
            float rand_yPercent = Random.Range(-1.0f, 1.0f);

            Vector3 rand_pos = new Vector3(centerPos.x + (rand_xPercent * xRange), centerPos.y + (rand_yPercent * yRange), centerPos.z);
            returnPoses[i] = rand_pos;
        }

        return returnPoses;
    }
}
