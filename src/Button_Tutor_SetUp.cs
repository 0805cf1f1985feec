/*
 * Registers this button with the TutorialManager on the GameManager at Start, so tutorial steps
 * can find it by String_TutorBtn_Id.
 */
using UnityEngine;
using UnityEngine.UI;

public class Button_Tutor_SetUp : MonoBehaviour
{
	public string String_TutorBtn_Id = string.Empty;


	void Start ()
	{
		this.UpdateDataToTutorialManager();
	}
	public void UpdateDataToTutorialManager()
	{
		GameManager.instance.GetComponent<TutorialManager>().Update_Button_List(this);

	}

}
