// Stand-in for the game's ranking and save server: the endpoints and their in-memory store.
// Replies are what the game's callers parse: most drop the first two characters (PREFIX), fields
// are joined by '@' and each record of a list ends with '$'. A rank is the row's place in the order.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
    public sealed class OperatorGift
    {
        public string id = string.Empty;   // empty: every registered id
        public string explain = string.Empty;
        public int type;
        public int spec_main;
        public int spec_sub;
    }

    public sealed class OperatorData
    {
        public List<OperatorGift> gifts = new List<OperatorGift>();
        public List<string> banned = new List<string>();

        public static OperatorData Load(string file)
        {
            if (string.IsNullOrEmpty(file))
                return new OperatorData();
            JsonSerializerOptions options = new JsonSerializerOptions
            {
                IncludeFields = true,
                ReadCommentHandling = JsonCommentHandling.Skip,
                AllowTrailingCommas = true,
            };
            return JsonSerializer.Deserialize<OperatorData>(File.ReadAllText(file), options) ?? new OperatorData();
        }
    }

    public sealed class GameStore
    {
        const string PREFIX = "\r\n";       // the callers drop two characters
        const string SAVE_PREFIX = "\n";    // the save upload's caller drops one

        sealed class Account { public string SaveCode; public bool OnDevice; }
        sealed class RankRow { public string Id; public int WeaponeNo; public string Gears; public int Grade; public float AttackPercent; public double HonorScore; public int Stage; public long Seq; }
        sealed class LevelRow { public string Id; public int Level; public long Seq; }
        sealed class GiftEntry { public int No; public int Gift; public string Id; public bool Claimed; }

        readonly OperatorData operatorData;
        readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
        readonly Dictionary<string, RankRow> rankRows = new Dictionary<string, RankRow>();
        readonly Dictionary<int, Dictionary<string, LevelRow>> weaponeGrades = new Dictionary<int, Dictionary<string, LevelRow>>();
        readonly Dictionary<int, Dictionary<string, LevelRow>> dungeonRecords = new Dictionary<int, Dictionary<string, LevelRow>>();
        readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();   // "save_code/file_name"
        readonly List<GiftEntry> gifts = new List<GiftEntry>();
        long seq;

        public GameStore(OperatorData operatorData)
        {
            this.operatorData = operatorData;
        }

        static string F(double v) { return v.ToString("R", CultureInfo.InvariantCulture); }
        static string F(float v) { return v.ToString("R", CultureInfo.InvariantCulture); }

        public Reply Handle(string path, Form form)
        {
            const string FILE_PATH = "/shiptank_save_file/";
            if (path.StartsWith(FILE_PATH))
            {
                byte[] data;
                if (files.TryGetValue(Uri.UnescapeDataString(path.Substring(FILE_PATH.Length)), out data))
                    return Reply.Bytes(data);
                return Reply.Text("not found", 404);
            }

            switch (path)
            {
                // ui_id_register
                case "/tank_clicker_check_exist_id.php":
                    return Reply.Text(PREFIX + (accounts.ContainsKey(form.Get("id")) ? "1" : "0"));
                case "/tank_clicker_add_id.php":
                    {
                        string id = form.Get("id");
                        if (accounts.ContainsKey(id))
                            return Reply.Text(PREFIX + "exist");
                        accounts[id] = new Account { SaveCode = form.Get("save_code"), OnDevice = true };
                        return Reply.Text(PREFIX + "complete");
                    }

                // ui_rank, NetworkHttpManager.Update_Honor_Score
                case "/tank_clicker.php":
                    {
                        List<RankRow> order = RankOrder();
                        string text = PREFIX;
                        for (int i = 0; i < order.Count && i < 100; i++)
                        {
                            RankRow r = order[i];
                            text += (i + 1) + "@" + r.Id + "@" + r.WeaponeNo + "@" + r.Gears + "@" + r.Grade + "@" + F(r.AttackPercent) + "@" + F(r.HonorScore) + "@" + r.Stage + "$";
                        }
                        return Reply.Text(text);
                    }
                case "/tank_clicker_get_my_rank.php":
                    {
                        List<RankRow> order = RankOrder();
                        int index = order.FindIndex(r => r.Id == form.Get("id"));
                        if (index < 0)
                            return Reply.Text(PREFIX);
                        RankRow row = order[index];
                        return Reply.Text(PREFIX + row.Id + "@" + F(row.AttackPercent) + "@" + row.Gears + "@" + row.Grade + "@" + F(row.HonorScore) + "@" + (index + 1));
                    }
                case "/tank_clicker_update_honor_score.php":
                    {
                        string id = form.Get("id");
                        double score = form.GetDouble("honor_score");
                        RankRow row;
                        if (!rankRows.TryGetValue(id, out row))
                        {
                            row = new RankRow { Id = id, HonorScore = score, Seq = ++seq };
                            rankRows[id] = row;
                        }
                        else if (score > row.HonorScore)
                        {
                            row.HonorScore = score;   // the best score is kept
                            row.Seq = ++seq;
                        }
                        row.WeaponeNo = form.GetInt("weapone_no");
                        row.Gears = form.Get("gear_numbers");
                        row.Grade = form.GetInt("grade");
                        row.AttackPercent = (float)form.GetDouble("attack_percent");
                        row.Stage = form.GetInt("stage");
                        return Reply.Text(PREFIX + (RankOrder().IndexOf(row) + 1));
                    }

                // NetworkHttpManager: ban check and weapon grade ranks
                case "/tank_clicker_check_bad_user.php":
                    return Reply.Text(PREFIX + (operatorData.banned.Contains(form.Get("id")) ? "1" : "0"));
                case "/tank_clicker_update_my_weapone_grade.php":
                    {
                        LevelRow row = Row(weaponeGrades, form.GetInt("weapone_no"), form.Get("id"));
                        int grade = form.GetInt("grade");
                        if (row.Level != grade)
                        {
                            row.Level = grade;
                            row.Seq = ++seq;
                        }
                        return Reply.Text(PREFIX + "complete");
                    }
                case "/tank_clicker_get_my_weapone_rank.php":
                    return MyLevelRank(weaponeGrades, form.GetInt("weapone_no"), form.Get("id"));
                case "/tank_clicker_get_best_weapone_rank_data.php":
                    return BestLevel(weaponeGrades, form.GetInt("weapone_no"));

                // DungeonNetworkManager
                case "/tank_clicker_update_my_dungeon_record.php":
                    {
                        LevelRow row = Row(dungeonRecords, form.GetInt("dungeon_no"), form.Get("id"));
                        int level = form.GetInt("best_lv");
                        if (level > row.Level)
                        {
                            row.Level = level;   // the best level is kept
                            row.Seq = ++seq;
                        }
                        return Reply.Text(PREFIX + "complete");
                    }
                case "/tank_clicker_get_my_dungeon_rank.php":
                    return MyLevelRank(dungeonRecords, form.GetInt("dungeon_no"), form.Get("id"));
                case "/tank_clicker_get_best_dungeon_rank_data.php":
                    return BestLevel(dungeonRecords, form.GetInt("dungeon_no"));

                // panel_gift, listitem_gift
                case "/tank_clicker_get_present_list.php":
                    {
                        string id = form.Get("id");
                        string text = PREFIX;
                        if (id == string.Empty)
                            return Reply.Text(text);
                        for (int g = 0; g < operatorData.gifts.Count; g++)
                        {
                            string to = operatorData.gifts[g].id ?? string.Empty;
                            if ((to == string.Empty || to == id) && !gifts.Any(e => e.Gift == g && e.Id == id))
                                gifts.Add(new GiftEntry { No = gifts.Count + 1, Gift = g, Id = id });
                        }
                        foreach (GiftEntry e in gifts.Where(e => e.Id == id && !e.Claimed))
                        {
                            OperatorGift gift = operatorData.gifts[e.Gift];
                            text += e.No + "@" + e.Id + "@" + gift.explain + "@" + gift.type + "@" + gift.spec_main + "@" + gift.spec_sub + "$";
                        }
                        return Reply.Text(text);
                    }
                case "/tank_clicker_get_present.php":
                    {
                        int no = form.GetInt("no");
                        GiftEntry entry = gifts.Find(e => e.No == no);
                        if (entry == null || entry.Claimed)
                            return Reply.Text(PREFIX + "nothing");
                        entry.Claimed = true;
                        return Reply.Text(PREFIX + "complete");
                    }

                // CloudSaveManager
                case "/tank_clicker_save_data_to_server.php":
                    {
                        string save_code = form.Get("save_code");
                        foreach ((string Name, string FileName, byte[] Data) f in form.Files)
                            files[save_code + "/" + f.FileName] = f.Data;
                        return Reply.Text(SAVE_PREFIX + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
                    }
                case "/tank_clicker_check_save_code.php":
                    {
                        Account account;
                        if (!accounts.TryGetValue(form.Get("id"), out account) || account.SaveCode != form.Get("save_code"))
                            return Reply.Text(PREFIX + "fail");
                        if (account.OnDevice)
                            return Reply.Text(PREFIX + "exist");   // in use until that device is reset
                        account.OnDevice = true;
                        return Reply.Text(PREFIX + "success");
                    }
                case "/tank_clicker_init_device_record.php":
                    {
                        Account account;
                        if (!accounts.TryGetValue(form.Get("id"), out account))
                            return Reply.Text(PREFIX + "no_id");
                        account.OnDevice = false;
                        return Reply.Text(PREFIX + "complete");
                    }
            }
            return Reply.Text("no such endpoint: " + path, 404);
        }

        // Best honor score first; on a tie, who reached it first.
        List<RankRow> RankOrder()
        {
            return rankRows.Values.OrderByDescending(r => r.HonorScore).ThenBy(r => r.Seq).ToList();
        }

        LevelRow Row(Dictionary<int, Dictionary<string, LevelRow>> table, int no, string id)
        {
            Dictionary<string, LevelRow> rows;
            if (!table.TryGetValue(no, out rows))
                table[no] = rows = new Dictionary<string, LevelRow>();
            LevelRow row;
            if (!rows.TryGetValue(id, out row))
                rows[id] = row = new LevelRow { Id = id, Seq = ++seq };
            return row;
        }

        // Highest level (grade) first; on a tie, who reached it first.
        static List<LevelRow> LevelOrder(Dictionary<int, Dictionary<string, LevelRow>> table, int no)
        {
            Dictionary<string, LevelRow> rows;
            if (!table.TryGetValue(no, out rows))
                return new List<LevelRow>();
            return rows.Values.OrderByDescending(r => r.Level).ThenBy(r => r.Seq).ToList();
        }

        // id@level@rank, or nothing when the id has no record.
        static Reply MyLevelRank(Dictionary<int, Dictionary<string, LevelRow>> table, int no, string id)
        {
            List<LevelRow> order = LevelOrder(table, no);
            int index = order.FindIndex(r => r.Id == id);
            if (index < 0)
                return Reply.Text(PREFIX);
            return Reply.Text(PREFIX + id + "@" + order[index].Level + "@" + (index + 1));
        }

        static Reply BestLevel(Dictionary<int, Dictionary<string, LevelRow>> table, int no)
        {
            List<LevelRow> order = LevelOrder(table, no);
            if (order.Count == 0)
                return Reply.Text(PREFIX);
            return Reply.Text(PREFIX + order[0].Id + "@" + order[0].Level + "@1");
        }
    }
}
