/*
 * Holds the list of live labels above this object: FloatingTextController appends to it, each
 * label removes itself on expiry, and Die detaches them all.
 */
using UnityEngine;
using System.Collections.Generic;

public class FontTargetObject : MonoBehaviour {
    public List<GameObject> list_TextFont;


	// Use this for initialization
	void Awake() {
        list_TextFont = new List<GameObject>();
    }

    /// <summary>
    /// Clears the list without touching the labels; when they expire, their own Remove calls simply
    /// find nothing.
    /// </summary>
    public void Init()
    {
        list_TextFont.Clear();
    }

    public void Die()
    {
        FloatingTextController.DieSoonTextFontGoal(list_TextFont);
    }

    public void DieSoonTextFontGoal()
    {
        
        for (int index = 0; index < list_TextFont.Count; index++)
        {
            FloatingText tempText = list_TextFont[index].GetComponent<FloatingText>();
            tempText.setGoal(index + 1);
            tempText.object_die = true;
            tempText._followObject = null;
            tempText.setSoonDie();
        }
    }
}
