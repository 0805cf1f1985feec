/*
 * Manages the tutorial overlay. A serializable list groups highlight objects by tutorial number.
 * Awake gives each object a btn_tutor_trans, and GetTutorButton activates and returns one object
 * by group and index. Off(true) resets and hides every highlight and the finger pointer and hides
 * the back blind; Off(false) shows the blind.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[System.Serializable]
public class Tutor_Objects
{
	public int tutor_number;
	public GameObject[] _objects;
}

public class ui_tutor_screen_black : MonoBehaviour {

	public GameObject _object_FingerPointer;
	public Image Image_back_blind;

	public List<Tutor_Objects> list_tutor_objects;

	// Use this for initialization
	void Awake () {
		Init_All_Icon ();


	}

	// tutor_number ( tutorial manager 1 , 2 , 3 ) = tutor_number
	public GameObject GetTutorButton(int tutor_number, int _tutor_index ){
		// Uses the first group whose number matches and indexes its array directly. It returns
		// null when no group matches.
		for(int i=0; i<list_tutor_objects.Count; i++){
			Tutor_Objects listObj = list_tutor_objects[i];			
			if( listObj.tutor_number == tutor_number ){
				GameObject _tutor = listObj._objects[_tutor_index];

				if( _tutor != null){
					_tutor.gameObject.SetActive(true);
				}

				return _tutor;
			}
		}

		return null;
	}

	public void Off(bool flag) {

		if(flag){
			Hide_All_Icon();
			this.Image_back_blind.gameObject.SetActive(false);
		} else if( flag == false ){
			this.Image_back_blind.gameObject.SetActive(true);		
		}
	}

	public void Init_All_Icon(){
		
		for(int i=0; i<list_tutor_objects.Count; i++){

			Tutor_Objects listObj = list_tutor_objects[i];

			for(int j=0; j<listObj._objects.Length; j++){
				// Hide_All_Icon later fetches this component from every listed object, so this
				// step must run before any hide.
				listObj._objects[j].gameObject.AddComponent<btn_tutor_trans>();
			}
		}
	}

	public void Hide_All_Icon(){
		for(int i=0; i<list_tutor_objects.Count; i++){
			
			Tutor_Objects listObj = list_tutor_objects[i];
			
			for(int j=0; j<listObj._objects.Length; j++){
				// Resetting stops both animation coroutines and zeroes the scale before the object
				// is deactivated.
				listObj._objects[j].gameObject.GetComponent<btn_tutor_trans>().Reset_Animation();
				listObj._objects[j].gameObject.SetActive(false);
			}
		}

		this._object_FingerPointer.gameObject.SetActive (false);
	}
}
