/*
 * Gives the object a random local rotation at start, then moves it along axis in its own space at
 * speed units per second.
 */
using UnityEngine;

public class CFX_Demo_Translate : MonoBehaviour
{
    public bool gravity;

    private Vector3 dir;
    public float speed = 30;
    public Vector3 rotation = Vector3.forward;
    public Vector3 axis = Vector3.forward;

    void Start()
    {
        // Each angle is a random 0 to 360, and rotation masks which axes keep it, so the default
        // forward leaves only a random turn around z.
        dir = new Vector3(Random.Range(0f, 360f), Random.Range(0f, 360f), Random.Range(0f, 360f));
        dir.Scale(rotation);
        transform.localEulerAngles = dir;
    }

    void Update()
    {
        transform.Translate(axis * speed * Time.deltaTime, Space.Self);
    }
}
