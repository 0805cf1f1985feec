using UnityEngine;
public class EffectReward : FontPooledObject
{
    /// <summary>
    /// Seconds spent in the returning phase; ShowEffect resets it for each pooled reuse.
    /// </summary>
    float currentLerpTime;       
    Vector3 start;
    Vector3 goal;
    float lerpTime = 0.5f;
    public bool _die;
    public Rigidbody2D rb;
    coin_state _curState;
    int _rewardType;
    double _amount;      
    void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
    }

    /// <summary>
    /// Throws the object upward with a random sideways tilt, then after 0.5 to 0.8 seconds lerps it
    /// to _finish.
    /// </summary>
    public void ShowEffect(Vector3 _start, Vector3 _finish)
    {
        currentLerpTime = 0;
        start = _start;
        goal = _finish;      
        _curState = coin_state.forced;
        _die = false;        
        float horizontal = UnityEngine.Random.Range(-0.5f, 0.5f) ;
        Vector2 direction = new Vector2(horizontal, 1);
        // Zeroing velocity first keeps motion from a previous use out of the launch.
        rb.velocity = new Vector2(0, 0);
        rb.AddForce(direction * 2, ForceMode2D.Impulse);
        float returnTimer = 0.5f + UnityEngine.Random.Range(0f, 0.3f);
        Invoke("startReturning", returnTimer);
    }
    public void SetSpec(int rewardType ,double amount)
    {
        _rewardType = rewardType;
        _amount = amount;
        // Types up to 2 use reward sprites; higher types map to potions, so type 3 gets potion 1.
        if (rewardType <= 2)
        {            
            gameObject.GetComponent<SpriteRenderer>().sprite = SpriteManager.getRewardSprite(_rewardType);
        }
        else
        {                      
            gameObject.GetComponent<SpriteRenderer>().sprite = SpriteManager.getPotionSprite(rewardType - 2);
        }
    }

    public void startReturning()
    {
        // The lerp starts where physics left the object, not at _start.
        start = transform.position;   
        _curState = coin_state.returning;
    }
    void Update()
    {
        if (_curState == coin_state.returning && !_die)
        {
            currentLerpTime += Time.deltaTime;
            // At 0.5 seconds progress is clamped to 1, so the last position is exactly goal, and
            // _die blocks further steps.
            if (currentLerpTime >= lerpTime)
            {
                _die = true;
                currentLerpTime = lerpTime;
                _curState = coin_state.ready;      
                ReturnToPool();
            }
            float perc = currentLerpTime / lerpTime;
            transform.position = Vector3.Lerp(start, goal, perc);
        }
    }
}
