/*
 * Animates a tutorial highlight. Awake records the original scale and starts the object at zero
 * size. Start_Animation grows it to full size over about 0.13 seconds, shows the finger object,
 * then pulses between full and 90% scale every half second. Reset_Animation stops both coroutines
 * and collapses it again.
 */
using UnityEngine;
using System.Collections;

public class btn_tutor_trans : MonoBehaviour {

	Vector3 scale_local;
	Color _oriColor;

	public GameObject _finger;
	private float _scaleUpTimeTimer;
	private float _scaleUpTime = 0.13f;

	void Awake(){
		this.scale_local = this.transform.localScale;
		this._oriColor = this.gameObject.GetComponent<UnityEngine.UI.Image>().color;

		this.transform.localScale = Vector3.zero;
	}

	public void Start_Animation(){

		this.Reset_Animation ();
		StartCoroutine ("Scale_Up");
	}
	
	public IEnumerator Scale_Up(){
		
		float time_scale = 0.01f;		
		float lerpScale = 0;

		// Elapsed time is added in fixed 0.01 steps rather than measured, so the growth takes
		// roughly 13 steps; the loop ends once the ratio passes 1.
		while (lerpScale <= 1) {

			yield return new WaitForSeconds(time_scale);
			_scaleUpTimeTimer += time_scale;		
			lerpScale = _scaleUpTimeTimer/_scaleUpTime;
			this.transform.localScale = Vector3.Lerp (Vector3.zero, this.scale_local, lerpScale);						
		}

		this._finger.SetActive (true);
		StartCoroutine("Repeat_ScaleChange");
	}

	public IEnumerator Repeat_ScaleChange(){

		// Each half of the pulse spans 50 steps of 0.01. When the ratio reaches 1, the timer
		// resets and the direction flips.
		Vector3 min_Scale = this.scale_local * 0.9f;

		float timer = 0;
		float time_scale = 0.01f;
		float changeTime = 0.5f;
		bool down = true;

		while(true) {

			yield return new WaitForSeconds(time_scale);
			timer+= time_scale;

			float lerpScale = timer / changeTime;

			if( down ){
				this.transform.localScale = Vector3.Lerp (this.scale_local, min_Scale, lerpScale);
				
				if(lerpScale >= 1 ){
					timer = 0;
					down = false;
				}
			} else if( down == false ){
				this.transform.localScale = Vector3.Lerp (min_Scale, this.scale_local, lerpScale);
				
				if(lerpScale >= 1 ){
					timer = 0;
					down = true;
				}
			}
		}
	}

	public void Reset_Animation(){
		// The timer must be reset because Scale_Up accumulates into this field rather than into a
		// local.
		this._scaleUpTimeTimer = 0;
		this.transform.localScale = Vector3.zero;
		StopCoroutine ("Scale_Up"); 
		StopCoroutine ("Repeat_ScaleChange"); 
	}
}
