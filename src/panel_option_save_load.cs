/*
 * Option panel for cloud save and load. init shows the current id and save code and locks both
 * buttons. If an id exists, it starts a save to the server through CloudSaveManager; otherwise the
 * load button is enabled at once. SetEnable_Button and ButtonLock let other code unlock the
 * buttons and show the save time. The panel switches between itself and three popups (load
 * progress, init warning, force restart) by toggling their active states, and Update_LoadPopup
 * forwards each loaded file to the progress popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class panel_option_save_load : MonoBehaviour
{
    public Text _txt_cur_id;
    public Text _txt_cur_save_code;
    public Text _txt_last_save_time;
    public Text _txt_alert;
    public InputField _Input_field_load_id;
    public InputField _Input_field_save_code;

    public Button btn_load;
    public Button btn_game_init;


    public Transform _popup_Load_Panel;
    public Transform _popup_Init_Warning;
    public Transform _popup_Force_Restart;

    public void init()
    {
        transform.position = Vector3.zero;
        _txt_cur_id.text = GameManager.instance.networkManager._saveData._id;
        _txt_cur_save_code.text = GameManager.instance.networkManager._saveData._SaveCode;
        // Both buttons stay locked until SetEnable_Button or ButtonLock releases them.
        btn_game_init.interactable = false;
        btn_load.interactable = false;
        if (GameManager.instance.networkManager._saveData._id != string.Empty)
        {
            GameManager.instance.GetComponent<CloudSaveManager>().Start_SaveDataToServer();
        }
        else
        {
            btn_load.interactable = true;
        }

        _popup_Load_Panel.gameObject.SetActive(false);
        _popup_Init_Warning.gameObject.SetActive(false);
        _popup_Force_Restart.gameObject.SetActive(false);
    }


    public void OnClick_Load()
    {
        string id = _Input_field_load_id.text;
        string save_code = _Input_field_save_code.text;
        // An empty id or save code shows the no_exist_id warning and skips the server check.
        if (id == string.Empty || save_code == string.Empty)
        {
            SetWarningSign((int)option_warning_tag.no_exist_id);
            return;
        }
        GameManager.instance.GetComponent<CloudSaveManager>().Check_Id_And_Save_Code(id, save_code);
    }


    public void SetWarningSign(int tag)
    {
        string text = string.Empty;
        switch (tag)
        {
            case (int)option_warning_tag.no_exist_id:
                text = "존재하지 않는 아이디 입니다.";
                break;
            case (int)option_warning_tag.not_code_match:
                text = "ID와 SaveCode가 올바르지 않습니다.";
                break;
            case (int)option_warning_tag.using_device:
                text = "사용중인 아이디 입니다. 기기초기화 이후에 불러오기 가능합니다.";
                break;
            // Any other tag clears the alert text.
            default:
                text = string.Empty;
                break;
        }

        _txt_alert.text = text;
    }

    public void SetEnable_Button(string Save_Time)
    {
        btn_load.interactable = true;
        btn_game_init.interactable = true;

        _txt_last_save_time.text = Save_Time;
    }

    public void ButtonLock(bool flag)
    {
        // Passing true locks both buttons and passing false unlocks them.
        btn_load.interactable = !flag;
        btn_game_init.interactable = !flag;
    }
    public void ReturnTo_SaveLoadPanel()
    {
        _popup_Init_Warning.gameObject.SetActive(false);
        _popup_Load_Panel.gameObject.SetActive(false);
        _popup_Force_Restart.gameObject.SetActive(false);
        this.gameObject.SetActive(true);
    }






    #region 초기 설정
    public void SetInitWarning_Popup()
    {
        _popup_Init_Warning.gameObject.SetActive(true);
        _popup_Init_Warning.transform.position = Vector3.zero;
        this.gameObject.SetActive(false);
    }
    #endregion
    #region 불러오기 설정
    public void SetLoadPop()
    {
        _popup_Load_Panel.gameObject.SetActive(true);
        // The progress popup is reset to 0 each time it opens.
        _popup_Load_Panel.gameObject.GetComponent<panel_option_load_progress>().init();
        _popup_Load_Panel.transform.position = Vector3.zero;
        this.gameObject.SetActive(false);
    }

    public void SetForceRestartPop()
    {
        // All popups are hidden first, so the force-restart popup is the only one left visible.
        ReturnTo_SaveLoadPanel();
        _popup_Force_Restart.gameObject.SetActive(true);
        _popup_Force_Restart.transform.position = Vector3.zero;
        this.gameObject.SetActive(false);
    }

    public void Update_LoadPopup()
    {
        _popup_Load_Panel.gameObject.GetComponent<panel_option_load_progress>().UpdateCountUp();
    }

    public void Process_Init()
    {
        GameManager.instance.GetComponent<CloudSaveManager>().Start_Init_DeviceRecord();
        // Every PlayerPrefs key is deleted right after the device-record init call is made.
        PlayerPrefs.DeleteAll();
    }

    public void RebootGame()
    {
        // Application.Quit has no effect inside the Unity editor.
        Application.Quit();
    }
    #endregion
}
