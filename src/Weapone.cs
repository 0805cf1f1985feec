/*
 * Turns taps into shots for one equipped weapon and keeps a blinking outline on it that matches
 * the weapon's grade. UpdateTouchCount counts taps, which come from callers or from the automatic
 * loops started in Start, and after enough taps it plays the player's rebound animation and calls
 * FireBullet. FireBullet spawns a fan of bullets, applies the fever, potion and gear modifiers,
 * and gives each bullet one movement component. UpdateSpec must run before Start, because Start
 * and every shot read weapone_data. Update_WeaponeGradeColor builds or refreshes the outline
 * child, and the blink loop lerps that outline between the colors captured by
 * Update_OriAndFadeColor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Weapone : MonoBehaviour {

    /// <summary>
    /// Taps collected toward the next shot; it goes back to 0 each time it reaches
    /// weapone_data.touch_count.
    /// </summary>
    private int m_touch_count;

    public int weaponeNumber;

    public GameObject Emitter;

    [HideInInspector]
    public WeaponeData weapone_data;

    /// <summary>
    /// Set by setFeverTime; while true, FireBullet doubles damage and scales bullets to 1.65.
    /// </summary>
    private bool m_fever_mode;

	[Header("ColorChange")]
	private GameObject _outliner_object;
	/// <summary>
	/// Fade progress in seconds, moved in 0.1 steps between 0 and _fade_Complete_Time by the blink
	/// loop.
	/// </summary>
	private float _fade_Timer;
	private float _fade_Complete_Time = 0.5f;
	/// <summary>
	/// The two ends of the blink: the full outline color and the same RGB with alpha 0.
	/// </summary>
	private Color _oriColor = new Color();
	private Color _fadeOutColor = new Color();
	/// <summary>
	/// Blink direction: true while fading toward _fadeOutColor, false while fading back.
	/// </summary>
	bool down = true;

    private Vector3 start_position;
	// Use this for initialization
	void Start () {
        this.start_position = gameObject.transform.position;

        // Reads weapone_data.type, so the spec must already be loaded; the test loop runs only for
        // other types, and only when AutoTest is on.
        if(this.weapone_data.type == 4) {
            // 타입이 4번인 무기일경우 자동으로 터트
            StartCoroutine("AutoTouch");
        } else if(GameManager.instance.AutoTest) {
            StartCoroutine("TestAutoTouch");
        }
	}

    IEnumerator AutoTouch() {
        while(true) {
            // One automatic tap every 0.25 s; the wait keeps running during a popup or a stun, so
            // ticks that fall in a pause are lost, not queued.
            yield return new WaitForSeconds(0.25f);
            if( !GameManager.instance.uiManager.POPUP_ON && !GameManager.instance.player._stunState)
            {
                UpdateTouchCount();
            }
        }
    }

    /// <summary>
    /// Test loop at 0.09 s per tap that also reports each simulated tap to the touch-count quest.
    /// </summary>
    IEnumerator TestAutoTouch() {
        while(true) {
            yield return new WaitForSeconds( 0.09f);
            if( !GameManager.instance.uiManager.POPUP_ON && !GameManager.instance.player._stunState)
            {
                UpdateTouchCount();
                GameManager.instance.questManager.UpdateQuestCondition((int)quest_condition_type.TouchCount, 1, true);
            }
        }
    }

    public void UpdateSpec() {
        // Reloads the spec for weaponeNumber and refreshes the outline, so a grade change shows at
        // once.
        this.weapone_data = GameManager.instance.weaponeManager.GetWeaponeSpecData(this.weaponeNumber);
		Update_WeaponeGradeColor();
    }
	
	public void Update_WeaponeGradeColor()
	{
		// Grade from saved data; it selects the outline material loaded from Material/<grade>.
		int number = GameManager.instance.weaponeManager.getWeaponeGradeInSavedGameData(this.weaponeNumber);		

		// Scans direct children by name; if several match, the last one is kept.
		for(int i = 0; i < this.gameObject.transform.childCount; i++)
		{
			if(this.gameObject.transform.GetChild(i).name == "outliner_object")
			{ 
				_outliner_object = this.gameObject.transform.GetChild(i).gameObject;
			}
		}

		// With no outline yet, builds one from the weapon's own sprite one sorting order higher so
		// it draws on top, and starts the blink loop; later calls reach the else branch because
		// the field persists, so this method starts only one loop per weapon.
		if(_outliner_object == null){
			_outliner_object = new GameObject("outliner_object");
			// Because worldPositionStays is false, this zero becomes the local position, so the
			// outline sits exactly on the weapon.
			_outliner_object.transform.position = Vector3.zero;
			_outliner_object.transform.SetParent(this.gameObject.transform, false);
			_outliner_object.AddComponent<SpriteRenderer>();
			_outliner_object.GetComponent<SpriteRenderer>().sprite = this.gameObject.GetComponent<SpriteRenderer>().sprite;
			_outliner_object.GetComponent<SpriteRenderer>().material = Resources.Load<Material>("Material/" + number);
			_outliner_object.GetComponent<SpriteRenderer>().sortingOrder =  this.gameObject.GetComponent<SpriteRenderer>().sortingOrder + 1;
			_outliner_object.AddComponent<SpriteOutliner>();
			
			// The colors must be captured before the blink loop starts lerping between them.
			Update_OriAndFadeColor();
           StartCoroutine( Weapone_Auto_Trans_Blink());
		}
		else
		{
			_outliner_object.GetComponent<SpriteRenderer>().sprite = this.gameObject.GetComponent<SpriteRenderer>().sprite;
			// A new grade material brings its own outline color, so the blink ends are read again
			// below.
			_outliner_object.GetComponent<SpriteRenderer>().material = Resources.Load<Material>("Material/" + number);
			
			Update_OriAndFadeColor();
		}		
		
	}
	
	public void Update_OriAndFadeColor()
	{
		if(_outliner_object != null)
		{
			// Reading .material gives this renderer its own material instance, so the blink's
			// SetColor calls leave the shared asset unchanged.
			_oriColor = _outliner_object.GetComponent<SpriteRenderer>().material.GetColor("_OutlineColor");
			_fadeOutColor = new Color(_oriColor.r, _oriColor.g, _oriColor.b, 0);
		}
	}

   

    IEnumerator Weapone_Auto_Trans_Blink() {

        while ( true )
        {
            // Each 0.1 s tick moves the timer 0.1 toward the current end; with _fade_Complete_Time
            // 0.5 a fade out takes about five ticks and the fade back about five more, and
            // Color.Lerp clamps t to 0..1, so a small float overshoot has no effect.
            yield return new WaitForSeconds( 0.1f);
            // Ticks do nothing until an outline exists.
            if (_outliner_object != null)
            {
                if (down)
                {
                    _fade_Timer += 0.1f;
                    _outliner_object.GetComponent<SpriteRenderer>().material.SetColor("_OutlineColor", Color.Lerp(_oriColor, _fadeOutColor, _fade_Timer / _fade_Complete_Time));

                    if (_fade_Timer >= _fade_Complete_Time)
                    {
                        // Clamped so the reverse fade starts from exactly full progress.
                        _fade_Timer = _fade_Complete_Time;
                        down = false;
                    }
                }
                else if (!down)
                {
                    _fade_Timer -= 0.1f;
                    _outliner_object.GetComponent<SpriteRenderer>().material.SetColor("_OutlineColor", Color.Lerp(_oriColor, _fadeOutColor, _fade_Timer / _fade_Complete_Time));
                    if (_fade_Timer <= 0)
                    {
                        _fade_Timer = 0;
                        down = true;
                    }
                }
            }
        }
    }
                                           

   public void UpdateTouchCount(){
        // Type 5 weapons ignore taps and never fire through this path.
        if(this.weapone_data.type == 5) {
            return;
        }

       
        this.m_touch_count++;

        float random = UnityEngine.Random.Range(0f, 1f);
        // Counts a second tap with probability double_touch_percent; for example, 0.2 doubles
        // about one tap in five.
        if(random < GameManager.instance.player.double_touch_percent) {
            this.m_touch_count++;
        }

        // Any surplus is dropped when the count resets: with touch_count 3, a count of 2 plus a
        // double tap gives 4, which fires once and restarts at 0.
        if(this.m_touch_count >= this.weapone_data.touch_count)  {
            this.m_touch_count = 0;

            GameManager.instance.player.PlayWeaponeBoneReboundAnimation(this.weapone_data.type);

            FireBullet();
        }
    }

    public void setFeverTime(bool flag) {
        this.m_fever_mode = flag;
    }

    public void FireBullet() {
        int bullet_no = this.weapone_data.bullet_no;
        // Here bullet_no only decides whether the shot happens; at zero or below it skips the
        // sound, the effect, the bullets and the electric check.
        if(bullet_no <= 0){
            return;
        }

        SoundManager.PlayWeaponeFireSound(this.weapone_data.attack_sound_number);

        Vector3 vec = new Vector3(0, 0, 1);

        GameObject effect_obj = GameManager.instance.effectManager.setEffect(this.weapone_data.fire_effect_type, this.Emitter.transform.position);

        if( effect_obj != null)
        {
            effect_obj.transform.rotation = this.transform.rotation;

            // Effect type 16 gets an extra -90 degree turn about the z axis on top of the weapon's
            // rotation.
            if(this.weapone_data.fire_effect_type == 16)
            {
                effect_obj.transform.Rotate(vec, -90f);
            }
        }

        double damage = 0.0;
        // Per-shot damage is player damage times weapon damage, doubled in fever, then multiplied
        // by the potion factor when that factor is nonzero; for example, 10 × 1.5 = 15, 30 in
        // fever, and 36 with a potion factor of 1.2.
        damage = GameManager.instance.player.damage * this.weapone_data.damage;

        if(this.m_fever_mode) {
            damage *= 2;
        }
        float potion_pumping = GameManager.instance.potionManager.getDmgPumping();
        if(potion_pumping != 0) {
            damage *= potion_pumping;
        }

        // multiple_attack_type_check
        int attack_num = 1;
        // The value of attack type 2 sets how many bullets this shot spawns, truncated to int;
        // without that entry one bullet fires.
        WeaponeAttackTypeData multiple_type = this.weapone_data.isHaveThisAttackType(2);
        if(multiple_type != null) {
            attack_num = (int)multiple_type.typeValue;
        } 
        for (int i = 0; i < attack_num; i++) {
            // Every bullet of a shot starts with the same damage; only the lucky roll can change
            // it per bullet.
            bullet_fire bullet_obj = GameManager.instance.bulletManager.setBullet(this.Emitter.transform.position, damage, this.weapone_data);
            
            // fever_time check
            if(this.m_fever_mode) {
                Vector3 scale = new Vector3(1.65f, 1.65f, 1.65f);
                bullet_obj.transform.localScale = scale;
                bullet_obj.m_fever_mode = true;
            } else {
                Vector3 scale = new Vector3(1f, 1f, 1f);
                bullet_obj.transform.localScale = scale;
                bullet_obj.m_fever_mode = false;
            }

            
            bullet_obj.transform.rotation = this.transform.rotation;

            // multiple_attack_type_check_rotate
            float r_y = 0f, gap_y = 10f;
            // Spreads the bullets 10 degrees apart about z around -90: 3 bullets give -100, -90
            // and -80; 2 give -95 and -85; 4 give -105, -95, -85 and -75.
            if(attack_num % 2 == 1) {
                r_y = (float)(attack_num / 2) * gap_y;
                r_y = -90f - r_y + (float)i * gap_y;
            } else {
                r_y = (float)((attack_num - 2) / 2) * gap_y;
                r_y = -95f - r_y + (float)i * gap_y;
            }

            bullet_obj.transform.Rotate(vec, r_y);

            bullet_obj.DieEffect_number = this.weapone_data.hit_effect_type;
            bullet_obj.m_MultipleHitCount = this.weapone_data.multiple_hit;
            bullet_obj.m_weapone_critical_percent = this.weapone_data.cri_percent;
            // Clears Die so the bullet starts the shot alive.
            bullet_obj.Die = false;
            bullet_obj.die_SoundNumber = this.weapone_data.hit_sound_number;
            
			// The lucky roll runs per bullet, so each bullet in a fan can get its own multiplier.
			CheckLuckyStrike( bullet_obj, damage);

            // homming_attack_type_check
            WeaponeAttackTypeData homming_type = bullet_obj.m_weaponeData.isHaveThisAttackType(5);
            if(homming_type != null) {
                // Leaves exactly one movement component: homing bullets get MoveAiming and lose
                // MoveStraight, the others the reverse, and the null checks allow for a bullet
                // object that already carries either one.
                if(bullet_obj.gameObject.GetComponent<MoveAiming>() == null) {
                    bullet_obj.gameObject.AddComponent<MoveAiming>();
                }
                Destroy(bullet_obj.gameObject.GetComponent<MoveStraight>());
                bullet_obj.gameObject.GetComponent<MoveAiming>().setBf(bullet_obj);
            } else {
                if(bullet_obj.gameObject.GetComponent<MoveStraight>() == null) {
                    bullet_obj.gameObject.AddComponent<MoveStraight>();
                }
                Destroy(bullet_obj.gameObject.GetComponent<MoveAiming>());
                bullet_obj.gameObject.GetComponent<MoveStraight>().set_Bullet(bullet_obj);
            }
        }

		// Runs once per shot, after the loop, and uses the damage from before any lucky
		// multiplier.
		checkElecStrike( damage);
    }

	/// <summary>
	/// FireBullet calls this once for each bullet.
	/// </summary>
	public void CheckLuckyStrike( bullet_fire _bullet, double damage)
	{
		// Cleared first, so a bullet keeps no lucky flag when the roll fails or the weapon has no
		// lucky gear.
		_bullet.m_luckyMode = false;

		if( this.weapone_data._LuckyGearSpec != null)
		{
			float random = UnityEngine.Random.Range(0f, 1f);
        
			// The roll is in 0..1, so _activePercent is a fraction; for example, 0.1 succeeds for
			// about one bullet in ten.
			if( random <= this.weapone_data._LuckyGearSpec._activePercent){

				float pumping_random = UnityEngine.Random.Range( this.weapone_data._LuckyGearSpec._min_damagePercent, this.weapone_data._LuckyGearSpec._max_damagePercent);

				// Multiplies the bullet's own damage by a random factor between the min and max
				// percents.
				_bullet.damage = _bullet.damage *  (double)pumping_random;
				_bullet.m_luckyMode = true;

			}		
		}

	}

	public void checkElecStrike( double damage)
	{
		if( this.weapone_data._ElecGearSpec != null)
		{
			float random = UnityEngine.Random.Range(0f, 1f);
        
			// Same 0..1 roll as the lucky check, then a range attack at the monster center with
			// damage times _elec_Pumping_Dmg_Percent; for example, 36 with 0.5 deals 18.
			if( random <= this.weapone_data._ElecGearSpec._activePercent){

				float pumping_damage = this.weapone_data._ElecGearSpec._elec_Pumping_Dmg_Percent;
				// 여기서 광역기를 사용함
				GameManager.instance.GetComponent<MonsterManager>().RangeAttackByPoint( null, GameManager.instance.GetComponent<MonsterManager>().MonsterCenterPos.transform.position, damage * pumping_damage, 1000f);

				GameManager.instance.effectManager.Set_ElecEffectData();

			}

		
		}

	}
}
