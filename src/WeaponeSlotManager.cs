/*
 * Keeps two weapon loadouts, lists A and B, and slotNumber picks which one the get and set methods
 * use: 1 means A and any other value means B. Each WeaponeSlotData pairs a slot position with a
 * weapon number, and removing a weapon touches both loadouts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class WeaponeSlotParentData
{
    int slotNumber;
    List<WeaponeSlotData> list_weapone_SlotA;
    List<WeaponeSlotData> list_weapone_SlotB;

    public WeaponeSlotParentData()
    {
        // Starts on loadout A with both lists empty.
        this.slotNumber = 1;
        this.list_weapone_SlotA = new List<WeaponeSlotData>();
        this.list_weapone_SlotB = new List<WeaponeSlotData>();
    }

    public void setSlotNumber(int p_slotNumber)
    {
        this.slotNumber = p_slotNumber;
    }

    public int getSlotNumber()
    {
        return this.slotNumber;
    }

    public void DestroyWeaponeInAllSlot(int weaponeNumber)
    {
        DestoryWeaponeInSlot(this.list_weapone_SlotA, weaponeNumber);
        DestoryWeaponeInSlot(this.list_weapone_SlotB, weaponeNumber);
    }

    /// <summary>
    /// Finds the last matching entry and removes only that one, so a weapon listed twice loses one
    /// entry per call; with no match the list is unchanged.
    /// </summary>
    public void DestoryWeaponeInSlot(List<WeaponeSlotData> list_slot_data, int p_weapone_Number)
    {
        WeaponeSlotData slot_data = null;
        for (int i = 0; i < list_slot_data.Count; i++)
        {
            WeaponeSlotData one_data = list_slot_data[i];
            if (one_data.weaponeNumber == p_weapone_Number)
            {
                slot_data = one_data;
            }
        }
        if (slot_data != null)
        {
            list_slot_data.Remove(slot_data);
        }
    }

    public List<WeaponeSlotData> getWeaponeSlotData()
    {
        if (this.slotNumber == 1)
        {
            return this.list_weapone_SlotA;
        }
        return this.list_weapone_SlotB;
    }

    public void setWeaponeSlotData(List<WeaponeSlotData> list_slot_datas)
    {
        // Keeps the caller's list itself, so later changes the caller makes to it show up here.
        if (this.slotNumber == 1)
        {
            this.list_weapone_SlotA = list_slot_datas;
        }
        else
        {
            this.list_weapone_SlotB = list_slot_datas;
        }
    }
}


[System.Serializable]
public class WeaponeSlotData
{
    public int slotNumber;
    public int weaponeNumber;

    public WeaponeSlotData(int p_slotNumber, int p_weaponeNumber)
    {
        this.slotNumber = p_slotNumber;
        this.weaponeNumber = p_weaponeNumber;
    }
}
