/*
 * Serializable gear save data: owned amounts per gear number, plus two equip sets, A and B, each a
 * list of slot-to-gear entries. getListGearSlotData picks A when the weapon manager's slot parent
 * reports 1, and B otherwise. Every slot lookup, equip and count without an explicit list works on
 * that active set. Changes to amounts and slots schedule GearManager's delayed save through
 * GameManager.instance.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class LuckyGearSpec
{
    public float _activePercent;
    public float _min_damagePercent;  
    public float _max_damagePercent;  

    public LuckyGearSpec()
    {
        _activePercent = 0f;
        _min_damagePercent = 0f;
        _max_damagePercent = 0f;
    }
    
}
[System.Serializable]
public class ElecGearSpec
{
    public float _activePercent;
    public float _elec_Pumping_Dmg_Percent;  

    public ElecGearSpec()
    {
        _activePercent = 0f;
        _elec_Pumping_Dmg_Percent = 0f;
    }
    
}
[System.Serializable]
public class GearAmountData
{
    public int Number;
    public int amount;
}

[System.Serializable]
public class GearSlotData
{
    public int SlotNumber;
    public int GearNumber;
}

[System.Serializable]
public class GearSave
{

    public List<GearAmountData> list_GearAmountData ;


    public List<GearSlotData> list_gear_slot_status_A ;
    public List<GearSlotData> list_gear_slot_status_B ;



    public GearSave()
    {
        list_GearAmountData = new List<GearAmountData>();

        list_gear_slot_status_A = new List<GearSlotData>();
        list_gear_slot_status_B = new List<GearSlotData>();
    }

    public List<GearSlotData> getListGearSlotData()
    {
        if (GameManager.instance.weaponeManager._slotParentData.getSlotNumber() == 1)
        {
            return list_gear_slot_status_A;
        }
        else
        {
            return list_gear_slot_status_B;
        }
    }


    /// <summary>
    /// Returns the larger equipped count of a gear across both sets, e.g. 2 in A and 1 in B gives
    /// 2.
    /// </summary>
    public int GetMaxAlreadyEquiptAmount_InBothSlot(int GearNumber)
    {
        int A = get_CurEquiptedGearAmount(list_gear_slot_status_A , GearNumber);
        int B = get_CurEquiptedGearAmount(list_gear_slot_status_B, GearNumber);

        if (A > B)
        {
            return A;
        }else
        {
            return B;
        }


    }

    /// <summary>
    /// Cleared slots keep GearNumber 0, so counting gear 0 counts empty slots.
    /// </summary>
    public int get_CurEquiptedGearAmount(List<GearSlotData> p_list, int gearNumber)
    {
        int amount = 0;
        for (int index = 0; index < p_list.Count; index++)
        {
            GearSlotData gearSlotData = p_list[index];
            if (gearSlotData.GearNumber == gearNumber)
            {
                amount++;
            }
        }
        return amount;
    }


    public GearAmountData GetGearAmountData(int GearNumber)
    {
        for (int index = 0; index < list_GearAmountData.Count; index++)
        {
            GearAmountData gearAmountData = list_GearAmountData[index];
            if (gearAmountData.Number == GearNumber)
            {
                return gearAmountData;
            }
        }

        return null;
    }

    public int get_CurEquiptedGearAmount(int GearNumber)
    {
        int amount = 0;
        for (int index = 0; index < getListGearSlotData().Count; index++)
        {
            GearSlotData gearSlotData = getListGearSlotData()[index];
            if (gearSlotData.GearNumber == GearNumber)
            {
                amount++;
            }
        }

        return amount;
    }


    /// <summary>
    /// True only while the owned amount exceeds the count equipped in the active set: owning 2 with
    /// 2 equipped gives false. The other set is not counted, so each set can hold up to the owned
    /// amount; a gear with no amount entry gives false.
    /// </summary>
    public bool Check_CanEquiptThisGear(int GearNumber)
    {
        GearAmountData gearAmountData = GetGearAmountData(GearNumber);

        if (gearAmountData != null)
        {
            if (get_CurEquiptedGearAmount(GearNumber) < gearAmountData.amount)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Adding creates an entry with amount 1 or increments it. A grade 6 gear is capped at 1 and
    /// returns false when already held, a check that runs only on existing entries. Removing
    /// decrements when above 0 and returns false otherwise; this method never deletes entries, so a
    /// used-up gear stays at amount 0. A save is scheduled only on success.
    /// </summary>
    public bool Update_GearAmount(int GearNumber, bool up)
    {
        GearAmountData gearAmountData = GetGearAmountData(GearNumber);



        if (up)
        {
            if (gearAmountData == null)
            {
                gearAmountData = new GearAmountData();
                gearAmountData.Number = GearNumber;
                gearAmountData.amount = 1;
                list_GearAmountData.Add(gearAmountData);
            }
            else
            {
                if (GameManager.instance.GetComponent<GearManager>().GetGearCsvData(GearNumber).grade == 6)
                {
                    if (gearAmountData.amount >= 1)
                    {
                        return false;
                    }
                    else
                    {
                        gearAmountData.amount++;
                    }
                }
                else
                {
                    gearAmountData.amount++;
                }
            }


            GameManager.instance.GetComponent<GearManager>().InvokeStart_SaveGearData();
            return true;
        }
        else
        {
            if (gearAmountData != null)
            {
                if (gearAmountData.amount > 0)
                {
                    gearAmountData.amount--;
                    GameManager.instance.GetComponent<GearManager>().InvokeStart_SaveGearData();

                    return true;
                }
            }
            return false;
        }

    }

    /// <summary>
    /// Gear slots come in groups of three per weapon slot: 4 gives 1–3, 2 gives 4–6, 1 gives 7–9, 3
    /// gives 10–12; any other number keeps start 0 and so reads slots 1–3. Only slots with an entry
    /// are returned, cleared ones (gear 0) included.
    /// </summary>
    public List<GearSlotData> GetGearSlotDatasByWeaponeSlotNumber(int p_weaponeSlotNumber)
    {
        List<GearSlotData> p_list = new List<GearSlotData>();
        int StartGearSlotNumber = 0;

        if (p_weaponeSlotNumber == 4)
        {
            StartGearSlotNumber = 0;
        }else if(p_weaponeSlotNumber == 2)
        {
            StartGearSlotNumber = 3;
        }else if(p_weaponeSlotNumber == 1)
        {
            StartGearSlotNumber = 6;
        }else if(p_weaponeSlotNumber == 3)
        {
            StartGearSlotNumber = 9;
        }


        for (int index = StartGearSlotNumber; index < StartGearSlotNumber + 3; index++)
        {
            GearSlotData slotData = GetGearSlotData(index + 1);

            if (slotData != null)
            {
                p_list.Add(slotData);
            }
        }

        return p_list;
    }

    public GearSlotData GetGearSlotData(int p_SlotNumber)
    {
        for (int index = 0; index < getListGearSlotData().Count; index++)
        {
            GearSlotData gearSlotData = getListGearSlotData()[index];
            if (gearSlotData.SlotNumber == p_SlotNumber)
            {
                return gearSlotData;
            }
        }

        return null;
    }

    /// <summary>
    /// Creates the slot entry on first use and overwrites it afterwards; ownership is not checked
    /// here, since EquiptGear checks it first.
    /// </summary>
    public void AddGearToSlot(int p_SlotNumber, int p_GearNumber)
    {
        GearSlotData gearSlotData = GetGearSlotData(p_SlotNumber);

        if (gearSlotData == null)
        {
            gearSlotData = new GearSlotData();
            gearSlotData.SlotNumber = p_SlotNumber;
            gearSlotData.GearNumber = p_GearNumber;
            getListGearSlotData().Add(gearSlotData);
        }
        else
        {
            gearSlotData.GearNumber = p_GearNumber;
        }

    
        GameManager.instance.GetComponent<GearManager>().InvokeStart_SaveGearData();
    }

    /// <summary>
    /// Clears the slot by setting gear 0 instead of removing the entry, so later lookups still find
    /// it; a save is scheduled even when no entry exists.
    /// </summary>
    public void RemoveGearInSlot(int SlotNumber)
    {
        GearSlotData gearSlotData = GetGearSlotData(SlotNumber);

        if (gearSlotData != null)
        {
            gearSlotData.GearNumber = 0;
        }

        GameManager.instance.GetComponent<GearManager>().InvokeStart_SaveGearData();
    }
}
