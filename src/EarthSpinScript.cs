/*
 * Spins the object around the world up axis at speed degrees per second.
 */
using UnityEngine;
 
public class EarthSpinScript : MonoBehaviour {
	
	public float speed = 10;

	void Update () {
        transform.Rotate(Vector3.up, speed * Time.deltaTime, Space.World);
	}
}
