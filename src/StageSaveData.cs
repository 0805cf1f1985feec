/*
 * Serializable save record for stage progress, the dungeon ticket count and a cooldown counter.
 * CurStage is the stage being played and ClearStage the highest stage reached, which updateStage
 * raises along with CurStage.
 */
using UnityEngine;

[System.Serializable]
public class StageSaveData
{
    public int ClearStage;
    public int CurStage;
	public int Init_CoolTimeCount;
	public int Limit_CoolTimeCount = 30;

    public int dungeon_ticket;
    public int MAX_dungeon_ticket = 40;

	public StageSaveData()
	{
		ClearStage = 1;
		Init_CoolTimeCount = 0;
        dungeon_ticket = 5;
        CurStage = 1;
	}

    public int Get_DungeonTicket() {
        return dungeon_ticket;
    }
    /// <summary>
    /// Using tickets fails without change when too few remain, e.g. using 3 with 2 left returns
    /// false. Adding is capped at MAX_dungeon_ticket, so 38 + 5 ends at 40.
    /// </summary>
    public bool Update_DungeonTicket(int amount, bool use) {
        if (use) {
            if (dungeon_ticket >= amount) {
                dungeon_ticket = dungeon_ticket - amount;
                return true;
            }
            else {
                return false;
            }
        }
        else {
            if (dungeon_ticket < MAX_dungeon_ticket) {
                dungeon_ticket = dungeon_ticket + amount;
            }
            if (dungeon_ticket >= MAX_dungeon_ticket)
            {
                dungeon_ticket = MAX_dungeon_ticket;
            }
            return true;
        }
        
    }

    
    public void update_init_CoolTimeCount() {

        // The counter stops at Limit_CoolTimeCount, where isReadyToClick starts returning true.
        if( Init_CoolTimeCount < Limit_CoolTimeCount ) {
			Init_CoolTimeCount ++;
		}
	}
    public void Clear_InitCoolTimeCount() {
        Init_CoolTimeCount = 0;
    }
	public bool isReadyToClick(){
		if (Init_CoolTimeCount >= Limit_CoolTimeCount)
			return true;
		return false;
	}
	public bool IsThisJewelGetCondition(){
        // True while the current stage is at or past the highest stage reached.
        if (CurStage >= ClearStage) {
            return true;
        }
        return false;
	}
	/// <summary>
	/// Only CurStage and the cooldown counter are reset; ClearStage keeps its record.
	/// </summary>
	public void initCurStage(){
        Clear_InitCoolTimeCount();
        CurStage = 1;
    }
    public void updateStage(){
		CurStage++;
        if(CurStage > ClearStage)
        {
            ClearStage = CurStage;
        }
    }
}
