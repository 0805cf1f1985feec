/*
 * Button handler that hides the UI through uiManager.HideUi.
 */
using UnityEngine;

public class btn_exit : MonoBehaviour
{
    #region Function && Method
    public void onClick()
    {
        GameManager.instance.uiManager.HideUi();
    }
    #endregion
}
