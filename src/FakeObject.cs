/*
 * Pooled sprite copy that returns itself to its pool one second after return_to_pool_later.
 */
using UnityEngine;

public class FakeObject : FontPooledObject
{
    public void return_to_pool_later()
    {
        Invoke("return_to_pool", 1);
    }
    public void return_to_pool()
    {
        ReturnToPool();
    }
}
