using System.Collections.Generic;
using UnityEngine;

public class PopupManager : MonoBehaviour {

    public GameObject popup_NewWeaponeGet;
    public GameObject popup_PotionEffectExplain;
    public GameObject popup_Quest_Complete_Alert;
    public GameObject popup_Exit;
    public GameObject popup_GoldCarriage;
    /// <summary>
    /// Indices used by setPopup and closePopup: 0 is the new-weapon popup, 1 is the exit popup and
    /// 2 is the gold carriage.
    /// The other serialized popups are not tracked here.
    /// </summary>
    List<GameObject> list_popup;

    void Awake()
    {
        list_popup = new List<GameObject>();
        list_popup.Add(popup_NewWeaponeGet);
        list_popup.Add(popup_Exit);
        list_popup.Add(popup_GoldCarriage);
        AllHide();

    }

    public void AllHide()
    {
        for(int i = 0; i < list_popup.Count; i++)
        {
            list_popup[i].SetActive(false);
        }
    }

    /// <summary>
    /// No bounds check: tagNumber must be 0, 1 or 2.
    /// </summary>
    public GameObject setPopup(int tagNumber)
    {
        list_popup[tagNumber].SetActive(true);
        return list_popup[tagNumber];
    }

    public bool checkIsPopupOn()
    {
        for (int i = 0; i < list_popup.Count; i++)
        {
            if (list_popup[i].activeSelf == true)
                return true;
        }

        return false;
    }

    public void closePopup(int tagNumber)
    {
        list_popup[tagNumber].SetActive(false); 
    }

}
