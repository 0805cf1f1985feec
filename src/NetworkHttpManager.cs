/*
 * Keeps the player's id and save code in a binary file under the persistent data path and posts
 * forms to the ranking server from coroutines. Awake loads that file, or creates and writes an
 * empty record, so _saveData is set before any other method runs. An empty id marks a player who
 * is not registered: every post except the best-user lookup is skipped for such a player. The two
 * weapon-rank lookups pass their weapon number and target UI through shared fields, and their
 * coroutines are started and stopped by name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Globalization;

/// <summary>
/// BinaryFormatter needs the Serializable attribute, and it writes these fields into the save file
/// by name.
/// </summary>
[System.Serializable]
public class NetworkSaveData
{
    public string _id;
    public string _SaveCode;
}

/// <summary>
/// Keeps the player's id and save code, and talks to the ranking server: honor score, weapon
/// grade ranks and the ban check. Replies are parsed like the other callers: the first two
/// characters dropped, '@' between fields.
/// </summary>
public class NetworkHttpManager : MonoBehaviour
{
    public NetworkSaveData _saveData;

    [HideInInspector]
    public Text txt_ui_rank_test_result_rank;

    /// <summary>
    /// GetMYWeaponeRank and GetTopWeaponeRank set these before starting their coroutines. A later
    /// call replaces them, so a reply still pending writes into the targets of the latest call.
    /// </summary>
    int weapone_number;
    Text txt_my_weapone_rank;
    Text txt_best_user_name;
    Image img_best_user_grade;
    Text txt_best_user_grade_name;

    void Awake()
    {
        _saveData = LoadNetworkSaveData();

        // The load gives null when the file is missing or cannot be deserialized. The empty record
        // is written at once, so later loads find a file.
        if (_saveData == null)
        {
            _saveData = new NetworkSaveData();
            _saveData._id = string.Empty;
            _saveData._SaveCode = string.Empty;
            SaveNetworkSaveData();
        }
    }

    public string getId()
    {
        return _saveData._id;
    }

    /// <summary>
    /// Persisted at once, so the id survives a restart without any later save.
    /// </summary>
    public void setId(string id, string save_code)
    {
        _saveData._id = id;
        _saveData._SaveCode = save_code;
        SaveNetworkSaveData();
    }

    // The reply without its first two characters.
    static string ReplyBody(string receiv_text)
    {
        // For example, "xx12" gives "12". A reply of two characters or fewer gives an empty
        // string, which the callers treat as no data.
        return receiv_text.Length > 2 ? receiv_text.Substring(2) : string.Empty;
    }

    #region 랭킹 점수
    public void Update_Honor_Score(double score)
    {
        if (_saveData._id != string.Empty)
        {
            StartCoroutine(Post_HonorScore(score));
        }
    }

    // id, weapone_no, gear_numbers, grade, attack_percent, honor_score, stage: the row that the ranking list shows.
    IEnumerator Post_HonorScore(double score)
    {
        int weapone_no = 0;
        int grade = 0;
        float attack_percent = 0f;
        string gear_numbers = string.Empty;

        // With no best weapon, zeros and an empty gear list are posted along with the score.
        Weapone _weapone = GameManager.instance.weaponeManager.get_Best_WeaponeFromList();
        if (_weapone != null)
        {
            weapone_no = _weapone.weaponeNumber;
            grade = GameManager.instance.weaponeManager.getWeaponeGradeInSavedGameData(_weapone.weapone_data.no);
            attack_percent = _weapone.weapone_data.damage;

            List<GearSlotData> _gears = GameManager.instance.GetComponent<GearManager>().GetGearSave.GetGearSlotDatasByWeaponeSlotNumber(_weapone.weapone_data.type);
            // Each gear number is followed by 'a', so gears 3 and 7 give "3a7a".
            for (int i = 0; i < _gears.Count; i++)
            {
                gear_numbers = gear_numbers + _gears[i].GearNumber + "a";
            }
        }

        WWWForm form = new WWWForm();
        form.AddField("id", _saveData._id);
        form.AddField("weapone_no", weapone_no);
        form.AddField("gear_numbers", gear_numbers);
        form.AddField("grade", grade);
        // The invariant culture keeps '.' as the decimal separator whatever the device locale is.
        form.AddField("attack_percent", attack_percent.ToString(CultureInfo.InvariantCulture));
        form.AddField("honor_score", score.ToString(CultureInfo.InvariantCulture));
        form.AddField("stage", GameManager.instance.stageManager.GetSaveData.ClearStage);

        UnityWebRequest www = UnityWebRequest.Post("ranking-server.example/tank_clicker_update_honor_score.php", form);

        yield return www.SendWebRequest();

        // 랭킹 순위
        string reply = ReplyBody(www.downloadHandler.text);

        // The body is read as a plain integer rank, so a reply of "xx12" shows "12위".
        if (reply.Length > 0 && txt_ui_rank_test_result_rank != null)
        {
            int rank = int.Parse(reply);
            txt_ui_rank_test_result_rank.text = rank + "위";
        }
    }
    #endregion

    #region 나쁜 유저 체크
    public void Check_IsThisBad_User()
    {
        if (_saveData._id != string.Empty)
        {
            // Unlike the score and grade posts, this coroutine is started by name.
            StartCoroutine("Post_CheckBadUser");
        }
    }

    public IEnumerator Post_CheckBadUser()
    {
        WWWForm form = new WWWForm();
        form.AddField("id", _saveData._id);

        UnityWebRequest www = UnityWebRequest.Post("game-server.example/tank_clicker_check_bad_user.php", form);

        yield return www.SendWebRequest();

        // 1 : 정지된 아이디 , 0 : 정상
        string reply = ReplyBody(www.downloadHandler.text);

        if (reply == "1")
        {
            GameManager.instance.uiManager.Show_BadHuman_Popup();
        }
    }
    #endregion

    #region 무기 등급 랭킹
    public void GetMYWeaponeRank(int weaponeNumber, Text p_txt_my_rank)
    {
        weapone_number = weaponeNumber;
        txt_my_weapone_rank = p_txt_my_rank;
        // The label is cleared before the id check, so it stays empty for a player who is not
        // registered.
        txt_my_weapone_rank.text = string.Empty;

        if (_saveData._id == string.Empty)
        {
            return;
        }

        // Started by name so Stop_GetMyWeaponeRank can stop it by the same string.
        StartCoroutine("Post_GetMyWeaponeRank");
    }

    public void GetTopWeaponeRank(int weaponeNumber, Text p_txt_best_user_name, Image p_img_best_user_grade, Text p_txt_best_user_grade_name)
    {
        weapone_number = weaponeNumber;
        txt_best_user_name = p_txt_best_user_name;
        img_best_user_grade = p_img_best_user_grade;
        txt_best_user_grade_name = p_txt_best_user_grade_name;

        // No id check is made here, because the request sends only the weapon number.
        StartCoroutine("Post_GetBestWeaponeUser");
    }

    /// <summary>
    /// StopCoroutine by string stops only coroutines that were started by the same string, which is
    /// why both lookups are started by name.
    /// </summary>
    public void Stop_GetMyWeaponeRank()
    {
        StopCoroutine("Post_GetMyWeaponeRank");
        StopCoroutine("Post_GetBestWeaponeUser");
    }

    public IEnumerator Post_GetMyWeaponeRank()
    {
        WWWForm form = new WWWForm();
        form.AddField("id", _saveData._id);
        form.AddField("weapone_no", weapone_number);

        UnityWebRequest www = UnityWebRequest.Post("game-server.example/tank_clicker_get_my_weapone_rank.php", form);

        yield return www.SendWebRequest();

        // id , grade , rank
        string reply = ReplyBody(www.downloadHandler.text);

        // The fields are split on '@' as id, grade and rank, and the rank is index 2. For example,
        // "kim@5@3" shows "3위".
        if (reply.Length > 2)
        {
            string[] split = reply.Split('@');

            int rank = int.Parse(split[2]);
            txt_my_weapone_rank.text = rank + "위";
        }
        else
        {
            txt_my_weapone_rank.text = string.Empty;
        }
    }

    public IEnumerator Post_GetBestWeaponeUser()
    {
        WWWForm form = new WWWForm();
        form.AddField("weapone_no", weapone_number);

        UnityWebRequest www = UnityWebRequest.Post("game-server.example/tank_clicker_get_best_weapone_rank_data.php", form);

        yield return www.SendWebRequest();

        // id , grade , rank
        string reply = ReplyBody(www.downloadHandler.text);

        if (reply.Length > 2)
        {
            string[] split = reply.Split('@');

            // Index 1 is the grade number. It picks both the grade sprite and the grade name.
            int grade = int.Parse(split[1]);

            txt_best_user_name.text = split[0];
            img_best_user_grade.sprite = SpriteManager.getWeaponeGradeSprite(grade);
            txt_best_user_grade_name.text = GameManager.instance.weaponeGradeManager.getWeaponeGradeData(grade).grade_name;

            txt_best_user_name.gameObject.SetActive(true);
            img_best_user_grade.gameObject.SetActive(true);
            txt_best_user_grade_name.gameObject.SetActive(true);
        }
        else
        {
            // Only the name label is shown. The grade image and grade name keep whatever state
            // they had before.
            txt_best_user_name.text = "아직 없음";
            txt_best_user_name.gameObject.SetActive(true);
        }
    }

    public void update_WeaponeGrade_ToServer(int weaponeNumber, int grade)
    {
        if (_saveData._id != string.Empty)
        {
            StartCoroutine(Post_WeaponeGradeToServer(weaponeNumber, grade));
        }
    }

    IEnumerator Post_WeaponeGradeToServer(int weaponeNumber, int grade)
    {
        WWWForm form = new WWWForm();
        form.AddField("id", _saveData._id);
        form.AddField("weapone_no", weaponeNumber);
        form.AddField("grade", grade);

        UnityWebRequest www = UnityWebRequest.Post("game-server.example/tank_clicker_update_my_weapone_grade.php", form);

        yield return www.SendWebRequest();
    }
    #endregion

    #region savemanager
    public void SaveNetworkSaveData()
    {
        // GameManager.instance is checked for null because Awake can run before it exists. While
        // SaveLock is set, nothing is written.
        if (GameManager.instance != null && GameManager.instance.SaveLock)
            return;

        BinaryFormatter bf = new BinaryFormatter();
        // File.Create replaces any existing file, so each save holds only the current record.
        FileStream file = File.Create(Application.persistentDataPath + "/networkSaveData.gd");
        bf.Serialize(file, _saveData);
        file.Close();
    }

    public NetworkSaveData LoadNetworkSaveData()
    {
        // Both a missing file and a SerializationException give null, and Awake responds by
        // writing a fresh record.
        if (File.Exists(Application.persistentDataPath + "/networkSaveData.gd"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Open(Application.persistentDataPath + "/networkSaveData.gd", FileMode.Open);
            try
            {
                return bf.Deserialize(file) as NetworkSaveData;
            }
            catch (System.Runtime.Serialization.SerializationException)
            {
                return null;
            }
            finally
            {
                // The finally block closes the file on every path, including the early returns
                // from try and catch.
                file.Close();
            }
        }
        return null;
    }
    #endregion
}
