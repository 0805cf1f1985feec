using UnityEngine;

/// <summary>
/// Base of the sprite effects handed out by an EffectObjectPool.
/// </summary>
public class EffectPooledObject : MonoBehaviour {

    public EffectObjectPool Pool { get; set; }

    /// <summary>
    /// Deactivates the object and gives it back; one with no pool is destroyed, as in PooledObject.
    /// </summary>
    public void ReturnToPool () {
        if (Pool) {
            Pool.AddObject(this);
        }
        else {
            Destroy(gameObject);
        }
    }
}
