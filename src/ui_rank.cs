/*
 * Ranking screen. UpdateUi, when the local save has an id, rebuilds the ranking list and requests
 * the player's own rank. Both requests drop the first two characters of the server reply and split
 * fields on '@'; list rows are separated by '$'. Each list row becomes a rank_data passed to a
 * list_item_rank prefab. The own-rank panel combines the server's rank, attack and honor values
 * with the player's locally best weapon.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// One parsed ranking row. gear_numbers keeps the raw 'a'-separated gear string, which the list
/// item decodes.
/// </summary>
[System.Serializable]
public class rank_data
{
	public int no;

	public string id;
	public int weapone_no;
	public string gear_numbers;
	public int grade;
	public float attack_percent;
	public double honor_score;
	public int stage;
}


public class ui_rank : MonoBehaviour
{


    public GameObject prefab_rank_list_item;

    public Transform ui_input_regi;

    public Transform ui_rank_list;

    public List<GameObject> list_rank_items;

    [Header("MyRank")]
    public Text txt_rank;
    public Text txt_nick_name;
    public Image img_weapone;
    public Image img_grade;
    public Text txt_attack_point;
    public Text txt_honor_score;
    public Image[] img_my_gears;

    void Awake()
    {
        list_rank_items = new List<GameObject>();
        // The own-rank panel starts with empty texts until the server answers.
        set_MyRankUi(0, 0f, string.Empty, 0, true);
    }

    public void delete_ExistList()
    {
        for (int i = 0; i < list_rank_items.Count; i++)
        {
            Destroy(list_rank_items[i]);
        }
        list_rank_items.Clear();
    }

    public void UpdateUi()
    {
        // Without a registered id no request is made and the screen keeps its current contents.
        if (GameManager.instance.networkManager._saveData._id != string.Empty)
        {
            GameManager.instance.uiManager.UI_Rank.GetComponent<ui_rank>().update_ui_rank();
            GameManager.instance.uiManager.UI_Rank.GetComponent<ui_rank>().start_GetMyRank();
        }
    }

    //ui
    public void update_ui_rank()
    {
        delete_ExistList();
        StartCoroutine("getRankList");
    }

    //데이터 수신 스타트
    public void start_GetMyRank()
    {
        StartCoroutine("getMyRank");
    }

    //나의 랭킹만 다시표기
    public IEnumerator getMyRank()
    {
        WWWForm form = new WWWForm();
        form.AddField("id", GameManager.instance.networkManager._saveData._id);

        UnityWebRequest www = UnityWebRequest.Post("ranking-server.example/tank_clicker_get_my_rank.php", form);

        yield return www.SendWebRequest();

        string receiv_text = www.downloadHandler.text;

        string reply = string.Empty;
        // The reply's first two characters are skipped before splitting. Fields are read in the
        // order id, attack percent, gear, grade, honor score, rank.
        for (int i = 2; i < receiv_text.Length; i++)
        {
            reply += receiv_text[i];
        }

        string[] fields = reply.Split('@');
        // A failed request, or an id with no rank yet, leaves my rank as it is.
        if (www.isNetworkError || www.isHttpError || fields.Length < 6)
        {
            Debug.Log(www.error);
            yield break;
        }
        string id = fields[0];
        // Invariant culture makes the parse expect '.' as the decimal mark whatever the device
        // locale is.
        float attack_percent = float.Parse(fields[1], CultureInfo.InvariantCulture);
        string gear = fields[2];
        string grade = fields[3];
        double honor_score = double.Parse(fields[4], CultureInfo.InvariantCulture);
        int rank = int.Parse(fields[5]);

        set_MyRankUi(rank, attack_percent, gear, honor_score, false);
    }

    /// <summary>
    /// With empty set, only the four texts are cleared; the images keep their sprites. Otherwise
    /// the weapon and grade come from the local best weapon, not from the server reply. If there is
    /// no best weapon, nothing on the panel changes.
    /// </summary>
    public void set_MyRankUi(int rank, float attack_point, string gear, double honor_score, bool empty)
    {
        if (empty)
        {
            txt_rank.text = string.Empty;
            txt_nick_name.text = string.Empty;
            txt_attack_point.text = string.Empty;
            txt_honor_score.text = string.Empty;

        }
        else
        {
            Weapone _weapone = GameManager.instance.weaponeManager.get_Best_WeaponeFromList();
            if (_weapone != null)
            {
                int grade = GameManager.instance.weaponeManager.getWeaponeGradeInSavedGameData(_weapone.weapone_data.no);
                txt_rank.text = rank.ToString() + "위";
                img_weapone.sprite = SpriteManager.getWeaponeThumbNailSprite(_weapone.weaponeNumber);
                img_grade.sprite = SpriteManager.getWeaponeGradeSprite(grade);

                txt_nick_name.text = GameManager.instance.networkManager._saveData._id;
                txt_attack_point.text = NumberChanger.Get_Percentage_number(attack_point);
                
                txt_honor_score.text = NumberChanger.Get_ABC_number(honor_score);

                List<int> _list = new List<int>();
                if (gear != string.Empty)
                {
                    // The gear string is decoded the same way as in the list rows. For example,
                    // "2a7a0a" gives gears 2 and 7.
                    string[] value = gear.Split('a');
                    for (int i = 0; i < value.Length - 1; i++)
                    {
                        int gear_number = int.Parse(value[i]);
                        if (gear_number != 0)
                            _list.Add(gear_number);
                    }

                    for (int i = 0; i < _list.Count; i++)
                    {
                        if (i > 2)
                            break;

                        img_my_gears[i].sprite = SpriteManager.getGearSprite(_list[i]);
                    }
                }
            }
           
        }
    }

    public void OnClick_Go_RankGuardDungeon()
    {
        GameManager.instance.GetComponent<DungeonManager>().setRankTestDungeon();

        GameManager.instance.uiManager.HideUi();
    }

    //랭킹 아이템 업데이트
    public IEnumerator getRankList()
    {
        // The whole list comes from a single GET request. Earlier rows are already destroyed by
        // update_ui_rank before this coroutine starts.
        WWW www = new WWW("ranking-server.example/tank_clicker.php");
        yield return www;

        string reply = string.Empty;
        for (int i = 2; i < www.text.Length; i++)
        {
            reply += www.text[i];
        }
        string[] rows = reply.Split('$');

        // The piece after the final '$' is skipped. For example, "r1$r2$" splits into r1, r2 and
        // an empty piece, giving two rows.
        for (int i = 0; i < rows.Length - 1; i++)
        {
            string[] fields = rows[i].Split('@');

            int _no = int.Parse(fields[0]);
            string _id = fields[1];
            int _weapone_no = int.Parse(fields[2]);
            string _gear_numbers = fields[3];
            int _grade = int.Parse(fields[4]);
            float _attack_percent = float.Parse(fields[5], CultureInfo.InvariantCulture);
            double _honor_score = double.Parse(fields[6], CultureInfo.InvariantCulture);
            int _stage = int.Parse(fields[7]);


            rank_data _data = new rank_data();
            // The displayed rank is the row's position in the reply, starting at 1. The first
            // field is parsed but not used for it.
            _data.no = i + 1;
            _data.id = _id;
            _data.weapone_no = _weapone_no;
            _data.gear_numbers = _gear_numbers;
            _data.grade = _grade;
            _data.attack_percent = _attack_percent;
            _data.honor_score = _honor_score;
            _data.stage = _stage;

            GameObject _obj = Instantiate(prefab_rank_list_item, ui_rank_list);
            _obj.GetComponent<list_item_rank>().setSpec(_data);
            list_rank_items.Add(_obj);
        }
    }
}
