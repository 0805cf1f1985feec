/*
 * Animates one pooled label for 0.5 seconds, then returns it to the pool. Over that time it pops
 * in at 2.4 times its prefab scale, shrinks to 0.8 times, settles back to normal size, fades its
 * outline from white toward its original colors, and rises above a followed object.
 * FloatingTextController takes an instance from the pool and calls initSetting before the next
 * Update. The followed object's FontTargetObject list is shared: setGoal pushes older labels
 * upward when a new one arrives, and each label removes itself from that list when it expires.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class FloatingText : FontPooledObject
{
    [HideInInspector]
    private float lerpTime = 0.5f;
	public float currentLerpTime;


	/// <summary>
	/// Phase lengths in seconds, each multiplied by 0.7 in Awake: 0.075 becomes 0.0525 for the
	/// color fade, 0.15 becomes 0.105 for the shrink, and 0.05 becomes 0.035 for the settle.
	/// </summary>
	public float color_return_time = 0.075f;
	public float move_first_return_time = 0.15f;
	public float scale_return_time = 0.05f;
	int count = 1;

	private Vector3 start;
	private Vector3 goal;

	private float move_speed = 1.5f;
	private float distance_scale = 0.4f;
	public GameObject _followObject;
	private bool _die = false;
	private float move_distance;
	float x_move_scale = 0;
	float push_value = 0;
	Vector3 _object_pos;
	public bool object_die = false;
	private float push_value_minus_speed = 2f;
    Text _fontText;
    Color ori_Effect_color, ori_Glint_color;
    CustomOutline _customOutline;
    Vector3 _ori_scale;
    Vector3 _big_Scale;
    Vector3 _small_scale;
    float temp_percent;
	/// <summary>
	/// Child 0 must carry both Text and CustomOutline. The three scales are captured once from the
	/// prefab scale, before any animation changes it, so every reuse from the pool starts from the
	/// same sizes.
	/// </summary>
	void Awake()
    {
        _fontText = transform.GetChild(0).GetComponent<Text>();
        _customOutline = transform.GetChild(0).GetComponent<CustomOutline>();
        ori_Effect_color = _customOutline.effectColor;
        ori_Glint_color = _customOutline.glintColor;
        _small_scale = transform.localScale * 0.8f;
        _ori_scale = transform.localScale;
        _big_Scale = _ori_scale * 2.4f;


        init_SpeedScale();
    }

    /// <summary>
    /// Each call multiplies the three phase lengths by 0.7 again, so a second call would compound
    /// the factor to 0.49.
    /// </summary>
    public void init_SpeedScale()
    {
        float scale = 0.7f;

        color_return_time = color_return_time * scale;
        move_first_return_time = move_first_return_time * scale;
        scale_return_time = scale_return_time * scale;


    }

    public void setSoonDie()
    {
    }

    void Update()
    {
        if (!_die)
        {
            currentLerpTime += Time.deltaTime;
            // On expiry the time is clamped for this frame's last animation step. The label leaves
            // the followed object's list only while still attached, and it goes back to the pool;
            // the rest of this Update still runs once.
            if (currentLerpTime >= lerpTime)
            {
                _die = true;
                currentLerpTime = lerpTime;
                if (!object_die && _followObject != null)
                {
                    FontTargetObject fontTargetObject = _followObject.GetComponent<FontTargetObject>();
                    if (fontTargetObject != null)
                    {
                        fontTargetObject.list_TextFont.Remove(gameObject);
                    }
                }
                ReturnToPool();
            }

            temp_percent = currentLerpTime / color_return_time;

            if (temp_percent <= 1)
            {
                _customOutline.effectColor = Color.Lerp(Color.white, ori_Effect_color , temp_percent);
                _customOutline.glintColor = Color.Lerp(Color.white, ori_Glint_color , temp_percent);
            }

            // Scale runs in two phases: 2.4x to 0.8x over the first 0.105 s, then 0.8x to 1x over
            // the next 0.035 s. For example, at 0.0525 s the ratio is 0.5 and the scale is 1.6
            // times the original; after 0.14 s the scale is no longer touched.
            temp_percent = currentLerpTime / move_first_return_time;
            float scale_percent = (currentLerpTime - move_first_return_time) / scale_return_time;

            if (temp_percent <= 1)
            {
                transform.localScale = Vector3.Lerp(_big_Scale, _small_scale , temp_percent);
            }
            else if(scale_percent > 0 && scale_percent <= 1)
            {
                transform.localScale = Vector3.Lerp(_small_scale, _ori_scale , scale_percent);
            }

            move_distance += move_speed * Time.deltaTime;

            // Pending push from setGoal is spent at 6.3 units per second (1.5 × 4.2) on top of the
            // base rise of 1.5 per second. A push of 0.4 is used up in about 0.063 s; an overshoot
            // is clamped so no negative push remains.
            if (push_value > 0)
            {

                float temp_push = (move_speed * 4.2f) * Time.deltaTime;
                move_distance += temp_push;
                push_value -= temp_push;
                if (push_value <= 0)
                {
                    push_value = 0;
                }
                
            }

            if (!object_die && _followObject != null)
            {
                _object_pos = _followObject.transform.position;
                goal = new Vector3(_followObject.transform.position.x + x_move_scale, _followObject.transform.position.y + move_distance, _followObject.transform.position.z);
                transform.position = goal;
            }
            else
            {
                goal = new Vector3(_object_pos.x + x_move_scale, _object_pos.y + move_distance, _object_pos.z);
                transform.position = goal;
            }

        }

    }

    /// <summary>
    /// Resets all per-use state for a pooled instance. It reads p_followObject's position at once,
    /// so the argument must not be null; the random x offset of ±0.4 spreads stacked labels apart.
    /// </summary>
    public void initSetting(GameObject p_followObject)
    {
        count = 1;
        _followObject = p_followObject;

        _object_pos = _followObject.transform.position;
        _die = false;
        object_die = false;
        currentLerpTime = 0f;
        push_value = 0;
        _customOutline.effectColor = Color.white;
        _customOutline.glintColor = Color.red;
        x_move_scale = Random.Range(-0.4f , 0.4f);
        move_distance = 0f;
        start = Vector3.zero;
        goal = Vector3.zero;
    }

    /// <summary>
    /// Adds a random push of 0.12 to 0.68 (0.4 times a roll in 0.3–1.7); repeated calls accumulate
    /// until Update spends them.
    /// </summary>
    public void setGoal(int p_count)
    {
        float p_value = Random.Range(0.3f , 1.7f);
        float all_value = (distance_scale * p_value);

        push_value += all_value;

    }

    public void SetText(string text	)
	{
        GetComponentInChildren<Text>().text = text;
	}

}
