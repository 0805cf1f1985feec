/*
 * Nickname registration panel for the ranking server. On start it hides itself if the network
 * manager already holds an id. Registering takes the typed name, rejects names under 3 characters,
 * and asks the server whether the id exists. If it is free, a second request stores it with a
 * random save code, saves both locally, sends an initial honor score of 0 and refreshes the rank
 * screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class ui_id_register : MonoBehaviour
{
    public Text txt_input_text_id;
    public Text txt_warning;
    public string cur_id;

    public Text txt_length_warning;

    void Awake()
    {
        txt_warning.gameObject.SetActive(false);
    }
    void Start()
    {
        update_ThisPanelStatus();
    }

    public void update_ThisPanelStatus()
    {
        // The panel is first shown, then hidden again when an id exists, so one call covers both
        // states.
        this.gameObject.SetActive(true);

        if (CheckAlreadyExsitId())
        {
            cur_id = GameManager.instance.networkManager._saveData._id;
            this.gameObject.SetActive(false);
        }
    }

    public bool CheckAlreadyExsitId()
    {
        if (GameManager.instance.networkManager.getId() != string.Empty)
            return true;
        return false;
    }

    public void OnClick_Regist_Id()
    {
        cur_id = txt_input_text_id.text.ToString();

        // Names shorter than 3 characters are ignored silently, with no warning shown.
        if (cur_id.Length < 3)
            return;
        StartCoroutine("check_Exist_Id");
    }

    public IEnumerator Regi_Id()
    {
        string save_code = GameManager.instance.GetComponent<CloudSaveManager>().Get_RandomCode();
        WWWForm form = new WWWForm();
        form.AddField("id", cur_id);
        form.AddField("save_code", save_code);
        UnityWebRequest www = UnityWebRequest.Post("ranking-server.example/tank_clicker_add_id.php", form);

        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
        }
        else
        {
            Debug.Log("Form upload complete!");
            // Only after the server accepts the id are the id and save code stored locally. The
            // panel then hides because an id now exists.
            GameManager.instance.networkManager.setId(cur_id, save_code);
            update_ThisPanelStatus();
            GameManager.instance.networkManager.Update_Honor_Score(0);

            GameManager.instance.uiManager.UI_Rank.GetComponent<ui_rank>().UpdateUi();
        }
    }

    public IEnumerator check_Exist_Id()
    {
        WWWForm form = new WWWForm();
        form.AddField("id", cur_id);
        UnityWebRequest www = UnityWebRequest.Post("ranking-server.example/tank_clicker_check_exist_id.php", form);

        yield return www.SendWebRequest();

        // The check reads the third character of the reply: '1' shows the warning, and '0' starts
        // registration. Any other character does nothing. Replies shorter than 3 characters are
        // treated as a failure.
        string reply = www.downloadHandler.text;

        if (www.isNetworkError || www.isHttpError || reply.Length < 3)
        {
            Debug.Log(www.error);
            yield break;
        }
        if (reply[2] == '1')
        {
            txt_warning.gameObject.SetActive(true);

        }
        else if (reply[2] == '0')
        {
            txt_warning.gameObject.SetActive(false);

            StartCoroutine("Regi_Id");
        }
    }
}
