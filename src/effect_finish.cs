/*
 * Destroys its own GameObject when OnFinish is called.
 */
using UnityEngine;

public class effect_finish : MonoBehaviour {
	public void OnFinish ()
	{
        Destroy(gameObject);
	}
}
