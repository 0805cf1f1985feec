/*
 * Moves the object each frame along a direction fixed at start, adding Physics.gravity per second
 * when gravity is set.
 */
using UnityEngine;

public class CFX_Demo_RandomDirectionTranslate : MonoBehaviour
{
    public bool gravity;

    private Vector3 dir;
    public float speed = 30;
    public Vector3 baseDir = Vector3.zero;
    public Vector3 axis = Vector3.forward;

    void Start()
    {
        // Random 0 to 360 components normalized give a direction with no negative part; with the
        // default forward axis only z survives the scale, so dir is (0, 0, z) with z between 0 and
        // 1.
        dir = new Vector3(Random.Range(0f, 360f), Random.Range(0f, 360f), Random.Range(0f, 360f)).normalized;
        dir.Scale(axis);
        dir += baseDir;
    }

    void Update()
    {
        transform.Translate(dir * speed * Time.deltaTime);
        if (gravity)
            transform.Translate(Physics.gravity * Time.deltaTime);
    }
}
