using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads icons and sprites by number from Resources/Sprites/&lt;kind&gt;/&lt;number&gt;. Each number is the
/// one the tables and saves use: weapon, gear, engine, monster and shop numbers, the weapon grade,
/// potions from 1, gear 0 and engine 0 for an empty slot, etc items 1 gold / 2 jewel / 3 dungeon
/// ticket, rewards 1 gold / 2 jewel.
/// </summary>
public static class SpriteManager
{
    static Sprite getSprite(string kind, int number)
    {
        return Resources.Load<Sprite>("Sprites/" + kind + "/" + number);
    }

    public static Sprite getBulletSprite(int bulletNumber)
    {
        return getSprite("Bullet", bulletNumber);
    }

    public static Sprite getCommentThumbnailSprite(int characterImgNumber)
    {
        return getSprite("CommentThumbnail", characterImgNumber);
    }

    public static Sprite getDrillDroneThumbnail()
    {
        return Resources.Load<Sprite>("Sprites/DrillDrone/Thumbnail");
    }

    public static Sprite getEmptyEquiptSlotImage(int slotNumber)
    {
        return getSprite("EmptyEquiptSlot", slotNumber);
    }

    public static Sprite getEngineSprite(int engineNumber)
    {
        return getSprite("Engine", engineNumber);
    }

    public static Sprite getEtc_ItemSprite(int itemType)
    {
        return getSprite("Etc_Item", itemType);
    }

    public static Sprite getGearSprite(int gearNumber)
    {
        return getSprite("Gear", gearNumber);
    }

    public static Sprite getJewelShopItemSprite(int shopItemNumber)
    {
        return getSprite("JewelShopItem", shopItemNumber);
    }

    public static Sprite getMonsterSprite(int monsterSpriteNumber)
    {
        return getSprite("Monster", monsterSpriteNumber);
    }

    public static Sprite getPotionSprite(int potionNumber)
    {
        return getSprite("Potion", potionNumber);
    }

    public static Sprite getRewardSprite(int rewardType)
    {
        return getSprite("Reward", rewardType);
    }

    public static Sprite getWeaponeGradeSprite(int grade)
    {
        return getSprite("WeaponeGrade", grade);
    }

    public static Sprite getWeaponeThumbNailSprite(int weaponeNumber)
    {
        return getSprite("WeaponeThumbNail", weaponeNumber);
    }

    /// <summary>
    /// Shuffles the list in place (Fisher-Yates).
    /// </summary>
    public static void ShuffleList<T>(List<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            T temp = list[i];
            list[i] = list[j];
            list[j] = temp;
        }
    }
}
