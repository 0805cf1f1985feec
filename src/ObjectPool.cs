using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One pool object per prefab, made on first use. Given-back instances are kept inactive under the
/// pool and handed out again before a new one is instantiated.
/// </summary>
public class ObjectPool : MonoBehaviour {

    static Dictionary<PooledObject, ObjectPool> pools = new Dictionary<PooledObject, ObjectPool>();

    PooledObject prefab;

    List<PooledObject> availableObjects = new List<PooledObject>();

    public static ObjectPool GetPool (PooledObject prefab) {
        ObjectPool pool;
        if (pools.TryGetValue(prefab, out pool) && pool) {
            return pool;
        }
        GameObject obj = new GameObject(prefab.name + " Pool");
        pool = obj.AddComponent<ObjectPool>();
        pool.prefab = prefab;
        pools[prefab] = pool;
        return pool;
    }

    public PooledObject GetObject () {
        PooledObject obj;
        int lastAvailableIndex = availableObjects.Count - 1;
        if (lastAvailableIndex >= 0) {
            obj = availableObjects[lastAvailableIndex];
            availableObjects.RemoveAt(lastAvailableIndex);
        }
        else {
            obj = Instantiate<PooledObject>(prefab);
            obj.transform.SetParent(transform, false);
            obj.Pool = this;
        }
        obj.gameObject.SetActive(true);
        return obj;
    }

    public void AddObject (PooledObject obj) {
        obj.gameObject.SetActive(false);
        availableObjects.Add(obj);
    }
}
