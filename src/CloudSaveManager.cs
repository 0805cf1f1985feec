/*
 * Moves the game's local save files between persistentDataPath and a remote server, keyed by a
 * player id and a save code. One list of file names, built in Awake, drives all three operations:
 * deleting local copies, downloading each file into persistentDataPath, and uploading every
 * existing file in one form. Loading has two stages: Check_Id_And_Save_Code stores the id and code
 * in fields, the check coroutine asks the server, and on success GetMySaveData starts one download
 * per file using the stored code. Server replies are matched by keyword after leading characters
 * are dropped, and the outcome goes to the save/load options panel. Two flags keep one upload and
 * one load check from overlapping.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.IO;
using System;
using System.Text;

public class CloudSaveManager : MonoBehaviour {


    /// <summary>
    /// Names of every save file handled here, relative to persistentDataPath. SetSaveFileNames must
    /// fill it before any delete, download or upload loop runs, and Awake does this.
    /// </summary>
    List<string> file_names;


    #region variable

    /// <summary>
    /// _load_id and _load_save_code hold the values of the latest accepted load request. The
    /// download coroutines read the save code from here, so both must be set before GetMySaveData
    /// is called.
    /// </summary>
    string _load_id=string.Empty;
    string _load_save_code=string.Empty;
    /// <summary>
    /// Set while an upload coroutine runs, so a second Start_SaveDataToServer call finds it true
    /// and ends without sending. Stop_SaveDataToServer clears it.
    /// </summary>
    bool isSave_Progress=false;
    /// <summary>
    /// True for the duration of Check_Load_SaveCode; requests arriving meanwhile are ignored, not
    /// queued.
    /// </summary>
    bool isLoad_Progress=false;

    #endregion

    #region method

    void Awake()
    {
        SetSaveFileNames();
    }
    public void SetSaveFileNames()
    {
        file_names = new List<string>();
        // These 14 names must match the files the game writes, for example engineSaveData.gd from
        // EngineManager. A file missing from this list is never uploaded, downloaded or deleted
        // here.
        file_names.Add("weaponeSlotData.gd");
        file_names.Add("weaponeSaveGameData.gd");
        file_names.Add("UpgradeSaveData.gd");
        file_names.Add("StageSaveData.gd");
        file_names.Add("questSaveData.gd");
        file_names.Add("questConditionData.gd");
        file_names.Add("networkSaveData.gd");
        file_names.Add("moneySave.gd");
        file_names.Add("loadPotionSaveData.gd");
        file_names.Add("gearSaveData.gd");
        file_names.Add("dungeonSaveData.gd");
        file_names.Add("drillDroneSaveData.gd");
        file_names.Add("tutorialSaveData.gd");
        file_names.Add("engineSaveData.gd");
    }

    public void Start_Init_DeviceRecord()
    {
        StartCoroutine(Init_DeviceRecordOnServer());
    }

    /// <summary>
    /// Posts the device's own id from the network save data. A reply containing complete wipes
    /// every listed local file and asks for a forced restart. A reply containing no_id sends the
    /// panel back and shows the missing-id warning. Any other reply changes nothing.
    /// </summary>
    public IEnumerator Init_DeviceRecordOnServer()
    {
        string _id = GameManager.instance.networkManager._saveData._id;

        WWWForm form = new WWWForm();
        form.AddField("id", _id);

        UnityWebRequest www = UnityWebRequest.Post("game-server.example/tank_clicker_init_device_record.php", form);
        yield return www.SendWebRequest();
        string receive_text = www.downloadHandler.text;


        // A failed request is only logged; the body is still scanned below, so the keywords alone
        // decide what happens.
        if (www.isNetworkError || www.isHttpError)
            Debug.Log(www.error);
        else
        {
            Debug.Log("Form upload complete!");
        }
        string reply=string.Empty;
        // Drops the first two characters of the response and keeps the rest; for a body of two
        // characters or fewer the reply stays empty and no branch matches.
        for (int a = 2; a < receive_text.Length; a++)
        {
            reply = reply + receive_text[a];
        }
        if (reply.Contains("complete"))
        {
            // The local files are removed before the restart prompt is shown, so none of them
            // remain when it appears.
            DeleteFile();
            GameManager.instance.uiManager.UI_Option.GetComponent<UI_Option>()
                 .panel_save_and_load.GetComponent<panel_option_save_load>().SetForceRestartPop();

        }else if (reply.Contains("no_id"))
        {
            GameManager.instance.uiManager.UI_Option.GetComponent<UI_Option>()
                 .panel_save_and_load.GetComponent<panel_option_save_load>().ReturnTo_SaveLoadPanel();


            GameManager.instance.uiManager.UI_Option.GetComponent<UI_Option>()
                 .panel_save_and_load.GetComponent<panel_option_save_load>().
                 SetWarningSign((int)option_warning_tag.no_exist_id);
        }      
    }
    public void DeleteAllData()
    {

    }
    /// <summary>
    /// Removes each listed file from persistentDataPath, skipping names that have no file on disk.
    /// </summary>
    void DeleteFile()
    {
        for (int a=0; a < file_names.Count; a++)
        {
            string _str_file_address = Application.persistentDataPath + "/" + file_names[a];

            if (File.Exists(_str_file_address))
            {
                File.Delete(_str_file_address);
            }
        }
    }
    /// <summary>
    /// Starts a load check only when none is running; a call made during a check is dropped, and
    /// its id and code are not stored.
    /// </summary>
    public void Check_Id_And_Save_Code(string id, string save_code)
    {
        if (isLoad_Progress == false)
        {
            _load_id = id;
            _load_save_code = save_code;
            StartCoroutine(Check_Load_SaveCode());
        }

    }

    IEnumerator Check_Load_SaveCode()
    {
        // This line runs synchronously inside StartCoroutine, before the first yield, so a second
        // call in the same frame already sees the flag set.
        isLoad_Progress = true;

        string _id = _load_id;
        string _save_code = _load_save_code;

        WWWForm form = new WWWForm();
        form.AddField("id", _id);
        form.AddField("save_code", _save_code);

        UnityWebRequest www = UnityWebRequest.Post("game-server.example/tank_clicker_check_save_code.php", form);
        yield return www.SendWebRequest();
        string receive_text = www.downloadHandler.text;


        if (www.isNetworkError || www.isHttpError)
            Debug.Log(www.error);
        else
        {
            Debug.Log("Form upload complete!");
        }
        string reply=string.Empty;
        for (int a = 2; a < receive_text.Length; a++)
        {
            reply = reply + receive_text[a];
        }
        // Keywords are tested in this order, so a reply containing both success and another
        // keyword counts as success. The load popup is shown before GetMySaveData starts the
        // downloads.
        if (reply.Contains("success"))
        {
            GameManager.instance.uiManager.UI_Option.GetComponent<UI_Option>()
                 .panel_save_and_load.GetComponent<panel_option_save_load>().SetLoadPop();
            GetMySaveData();
        }
        else if (reply.Contains("exist"))
        {
            GameManager.instance.uiManager.UI_Option.GetComponent<UI_Option>()
                 .panel_save_and_load.GetComponent<panel_option_save_load>().
                 SetWarningSign((int)option_warning_tag.using_device);

        }else if (reply.Contains("fail"))
        {
            GameManager.instance.uiManager.UI_Option.GetComponent<UI_Option>()
                 .panel_save_and_load.GetComponent<panel_option_save_load>().
                 SetWarningSign((int)option_warning_tag.no_exist_id);
        }
        // Cleared only after the reply is handled, which includes the case where no keyword
        // matched.
        isLoad_Progress = false;
    }

    

    /// <summary>
    /// Starts every download at once, with one coroutine per listed file. They finish in any order,
    /// and each one that succeeds notifies the load popup once, so a full load gives 14
    /// notifications.
    /// </summary>
    public void GetMySaveData()
    {
        for (int a=0; a < file_names.Count; a++)
        {
            StartCoroutine(Download_Data_From_Server(file_names[a]));
        }
        
    }
    public void Update_File_DownLoadCount()
    {
        
    }

    IEnumerator Download_Data_From_Server(string file_name)
    {
        string _id = _load_id;
        string _save_code = _load_save_code;

        // The request path uses the stored save code as a folder and the file name as its last
        // segment; the id is not sent.
        string _str_address = "https://game-server.example/shiptank_save_file/" + _load_save_code + "/" + file_name;
        WWW www = new WWW(_str_address);

        yield return www;
        byte[] file_bytes = www.bytes;

        // An error reply (a file absent on the server, a network failure) leaves the local file as
        // it is and is not counted as loaded.
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log(www.error);
            yield break;
        }
        // Overwrites any local file of the same name with the downloaded bytes.
        File.WriteAllBytes(Application.persistentDataPath + "/" + file_name, file_bytes);

        GameManager.instance.uiManager.UI_Option.GetComponent<UI_Option>()
             .panel_save_and_load.GetComponent<panel_option_save_load>().Update_LoadPopup();
    }

    public void Start_SaveDataToServer()
    {
        // Started by name so Stop_SaveDataToServer can stop it by the same string.
        StartCoroutine("SaveData_to_Server");
    }
    /// <summary>
    /// Clears the flag here because a stopped coroutine never reaches the line that would clear it.
    /// </summary>
    public void Stop_SaveDataToServer()
    {
        StopCoroutine("SaveData_to_Server");
        isSave_Progress = false;
    }
    /// <summary>
    /// Builds one multipart form holding the id, the save code and the bytes of every listed file
    /// that exists, each under the field data[] with its file name. The reply, without its first
    /// character, is handed to the panel's SetEnable_Button. A call made while isSave_Progress is
    /// true ends at once without sending.
    /// </summary>
    IEnumerator SaveData_to_Server()
    {
        if (isSave_Progress == false)
        {
            isSave_Progress = true;
            string id = GameManager.instance.networkManager._saveData._id;
            string save_code = GameManager.instance.networkManager._saveData._SaveCode;

            WWWForm form = new WWWForm();
            form.AddField("id", id);
            form.AddField("save_code", save_code);
            for (int a=0; a < file_names.Count; a++)
            {
                // A file not written yet has nothing to upload.
                if (!File.Exists(Application.persistentDataPath + "/" + file_names[a]))
                    continue;
                BinaryFormatter bf = new BinaryFormatter();
                FileStream file = File.Open(Application.persistentDataPath + "/" + file_names[a], FileMode.Open);
                byte[] fileBytes = new byte[file.Length];
                file.Read(fileBytes, 0, fileBytes.Length);
                
                form.AddBinaryData("data[]", fileBytes, file_names[a]);
                file.Close();
            }

            UnityWebRequest www = UnityWebRequest.Post("game-server.example/tank_clicker_save_data_to_server.php", form);
            yield return www.SendWebRequest();
            string receiv_text = www.downloadHandler.text;
            string reply=string.Empty;

            // Only the first character is dropped here, unlike the two dropped from the load and
            // device replies.
            for (int a = 1; a < receiv_text.Length; a++)
            {
                reply = reply + receiv_text[a];
            }
            GameManager.instance.uiManager.UI_Option.GetComponent<UI_Option>()
                .panel_save_and_load.GetComponent<panel_option_save_load>().SetEnable_Button(reply);
            isSave_Progress = false;
        }
    }
    /// <summary>
    /// Builds an eight-character code: five letters drawn from the 52 upper- and lower-case ASCII
    /// letters, then three digits from 1 to 9, for example QbxTr472.
    /// </summary>
    public string Get_RandomCode()
    {
        string random_code = string.Empty;

        List<string> alphabet = new List<string>();
        List<string> number = new List<string>();

        // a runs from 1 to 9, so the digit list has nine entries and never contains 0.
        for (int a = 1; a < 10; a++)
        {
            number.Add(a.ToString());
        }
        // The ranges 65–90 and 97–122 cast to A–Z and a–z, giving 52 letters in total.
        for (int a = 65; a <= 90; a++)
        {
            char capital_char = (char)a;
            alphabet.Add(capital_char.ToString());
        }
        for (int a = 97; a <= 122; a++)
        {
            char small_char = (char)a;
            alphabet.Add(small_char.ToString());
        }
        for (int a = 0; a < 5; a++)
        {
            int rand = SecureRandomIndex(alphabet.Count);
            random_code = random_code + alphabet[rand];
        }
        for (int a = 0; a < 3; a++)
        {
            int rand = SecureRandomIndex(number.Count);
            random_code = random_code + number[rand];
        }
        return random_code;
    }

    /// <summary>
    /// Returns an index from 0 to count-1. It reads four bytes from the cryptographic generator as
    /// an unsigned integer and takes it modulo count; for count 9 and a drawn value of 1000 the
    /// index is 1000 % 9 = 1. count must be positive, because a modulo by zero throws.
    /// </summary>
    int SecureRandomIndex(int count)
    {
        byte[] random_bytes = new byte[4];
        using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
        {
            rng.GetBytes(random_bytes);
        }
        return (int)(BitConverter.ToUInt32(random_bytes, 0) % (uint)count);
    }

    public string getMyDeviceId()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }
    byte[] ObjectToByteArray(System.Object obj)
    {
        if (obj == null)
            return null;
        BinaryFormatter bf = new BinaryFormatter();
        MemoryStream ms = new MemoryStream();
        bf.Serialize(ms, obj);

        return ms.ToArray();
    }

    // Convert a byte array to an Object
    System.Object ByteArrayToObject(byte[] arrBytes)
    {
        MemoryStream memStream = new MemoryStream();
        BinaryFormatter binForm = new BinaryFormatter();
        memStream.Write(arrBytes, 0, arrBytes.Length);
        memStream.Seek(0, SeekOrigin.Begin);
        return binForm.Deserialize(memStream);
    }


    #endregion
}
