/*
 * Shows the quest button's alert image whenever the quest manager reports a completed main quest,
 * polling every checkTime seconds (5 by default). The image starts hidden, so the first check
 * comes after one full interval.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UI_Main_BtnQuest : MonoBehaviour {
	public Image img_alert;
	public float checkTime = 5f;

	// Use this for initialization
	void Start () {
		this.img_alert.gameObject.SetActive (false);
		StartCoroutine ("checkAlert");
	}

	IEnumerator checkAlert(){
		while (true) {
			yield return new WaitForSeconds(this.checkTime);

			if( GameManager.instance.questManager.Check_MainQuestComplete()){
				this.img_alert.gameObject.SetActive (true);
			} else {
				this.img_alert.gameObject.SetActive(false);
			}
		}
	}
	
}
