/*
 * Spawns the game's visual effects: pooled frame-by-frame sprite animations, pooled reward effects
 * that move from a start point to a finish point, lightning chains between targets, and shattering
 * copies of sprites. Animated effects are chosen by a 1-based number into
 * list_animation_sprite_data, whose entries pass frames, scale and speed to the pooled
 * SpriteEffectObject. setExplodedSprite and the explosion_Loop coroutine started in Awake share
 * list_fakeObject as a queue: the first adds sprite copies, and the second explodes one every 0.03
 * seconds. Chain segments are computed from monster, boss and boss-bullet positions, and a
 * coroutine spawns them one at a time.
 */
using System.Collections;
using System.Collections.Generic;
using Exploder2D;
using Exploder2D.Utils;
using UnityEngine;

/// <summary>
/// Per-effect settings. orign_scale is applied as a uniform local scale, and playspeed_scale
/// divides the frame time, so a value of 2 plays twice as fast.
/// </summary>
[System.Serializable]
public class AnimationSpriteData
{
    public List<Sprite> list_sprite;
    public float orign_scale=1;
    public float playspeed_scale = 1;
}

public class EffectManager : MonoBehaviour
{
    public GameObject Money_ReturnPos;
    public GameObject Jewel_ReturnPos;
    public GameObject Potion_ReturnPos;
    #region variable
    public List<AnimationSpriteData> list_animation_sprite_data;
    public EffectReward _prefabRewardEffect;
    public GameObject Prefab_ElecEffectObject;
    public GameObject Prefab_LuckyStrikeObject;
    public FakeObject _prefabEmptySpriteRenderer;
    public EffectObjectPool _effectObjectPool;
    public FontObjectPool _effectGoldObjectPool;
    #endregion
    #region Editor variable


    #endregion
    #region variable
    /// <summary>
    /// Queue of sprite copies waiting to explode; explosion_Loop consumes it from index 0.
    /// </summary>
    public List<FakeObject> list_fakeObject = new List<FakeObject>();
    #endregion

    #region method
    /// <summary>
    /// explosion_Loop is started by name and never exits, so queued copies are processed for as
    /// long as this component's coroutines run.
    /// </summary>
    private void Awake()
    {
        StartCoroutine("explosion_Loop");
    }

    public void Set_RewardTrainEffect(int type, double amount)
    {
        
    }
    /// <summary>
    /// Consecutive pairs of collected positions become segments, so N positions give N−1 segments
    /// and fewer than two give none.
    /// </summary>
    public void Set_ElecEffectData()
    {
        List<Vector3> _list_monster_pos = new List<Vector3>();

        List<Elec_EffectData> _list_elec_effect_data = new List<Elec_EffectData>();

        List<GameObject> _list_monster = GameManager.instance.GetComponent<MonsterManager>().list_Monsters;

        for (int _monster_index = 0; _monster_index < _list_monster.Count; _monster_index++)
        {
            // 일반 몬스터 위치를 List에 넣는다.
            GameObject _monster = _list_monster[_monster_index];
            _list_monster_pos.Add(_monster.transform.position);
        }
        // 보스 몬스터도 potition에 추가한다.
        GameObject Boss_Monster = GameManager.instance.GetComponent<MonsterManager>().ObjectBossMonster;

        if (Boss_Monster != null)
        {
            _list_monster_pos.Add(Boss_Monster.transform.position);
        }
       // 보스 총알 위치도 추가한다.
        List<GameObject> _list_boss_bullet = GameManager.instance.bulletManager.list_boss_bullets;
        for (int _boss_bullet_index = 0; _boss_bullet_index < _list_boss_bullet.Count; _boss_bullet_index++)
        {
            _list_monster_pos.Add(_list_boss_bullet[_boss_bullet_index].gameObject.transform.position);
        }

       // 몬스터 position + 보스 몬스터 + 보스 총알 positopn

       // n-1번째 relative Positiond와 n+1 relative Position을 구한다.
       // 중간점의 center position을 구하고, angle을 구해 list_elec_effect_data에 넣는다.
        for (int _monster_index = 0; _monster_index < _list_monster_pos.Count; _monster_index++)
        {
            // 마지막 position 전까지만 실행된다.
            if (_monster_index < _list_monster_pos.Count - 1)
            {
                // center position
                Vector3 _center_position = Vector3.Lerp(_list_monster_pos[_monster_index], _list_monster_pos[_monster_index + 1], 0.5f);

                // For points (0,0,0) then (2,2,0) the direction is (2,2,0), atan2 gives 45
                // degrees, and the Lerp above gives the centre (1,1,0).
                Vector3 _direction = _list_monster_pos[_monster_index + 1] - _list_monster_pos[_monster_index];

                // y, x로 atan
                float _angle = Mathf.Atan2(_direction.y, _direction.x) * Mathf.Rad2Deg;
                Elec_EffectData _data;

                _data = new Elec_EffectData();
                _data._centerPos = _center_position;
                _data._Angle = _angle;
                _list_elec_effect_data.Add(_data);
            }
        }
        // The list is passed to the coroutine, which spawns all its segments and then clears it.
        StartCoroutine("ElecEffectPool", _list_elec_effect_data);
    }
    /// <summary>
    /// Spawns one chain prefab per segment, waiting 0.04 seconds before each. Each prefab sits at
    /// the segment centre, turned about Z by the segment's angle so its local X axis points along
    /// the segment; five segments take 0.2 seconds.
    /// </summary>
    IEnumerator ElecEffectPool(List<Elec_EffectData> list_elect_effect_data)
    {
        int _index = 0;
        while (list_elect_effect_data.Count > _index)
        {
            yield return new WaitForSeconds(0.04f);

            GameObject _elecObject = Instantiate(Prefab_ElecEffectObject);
            _elecObject.transform.position = list_elect_effect_data[_index]._centerPos;
            _elecObject.transform.rotation = Quaternion.AngleAxis(list_elect_effect_data[_index]._Angle, Vector3.forward);
            _index++;
        }
        list_elect_effect_data.Clear();
    }
    /// <summary>
    /// effectNumber is 1-based: 1 selects the first entry, and 0 or any number past the list
    /// returns null without taking an object from the pool.
    /// </summary>
    public GameObject setEffect(int effectNumber, Vector3 position)
    {
        if (effectNumber < 1 || effectNumber > list_animation_sprite_data.Count)
            return null;
        AnimationSpriteData _animation_sprite_data = list_animation_sprite_data[effectNumber - 1];
        
        EffectPooledObject _return_object = _effectObjectPool.GetObject();

        _return_object.transform.position = position;
        // init resets the rotation to the one captured in the effect's Awake, so the extra −90
        // degree turn for effect 16 below does not build up when a pooled object is reused.
        // ModifyPlaySpeed must come after init, because init resets the frame time.
        _return_object.GetComponent<SpriteEffectObject>().init(_animation_sprite_data.list_sprite);

        _return_object.GetComponent<SpriteEffectObject>().ModifyPlaySpeed(_animation_sprite_data.playspeed_scale);
        _return_object.transform.localScale = new Vector3(_animation_sprite_data.orign_scale, _animation_sprite_data.orign_scale,
            _animation_sprite_data.orign_scale);

        if (effectNumber == 16)
        {
            _return_object.transform.Rotate(new Vector3(0, 0, -90), Space.Self);
        }

        return _return_object.gameObject;
    }

