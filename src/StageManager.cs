/*
 * Drives the stage loop: normal kills count up to a goal, then a boss fight runs against a timer,
 * and its success or failure advances or resets the stage. Stage progress lives in _saveData,
 * written as JSON to StageSaveData.gd under the persistent data path. Dungeon runs reuse the same
 * boss flag and timer, with DungeonManager deciding their sub-stages. After each change,
 * MonsterManager spawns are rescheduled through Invoke by method name. monster_health_pumping_spec
 * and calStageGetGold give the health multiplier and gold reward for the stage in play.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StageManager : MonoBehaviour {
	/// <summary>
	/// Shared by both display methods, which clear it before each use.
	/// </summary>
	StringBuilder _stringBuilder = new StringBuilder();
	public float setMonster_Term = 0.2f;

	public StageSaveData _saveData;
	public Text stageStatusDisplay;
	/// <summary>
	/// Normal kills in the current stage; update_SubStage_Up compares it with
	/// normal_monster_kill_count_Goal, and it is reset to zero on stage up or boss failure.
	/// </summary>
	int normal_monster_kill_count;

	public StageSaveData GetSaveData{get{return this._saveData;}}

	/// <summary>
	/// While true, Update advances boss_timer each frame and the boss timer bar can run out.
	/// </summary>
	bool boss_Battle;

	public bool _BossBattle{get{return this.boss_Battle;}}

	/// <summary>
	/// Elapsed boss seconds, including time added by attacks; clear_BossTime resets it.
	/// </summary>
	float boss_timer;

	public GameObject prefab_DungeonMoodEffectObject;
	[HideInInspector]
	public GameObject Object_MoodEffect;

	public GameObject prefab_DungeonFailEffectObject;
	[HideInInspector]
	public GameObject Object_DungeonFailEffect;

	/// <summary>
	/// When the file is missing or fails to parse, a fresh save with CurStage 1 is written at once.
	/// </summary>
	private void Awake()
	{

		this._saveData = this.Load_StageData();		
		if(this._saveData == null)
		{
			this._saveData = new StageSaveData();
			this.Save_StageData();
		}

		btn_Dungeon_Retreat.gameObject.SetActive(false);
	}	

	public bool ToggleStageLock()
	{
		StageLOCK = !StageLOCK;
		return StageLOCK;
	}

	public void init_MonsterHealthPumpingSpec(int P_stageNumber)
	{
		// Multiplies in 1 + pumping_spec for every dungeon whose appear_stage is strictly below
		// the given stage. With dungeons at stages 10 (0.5) and 20 (0.2), stage 10 gives 1.0,
		// stage 15 gives 1.5 and stage 25 gives 1.5 × 1.2 = 1.8.
		monster_health_pumping_spec = 1.0f;
		List<dungeon> _dungeonList = GameManager.instance.GetComponent<DungeonManager>().m_list_dungeon;
		for(int i=0;i<_dungeonList.Count;i++)
		{
			dungeon _dungeon = _dungeonList[i];
			if(P_stageNumber > _dungeon.appear_stage)
			{
				monster_health_pumping_spec *= 1.0f + _dungeon.pumping_spec;
			}
		}
	}
	
	public void Save_StageData()
	{
		// Nothing is written while GameManager reports SaveLock; with no GameManager instance the
		// file is still written.
		if(GameManager.instance != null && GameManager.instance.SaveLock)
		{
			return;
		}

		string json = JsonUtility.ToJson(this._saveData);
		
		// Overwrites the whole file with the current save on each call.
		File.WriteAllText(Application.persistentDataPath + "/StageSaveData.gd", json);
		
	}
	
	/// <summary>
	/// Returns null both for a missing file and for a parse failure; a read failure is thrown, so
	/// the caller does not take it for a missing file.
	/// </summary>
	public StageSaveData Load_StageData()
	{

		if(File.Exists(Application.persistentDataPath + "/StageSaveData.gd"))
		{
			try
			{
				string json = File.ReadAllText(Application.persistentDataPath + "/StageSaveData.gd");
				return JsonUtility.FromJson<StageSaveData>(json);
			}
			catch(ArgumentException)
			{
				return null;
			}
		}		
		return null;
	}

	/// <summary>
	/// Runs after Awake has loaded the save, so CurStage is available for the health multiplier
	/// before the first monsters are set.
	/// </summary>
	void Start () {
		StageLOCK = false;
		this.init_MonsterHealthPumpingSpec(this.GetSaveData.CurStage);
		GameManager.instance.GetComponent<MonsterManager>().initMonstersSpriteNumber();
		GameManager.instance.GetComponent<MonsterManager>().setMonsters();
		this.updateStageStatusDisplay();
	}	

	public void setRankTestGame(dungeon _dungeonRankData)
	{
		// Raising boss_Battle is what starts the boss timer in Update.
		boss_Battle = true;
	}
	public Text Text_RankTest_StackDamage;

	/// <summary>
	/// When true, update_SubStage_Up stops counting kills, so the stage never reaches its boss.
	/// </summary>
	public bool StageLOCK = false;
	
	public Button btn_Dungeon_Retreat;
	public void setDungeonByNumber(int p_dungeonNumber, int p_dungeonLevel, bool stageUp)
	{
		dungeon _dungeonData = GameManager.instance.GetComponent<DungeonManager>().getDungeonData(p_dungeonNumber);
		
		// Scales monster health by the dungeon's appear_stage rather than the saved stage;
		// fail_HuntingBoss and Success_HuntingBoss recompute it from CurStage afterwards.
		this.init_MonsterHealthPumpingSpec(_dungeonData.appear_stage);
        GameManager.instance.GetComponent<MonsterManager>().clearExistMonsters();

        // Dungeon runs reuse the boss flag so the same timer and failure path apply to them.
        boss_Battle = true;
		
		GameManager.instance.GetComponent<DungeonManager>().setDungeon(p_dungeonNumber, p_dungeonLevel, stageUp);

		this.updateStageStatusDisplay();
		SetDungeonMoodEffect(true);
	}

	public void SetDungeonFailEffect()
	{
		// Parented to the main canvas and moved to the first sibling, so the other canvas children
		// draw over it; ClearDungeonFailEffect removes it 1.4 seconds later through an Invoke by
		// method name.
		this.Object_DungeonFailEffect = Instantiate(this.prefab_DungeonFailEffectObject, GameManager.instance.MainCanvas.transform);
		this.Object_DungeonFailEffect.transform.SetAsFirstSibling();
		this.Invoke("ClearDungeonFailEffect", 1.4f);

	}
	public void ClearDungeonFailEffect()
	{
		if(this.Object_DungeonFailEffect != null)
		{
			Destroy(this.Object_DungeonFailEffect);
			this.Object_DungeonFailEffect = null;
		}
	}

	public void SetDungeonMoodEffect(bool flag)
	{
		if(flag)
		{
			// A true flag instantiates a new effect and replaces the stored reference; a false
			// flag destroys the stored one, if any.
			this.Object_MoodEffect = Instantiate(prefab_DungeonMoodEffectObject);
		}else
		{
			if(this.Object_MoodEffect != null)
			{
				Destroy(this.Object_MoodEffect);
				this.Object_MoodEffect = null;
			}
		}
	}

	public void update_Stage()
	{
		// Boss bullets left on screen are cleared before the next spawn.
		GameManager.instance.bulletManager.GetComponent<BulletManager> ().Clear_RemainBossBullets ();

		// Cancelling before invoking leaves a single pending setMonsters call, scheduled
		// setMonster_Term seconds ahead.
		GameManager.instance.GetComponent<MonsterManager>().CancelInvoke("setMonsters");
		GameManager.instance.GetComponent<MonsterManager>().Invoke("setMonsters",setMonster_Term);

		this.updateStageStatusDisplay();
	}
	public void fail_HuntingBoss ()
	{

		this.SetDungeonFailEffect();

		// Health scaling returns to the saved CurStage, undoing any dungeon scaling set by
		// setDungeonByNumber.
		this.init_MonsterHealthPumpingSpec(this.GetSaveData.CurStage);
		GameManager.instance.GetComponent<MonsterManager>().clearExistMonsters();
		boss_Battle = false;
		normal_monster_kill_count = 0;
		this.clear_BossTime();
		GameManager.instance.GetComponent<DungeonManager>().FailDungeonClear();
		this.update_Stage();
		GameManager.instance.uiManager.Ui_MainScreen.GetComponent<UI_mainScreen>().btn_stage_lock.GetComponent<UI_MainBtnStageLock>().hide(false);
		
		this.SetDungeonMoodEffect(false);
	}
	public void Success_HuntingBoss ()
	{
		GameManager.instance.GetComponent<MonsterManager>().clearExistMonsters();
		boss_Battle = false;
		this.clear_BossTime();

		// In a dungeon the stage only advances when DungeonManager's stage_up_flag is set;
		// otherwise the multiplier taken from the dungeon's appear_stage is put back to the saved
		// stage.
		if(GameManager.instance.GetComponent<DungeonManager>().dungeon_mode)
		{
			GameManager.instance.GetComponent<DungeonManager>().SuccessDungeonClear();

			GameManager.instance.questManager.UpdateQuestCondition((int)quest_condition_type.DungeonClearCount, 1, true);


			if(GameManager.instance.GetComponent<DungeonManager>().stage_up_flag)
			{
				this.StageNumberUp();
			}else
			{
				this.init_MonsterHealthPumpingSpec(this.GetSaveData.CurStage);
			}
			
			
		}else
		{
			// Outside dungeons a boss win always moves to the next stage.
			this.StageNumberUp();
		}
		this.update_Stage();
		GameManager.instance.uiManager.Ui_MainScreen.GetComponent<UI_mainScreen>().btn_stage_lock.GetComponent<UI_MainBtnStageLock>().hide(false);
		
		
		this.SetDungeonMoodEffect(false);
	}

	public Animator _stageBackground_Animator;
	public void StageNumberUp()
	{
		_stageBackground_Animator.Play("map_ani2");

		GameManager.instance.GetComponent<MonsterManager>().initMonstersSpriteNumber();

		normal_monster_kill_count = 0;
		// The stage changes in the save and is written to disk at once, and the health multiplier
		// is then recomputed for the new CurStage.
		_saveData.updateStage();

		this.Save_StageData();

		this.init_MonsterHealthPumpingSpec(this.GetSaveData.CurStage);

		// Reports CurStage minus one, read after updateStage, as the stage-clear quest value.
		GameManager.instance.questManager.UpdateQuestCondition((int)quest_condition_type.StageClear, _saveData.CurStage - 1, true);
	}

	public void Update_BossStackDamage(double stack_damage)
	{
		// Clears the shared builder, then writes a label line and the damage in NumberChanger's
		// short form.
		this._stringBuilder.Remove(0, this._stringBuilder.Length);

		this._stringBuilder.Append("명예점수\n");
		this._stringBuilder.Append(NumberChanger.Get_ABC_number(stack_damage));
		this.Text_RankTest_StackDamage.text = this._stringBuilder.ToString();
	}
	
	public void updateStageStatusDisplay()
	{
		this._stringBuilder.Remove(0, this._stringBuilder.Length);

		// Dungeon mode shows the dungeon name while its boss is up, or a "name … (count/limit)"
		// progress line before it. It then returns early, so the stage text animation plays only
		// outside dungeons.
		bool _dungeon_mode = GameManager.instance.GetComponent<DungeonManager>().dungeon_mode;

		if(_dungeon_mode)
		{
			
			dungeon _curDungeonData = GameManager.instance.GetComponent<DungeonManager>().cur_dungeonData;
			if(GameManager.instance.GetComponent<DungeonManager>().boss_On)
			{
				stageStatusDisplay.text = _curDungeonData.name.ToString();
				this.Boss_Timer_Bar.gameObject.SetActive(true);
				this.Boss_Health_Bar.gameObject.SetActive(true);

				// A rank test shows stacked damage in place of the boss health bar.
				if(GameManager.instance.GetComponent<DungeonManager>().GetRankTest_Flag)
				{
					this.Boss_Health_Bar.gameObject.SetActive(false);
					this.Text_RankTest_StackDamage.gameObject.SetActive(true); 
				}
			}else
			{
				this.Boss_Timer_Bar.gameObject.SetActive(true);
				this.Boss_Health_Bar.gameObject.SetActive(false);
				this.Text_RankTest_StackDamage.gameObject.SetActive(false);
				
				this._stringBuilder.Append(_curDungeonData.name);
				this._stringBuilder.Append(" 처치하러\n가는 중(");
				this._stringBuilder.Append(GameManager.instance.GetComponent<DungeonManager>().dungeon_monster_clearCount);
				this._stringBuilder.Append("/");
				this._stringBuilder.Append(GameManager.instance.GetComponent<DungeonManager>().dungeon_monster_clearCount_Limit);
				this._stringBuilder.Append(")");
				stageStatusDisplay.text = this._stringBuilder.ToString();
				
			}
			// The timer bar stays visible in both dungeon states.
			this.Boss_Timer_Bar.gameObject.SetActive(true);
			return;
		}

		if(boss_Battle)
		{
		stageStatusDisplay.text = "BossBattle";
		stageStatusDisplay.color = Color.red;
		this.Boss_Timer_Bar.gameObject.SetActive(true);
			this.Boss_Health_Bar.gameObject.SetActive(true);
			this.Text_RankTest_StackDamage.gameObject.SetActive(false);
	


		}else{

		// Builds three lines: kills over goal, current stage and record stage. With 3 kills, goal
		// 7, CurStage 12 and ClearStage 15, the first line is 3/7, followed by the 12 and 15
		// lines.
		this._stringBuilder.Append(this.normal_monster_kill_count);
		this._stringBuilder.Append("/");
		this._stringBuilder.Append(this.normal_monster_kill_count_Goal);
		this._stringBuilder.Append("\n");

		this._stringBuilder.Append("현재 : ");
		this._stringBuilder.Append(this._saveData.CurStage);
		this._stringBuilder.Append("스테이지\n");

		this._stringBuilder.Append("기록 : ");
		this._stringBuilder.Append(this._saveData.ClearStage);
		this._stringBuilder.Append("스테이지");
		
		stageStatusDisplay.text = this._stringBuilder.ToString();
		stageStatusDisplay.color = Color.white;
		this.Boss_Timer_Bar.gameObject.SetActive(false);
		this.Boss_Health_Bar.gameObject.SetActive(false);
		this.Text_RankTest_StackDamage.gameObject.SetActive(false);
		}
		this.stageStatusDisplay.gameObject.GetComponent<Animator>().Play("text_stage_ani");

	}
	public Slider Boss_Timer_Bar;
	public Slider Boss_Health_Bar;
	public int normal_monster_kill_count_Goal = 7;

	public float monster_health_pumping_spec = 1.0f;
	/// <summary>
	/// Boss time runs only during a boss fight and is checked against the limit every frame.
	/// </summary>
	void Update () {
		if(boss_Battle)
		{
			boss_timer += Time.deltaTime;
			this.update_BossTimer();
		}
	}

	public void Increase_boss_timer_ByAttack()
	{
		if(boss_Battle)
		{
			// Each hit while the boss is up adds a tenth of the time limit; with a 30-second
			// limit, a hit uses 3 seconds of the bar.
			float add_time = GameManager.instance.GetComponent<DungeonManager>().getBossTimer() * 0.1f;
			boss_timer += add_time;
			this.Boss_Timer_Bar.GetComponent<Animator>().Play("time_bar_ani1");
		}
	}
	public void update_BossTimer()
	{
		// Fraction of the limit used: boss_timer 15 of 30 gives 0.5 and a half-full bar, and at
		// 1.0 or more the fight is lost.
		float cur_bossTimer = boss_timer / GameManager.instance.GetComponent<DungeonManager>().getBossTimer();
		
		Boss_Timer_Bar.value = 1  - cur_bossTimer;
		
		if(cur_bossTimer >= 1.0f)
		{
			// 레이드 모드 
			if(GameManager.instance.GetComponent<DungeonManager>().GetRankTest_Flag)
			{
				GameManager.instance.uiManager.ShowSubPopup(GameManager.instance.uiManager.Popup_Stage_Rank_Test_Result);
				
				// The rank test result reads the boss's stacked damage before fail_HuntingBoss
				// runs clearExistMonsters.
				GameManager.instance.uiManager.Popup_Stage_Rank_Test_Result.GetComponent<ui_rank_test_result>().SetSpec(GameManager.instance.GetComponent<MonsterManager>().ObjectBossMonster.GetComponent<BossMonster>()._StackDamage);
			}
			// Time running out counts as a failure in both normal and rank test fights.
			this.fail_HuntingBoss();
		}
	}

	public double Cal_Init_StageFee()
	{
		// Sums formula 11 times the stage pumping over stages 1 through CurStage. With CurStage 3
		// the result is f(1)p(1) + f(2)p(2) + f(3)p(3), and a CurStage below 1 gives 0.
		double _result = 0;

		int _formula_no = 11;

		int _cur_stage = GetSaveData.CurStage;

        for (int i = 1; i <= _cur_stage; i++)
		{
			double _goldReword = GameManager.instance.GetComponent<FormulaManager>().getCalValue(_formula_no, i);
			double _stage_pumping = GameManager.instance.GetComponent<DungeonManager>().getStagePumping(i);
			
			_goldReword *= _stage_pumping;

			_result += _goldReword;
		}

		return _result;
	}
	public void clear_BossTime()
	{
		boss_timer = 0.0f;
	}
	
	
	
	
	public bool StageInit()
	{
		// The gold for all stages played is paid before CurStage is reset, since Cal_Init_StageFee
		// reads CurStage.
		GameManager.instance.resourceManager.updateGold(this.Cal_Init_StageFee(),true);

		this.GetSaveData.initCurStage();
		this.Save_StageData();

		// fail_HuntingBoss then rescales health from the reset stage and restarts spawning; this
		// method always returns false.
		this.fail_HuntingBoss();

		return false;
	}
	public void nextStage()
	{
		// In a dungeon, DungeonManager decides between another normal monster and its boss.
		if(GameManager.instance.GetComponent<DungeonManager>().dungeon_mode)
		{
			if(GameManager.instance.GetComponent<DungeonManager>().updateSubStageUp())
			{
				
				GameManager.instance.GetComponent<MonsterManager>().CancelInvoke("setMonsters");
				GameManager.instance.GetComponent<MonsterManager>().Invoke("setMonsters",this.setMonster_Term);
			}else
			{
				GameManager.instance.GetComponent<MonsterManager>().CancelInvoke("setBossMonster");
				GameManager.instance.GetComponent<MonsterManager>().Invoke("setBossMonster",this.setMonster_Term);
				
			}
			return;
		}

		// update_SubStage_Up returns false once the kill goal is reached. A dungeon tied to
		// CurStage then starts through setDungeonWithStageUp; otherwise the stage boss spawns.
		if(this.update_SubStage_Up())
		{
			
			GameManager.instance.GetComponent<MonsterManager>().CancelInvoke("setMonsters");
			GameManager.instance.GetComponent<MonsterManager>().Invoke("setMonsters",this.setMonster_Term);
		}else
		{
			dungeon _dungeonData = GameManager.instance.GetComponent<DungeonManager>().checkDungeonByStageNumber(this.GetSaveData.CurStage);
			if(_dungeonData != null)
			{
				this.Invoke("setDungeonWithStageUp",this.setMonster_Term);
			}else
			{
				GameManager.instance.GetComponent<MonsterManager>().CancelInvoke("setBossMonster");
				GameManager.instance.GetComponent<MonsterManager>().Invoke("setBossMonster",this.setMonster_Term);
				
			}
		}
		
	}
	public void setDungeonWithStageUp()
	{
			// Looks the dungeon up again, because this runs setMonster_Term seconds after
			// nextStage scheduled it; the dungeon opens at level 1 with the stage-up flag set.
			dungeon _dungeonData = GameManager.instance.GetComponent<DungeonManager>().checkDungeonByStageNumber(this.GetSaveData.CurStage);
			if(_dungeonData != null)
			{
				GameManager.instance.GetComponent<DungeonManager>().setDungeon(_dungeonData.no, 1, true);
			}
	}
	public bool update_SubStage_Up()
	{
		// Uses equality: with goal 7, calls at counts 0 to 6 raise the count and return true, and
		// the call at 7 sets boss_Battle and returns false.
		if(normal_monster_kill_count == normal_monster_kill_count_Goal)
		{
			boss_Battle = true;
			return false;
		}else
		{
			// Under StageLOCK the count stays put and true is returned, so normal monsters keep
			// coming.
			if(StageLOCK)
			{
				return true;
			}else
			{
				normal_monster_kill_count++;
				this.updateStageStatusDisplay();
				
				return true;
			}
		}
	}
	public double calStageGetGold()
	{
		int cur_stage = this._saveData.CurStage;
		// Dungeon rewards use the dungeon's appear_stage as the stage.
		if(GameManager.instance.GetComponent<DungeonManager>().dungeon_mode)
		{
			cur_stage = GameManager.instance.GetComponent<DungeonManager>().cur_dungeonData.appear_stage;
		}

		double result = 0;

		int _formula_no = 5;
		// && binds tighter than ||, so this reads (boss_Battle && boss_On) || NormalBoss. The boss
		// formula 6 replaces formula 5, and NormalBoss is cleared so it applies to one reward.
		if(boss_Battle && GameManager.instance.GetComponent<DungeonManager>().boss_On || GameManager.instance.GetComponent<MonsterManager>().NormalBoss)
		{
			_formula_no = 6;

			GameManager.instance.GetComponent<MonsterManager>().NormalBoss = false;
		}


		// The formula value is then scaled by the stage pumping and the potion money multiplier.
		result = GameManager.instance.GetComponent<FormulaManager>().getCalValue(_formula_no,cur_stage);

		double _stagePumping = GameManager.instance.GetComponent<DungeonManager>().getStagePumping(cur_stage);
		result *= _stagePumping;
		
		result *= GameManager.instance.potionManager.GetMoneyPumping;

		return result;
		
	}
}
