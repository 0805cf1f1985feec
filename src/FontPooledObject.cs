using UnityEngine;

/// <summary>
/// Base of the objects handed out by a FontObjectPool (bullets, boss bullets, damage numbers, reward
/// icons, exploder stand-ins).
/// </summary>
public class FontPooledObject : MonoBehaviour {

    public FontObjectPool Pool { get; set; }

    /// <summary>
    /// Deactivates the object and gives it back; one with no pool is destroyed, as in PooledObject.
    /// Giving back an object that is already inactive changes nothing.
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
