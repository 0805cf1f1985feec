using UnityEngine;

public class FakeObject : FontPooledObject
{
    public void start_function()
    {
        Invoke("return_to_pool", 1);
    }
    public void return_to_pool()
    {
        ReturnToPool();
    }
}
