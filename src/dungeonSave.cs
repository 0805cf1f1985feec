/*
 * Serializable save record holding a dungeon number with its clear and selected levels.
 */
using UnityEngine;
[System.Serializable]
public class dungeonSave
{
    public int dungeonNumber;
    public int clear_level;
    public int selected_level;
}