    public GameObject set_LuckyStrike_Effect(Vector3 position)
    {
        GameObject _return_object = Instantiate(Prefab_LuckyStrikeObject);
        _return_object.transform.localScale = Prefab_LuckyStrikeObject.transform.localScale;
        _return_object.transform.position = position;

        return _return_object;
    }
    /// <summary>
    /// Takes a pooled reward object, gives it the start and finish points and the reward type and
    /// amount, then places it at start_pos.
    /// </summary>
    public GameObject setRewardEffect(Vector3 start_pos,Vector3 finish_pos,double amount,int rewardType)
    {
        EffectReward _return_object = _effectGoldObjectPool.GetObject().GetComponent<EffectReward>();


        _return_object.ShowEffect(start_pos, finish_pos);
        _return_object.SetSpec(rewardType,amount);

        _return_object.transform.position = start_pos;

        return _return_object.gameObject;
    }
    /// <summary>
    /// Makes a short-lived copy of the passed object's transform, sprite and colour from the
    /// exploder pool and queues it for explosion_Loop. The copy returns to its pool one second
    /// later. If the pool yields nothing, nothing is queued.
    /// </summary>
    public void setExplodedSprite(GameObject _passedObject)
    {

        
        FakeObject _returnObject = (FakeObject)GameManager.instance.FakeEffectObjectPool.GetObjectForExploder();
        if (_returnObject != null)
        {
            // Removing the copy before adding it again keeps a reused copy in the queue only once,
            // at the back.
            if (list_fakeObject.Contains(_returnObject))
            {
                list_fakeObject.Remove(_returnObject);
            }
            _returnObject.transform.position = _passedObject.transform.position;
            _returnObject.transform.localEulerAngles = _passedObject.transform.localEulerAngles;
            _returnObject.transform.localScale = _passedObject.transform.localScale;
            _returnObject.GetComponent<SpriteRenderer>().sprite = _passedObject
                .GetComponent<SpriteRenderer>().sprite;
            _returnObject.GetComponent<SpriteRenderer>().color = _passedObject
                .GetComponent<SpriteRenderer>().color;


            _returnObject.return_to_pool_later();

            list_fakeObject.Add(_returnObject);
        }


    }

    /// <summary>
    /// Every 0.03 seconds takes the oldest queued copy, moves the shared Exploder2D instance to
    /// that copy's centroid, explodes with radius 1 and plays fire sound 39. At most one copy is
    /// handled per tick, so ten queued copies take about 0.3 seconds.
    /// </summary>
    IEnumerator explosion_Loop()
    {
        float explosion_term = 0.03f;
        while (true)
        {
            yield return new WaitForSeconds(explosion_term);
            if (list_fakeObject.Count != 0)
            {
                FakeObject _passed_fakeObject = list_fakeObject[0];
                
                Exploder2DObject Exploder2DInstance = Exploder2DSingleton.Exploder2DInstance;

                if (Exploder2DInstance)
                {
                    Exploder2DInstance.gameObject.transform.position = Exploder2DUtils
                        .GetCentroid(_passed_fakeObject.gameObject);
                    Exploder2DInstance.Radius = 1;
                    Exploder2DInstance.Explode();
                }

                // The copy is dequeued and the sound plays even when no Exploder2D instance
                // exists.
                list_fakeObject.RemoveAt(0);
                SoundManager.PlayWeaponeFireSound(39);
            }
        }
    }
    #endregion
}
