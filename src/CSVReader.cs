/*
 * Loads a CSV text asset from Resources and turns it into a list of row dictionaries. SplitRows
 * walks the text one character at a time, tracking whether it is inside quotes and whether the
 * current row has any text, and hands each finished row to EndRow. Read then keys every later row
 * by the header row.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Reads a table from Resources/&lt;name&gt;.csv. The first row names the columns; each later row
/// becomes one dictionary of trimmed string values keyed by those names. Rows with no text (empty,
/// spaces or bare commas) are skipped.
/// </summary>
public static class CSVReader
{
    public static List<Dictionary<string, object>> Read(string name)
    {
        List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
        TextAsset data = Resources.Load<TextAsset>(name);

        List<List<string>> rows = SplitRows(data.text);
        if (rows.Count == 0)
            return list;

        List<string> header = rows[0];
        for (int i = 1; i < rows.Count; i++)
        {
            Dictionary<string, object> entry = new Dictionary<string, object>();
            // Stops at the shorter of header and row: with header a,b,c the row "1,2" gives
            // {a:"1", b:"2"}, and a fourth cell would be dropped.
            for (int j = 0; j < header.Count && j < rows[i].Count; j++)
            {
                entry[header[j]] = rows[i][j];
            }
            list.Add(entry);
        }
        return list;
    }

    /// <summary>
    /// A quoted cell may hold commas and line breaks, and "" inside quotes stands for one quote.
    /// </summary>
    static List<List<string>> SplitRows(string text)
    {
        List<List<string>> rows = new List<List<string>>();
        List<string> row = new List<string>();
        StringBuilder cell = new StringBuilder();
        bool quoted = false;
        bool rowHasText = false;

        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (quoted)
            {
                if (c == '"')
                {
                    // A doubled quote inside quotes adds one quote and skips the second character.
                    if (i + 1 < text.Length && text[i + 1] == '"')
                    {
                        cell.Append('"');
                        i++;
                    }
                    else
                    {
                        // Characters after the closing quote still join the same cell until the
                        // next comma.
                        quoted = false;
                    }
                }
                else
                {
                    cell.Append(c);
                }
            }
            else if (c == '"')
            {
                quoted = true;
                // A quoted cell counts as text even when empty, so a row holding only "" is kept.
                rowHasText = true;
            }
            else if (c == ',')
            {
                row.Add(cell.ToString().Trim());
                cell.Length = 0;
            }
            else if (c == '\r' || c == '\n')
            {
                // CR LF is taken as a single break.
                if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                    i++;
                EndRow(rows, row, cell, rowHasText);
                row = new List<string>();
                rowHasText = false;
            }
            else
            {
                cell.Append(c);
                // Commas and spaces never set the flag, so a row like " , ," is skipped.
                if (!char.IsWhiteSpace(c))
                    rowHasText = true;
            }
        }
        // Ends a last row that has no trailing line break.
        EndRow(rows, row, cell, rowHasText);
        return rows;
    }

    static void EndRow(List<List<string>> rows, List<string> row, StringBuilder cell, bool rowHasText)
    {
        // A row with no text is dropped with all its cells, but the cell buffer is cleared either
        // way.
        if (rowHasText)
        {
            row.Add(cell.ToString().Trim());
            rows.Add(row);
        }
        cell.Length = 0;
    }
}
