/*
 * Talks to the ranking server through form POSTs run as coroutines: a leader lookup, the player's
 * own rank and an upload of a dungeon level. Each public entry method stores its arguments in
 * fields and starts a coroutine by name, and the coroutine reads those fields. A later call
 * therefore replaces the labels that a running lookup will write to. The own-rank lookup and the
 * upload are skipped while the saved player id is empty.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class DungeonNetworkManager : MonoBehaviour
{
    public int dungeon_number;
    public int best_lv;
    [HideInInspector]
    public Text txt_my_rank;
    [HideInInspector]
    public Text txt_best_ranker_id;
    [HideInInspector]
    public Text txt_best_ranker_level;

    /// <summary>
    /// Clears both labels first so that old text does not remain while the request runs.
    /// </summary>
    public void BestRankerInThisDungeon(int p_dungeon_number , Text p_txt_best_rank_id , Text p_txt_best_ranker_level)
    {
        dungeon_number = p_dungeon_number;
        txt_best_ranker_id = p_txt_best_rank_id;
        txt_best_ranker_level = p_txt_best_ranker_level;
        txt_best_ranker_id.text = string.Empty;
        txt_best_ranker_level.text = string.Empty;

        StartCoroutine("Post_GetBestDungeonUser");
    }

    /// <summary>
    /// Stopping by name works because both lookups are started with a string name; the upload is
    /// not stopped here.
    /// </summary>
    public void Stop_Posting()
    {
        StopCoroutine("Post_GetBestDungeonUser");
        StopCoroutine("Post_GetMyDungeonRank");
    }

    public IEnumerator Post_GetBestDungeonUser()
    {
        WWWForm form = new WWWForm();
        form.AddField("dungeon_no", dungeon_number);

        string url = "game-server.example/tank_clicker_get_best_dungeon_rank_data.php";

        UnityWebRequest www = UnityWebRequest.Post(url, form);

        yield return www.SendWebRequest();

        // Label.id , Label.dungeon_level , SELECT_RANK as RANK
        string receiv_text = www.downloadHandler.text;

        string reply = string.Empty;

        // Copies the reply from its third character on, so a reply of two characters or fewer
        // becomes empty.
        for (int i = 2; i < receiv_text.Length; i++)
        {
            reply += receiv_text[i];
        }

        // Failed requests and replies of four characters or fewer after trimming count as having
        // no leader yet; otherwise fields are id, level and rank separated by '@'.
        if (!www.isNetworkError && !www.isHttpError && reply.Length > 4)
        {
            // Split yields id, level and rank in that order; fewer than three fields or a
            // non-numeric rank throws.
            string[] split = reply.Split('@');

            int rank = int.Parse(split[2]);

            txt_best_ranker_id.text = split[0];
            txt_best_ranker_level.text = split[1];
        }
        else
        {
            txt_best_ranker_id.text = "아직 없음";
            txt_best_ranker_level.text = string.Empty;
        }
        www.Dispose();
    }

    /// <summary>
    /// dungeon_number is updated even when the empty-id check returns early.
    /// </summary>
    public void GetMyRankInThisDungeon(int p_dungeon_number , Text p_txt_my_rank)
    {
        dungeon_number = p_dungeon_number;

        if(GameManager.instance.networkManager._saveData._id == string.Empty)
        {
            return;
        }

        txt_my_rank = p_txt_my_rank;
        txt_my_rank.text = string.Empty;

        StartCoroutine("Post_GetMyDungeonRank");
    }

    public IEnumerator Post_GetMyDungeonRank()
    {
        WWWForm form = new WWWForm();

        string id = GameManager.instance.networkManager._saveData._id;

        form.AddField("id", id);
        form.AddField("dungeon_no", dungeon_number);

        string url = "game-server.example/tank_clicker_get_my_dungeon_rank.php";

        UnityWebRequest www = UnityWebRequest.Post(url, form);

        yield return www.SendWebRequest();

        // Label.id , Label.dungeon_level , SELECT_RANK as RANK
        string receiv_text = www.downloadHandler.text;

        string reply = string.Empty;

        for(int i = 2; i < receiv_text.Length;i++)
        {
            reply += receiv_text[i];
        }

        // Uses a shorter threshold than the leader query; a reply without a request error and over
        // two characters is parsed as id@level@rank.
        if (!www.isNetworkError && !www.isHttpError && reply.Length > 2)
        {
            string[] split = reply.Split('@');

            int rank = int.Parse(split[2]);
            // Shows the parsed rank followed by a fixed suffix.
            txt_my_rank.text = rank + "위";
        }
        else
        {
            txt_my_rank.text = string.Empty;
        }
        www.Dispose();
    }

    /// <summary>
    /// Sends only when a player id exists; the coroutine reads dungeon_number and best_lv when it
    /// starts.
    /// </summary>
    public void Update_DungeonLevelDataToServer(int p_dungeon_number , int p_best_lv)
    {
        if (GameManager.instance.networkManager._saveData._id != string.Empty)
        {
            dungeon_number = p_dungeon_number;
            best_lv = p_best_lv;

            StartCoroutine("Post_DungeonLevelToServer");
        }
    }

    public IEnumerator Post_DungeonLevelToServer()
    {
        WWWForm form = new WWWForm();

        string id = GameManager.instance.networkManager._saveData._id;

        form.AddField("id", id);
        form.AddField("dungeon_no", dungeon_number);
        form.AddField("best_lv", best_lv);

        string url = "game-server.example/tank_clicker_update_my_dungeon_record.php";

        UnityWebRequest www = UnityWebRequest.Post(url, form);

        // The response is not read; the request is disposed once it finishes.
        yield return www.SendWebRequest();
        www.Dispose();
    }
}
