using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene pool of the sprite effect prefab. Instances are made under the pool object when none is
/// free; an instance is free while it is inactive.
/// </summary>
public class EffectObjectPool : MonoBehaviour {

    public EffectPooledObject prefab;

    List<EffectPooledObject> list_objects = new List<EffectPooledObject>();

    public EffectPooledObject GetObject() {
        for (int i = 0; i < list_objects.Count; i++) {
            if (!list_objects[i].gameObject.activeSelf) {
                list_objects[i].gameObject.SetActive(true);
                return list_objects[i];
            }
        }
        EffectPooledObject obj = Instantiate<EffectPooledObject>(prefab);
        obj.transform.SetParent(transform, false);
        obj.Pool = this;
        obj.gameObject.SetActive(true);
        list_objects.Add(obj);
        return obj;
    }

    public void AddObject(EffectPooledObject obj) {
        obj.gameObject.SetActive(false);
    }
}
