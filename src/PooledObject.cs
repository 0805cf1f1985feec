/*
 * Lets an object go back to its ObjectPool, or be destroyed when it has none, and fetches
 * instances from the pool that ObjectPool.GetPool gives for this prefab, looked up once and then
 * cached.
 */
using UnityEngine;

public class PooledObject : MonoBehaviour {

    [System.NonSerialized]
    ObjectPool poolInstanceForPrefab;

    public ObjectPool Pool { get; set; }

    public void ReturnToPool () {
        if (Pool) {
            Pool.AddObject(this);
        }
        else {
            Destroy(gameObject);
        }
    }

    public T GetPooledInstance<T>() where T : PooledObject
    {
        if (!poolInstanceForPrefab)
        {
            poolInstanceForPrefab = ObjectPool.GetPool(this);
        }
        return (T)poolInstanceForPrefab.GetObject();
    }
}
