using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene pool of one prefab. preloadCount instances are made in Awake under the pool object; an
/// instance is free while it is inactive. GetObject makes a new instance when none is free,
/// GetObjectForExploder returns null instead, so at most preloadCount of its objects are out.
/// </summary>
public class FontObjectPool : MonoBehaviour {

    public FontPooledObject prefab;
    public int preloadCount = 20;

    List<FontPooledObject> list_objects = new List<FontPooledObject>();

    void Awake() {
        for (int i = 0; i < preloadCount; i++) {
            AddObject(CreateObject());
        }
    }

    FontPooledObject CreateObject() {
        FontPooledObject obj = Instantiate<FontPooledObject>(prefab);
        obj.transform.SetParent(transform, false);
        obj.Pool = this;
        list_objects.Add(obj);
        return obj;
    }

    public FontPooledObject GetObject() {
        FontPooledObject obj = GetObjectForExploder();
        if (obj == null) {
            obj = CreateObject();
            obj.gameObject.SetActive(true);
        }
        return obj;
    }

    public FontPooledObject GetObjectForExploder() {
        for (int i = 0; i < list_objects.Count; i++) {
            if (!list_objects[i].gameObject.activeSelf) {
                list_objects[i].gameObject.SetActive(true);
                return list_objects[i];
            }
        }
        return null;
    }

    public void AddObject(FontPooledObject obj) {
        obj.gameObject.SetActive(false);
    }
}
