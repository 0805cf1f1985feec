/*
 * Static entry points that place pooled labels on the canvas over a transform and keep each
 * target's list of live labels in step. Initialize must run first, since both create methods use
 * the canvas and the pools it finds by name. The two create methods differ only in which pool they
 * draw from.
 */
using UnityEngine;
using System.Collections.Generic;

public class FloatingTextController : MonoBehaviour
{
    static FloatingText popupText;
    static FloatingText popupCriticalText;
    static GameObject canvas;
    public static FontObjectPool _normalFontPool;
    public static FontObjectPool _criticalFontPool;
    
    public static void Initialize()
    {
        canvas = GameObject.Find("Canvas");
        _normalFontPool = GameObject.Find("FontNormalObjectPool").GetComponent<FontObjectPool>();
        _criticalFontPool = GameObject.Find("FontCriticalObjectPool").GetComponent<FontObjectPool>();
        popupText = Resources.Load<FloatingText>("Prefab/font/PopupTextParent");
        popupCriticalText = Resources.Load<FloatingText>("Prefab/font/PopupTextCritiParent");
    }

    /// <summary>
    /// Position is set after SetParent with worldPositionStays false, so the label starts exactly
    /// at the target's world position. SetAsFirstSibling puts the newest label first among the
    /// canvas children, so it draws behind older ones.
    /// </summary>
    public static void CreateFloatingText( string text , Transform location)
    {
        FloatingText instance = (FloatingText)_normalFontPool.GetObject();
        instance.transform.SetParent(canvas.transform , false);
        instance.transform.position = location.transform.position;
        instance.SetText(text);
        instance.initSetting(location.gameObject);

        instance.transform.SetAsFirstSibling();

        FontTargetObject targetObject = location.gameObject.GetComponent<FontTargetObject>();

        // Existing labels are pushed up before the new one is added, so only older labels move. A
        // target without FontTargetObject gets an untracked label that nothing pushes or
        // unregisters.
        if (targetObject != null)
        {
            RefreshTextFontGoal(targetObject.list_TextFont);

            targetObject.list_TextFont.Add(instance.gameObject);
            return;
        }
    }
    public static void CreateCriticalFloatingText(string text, Transform location)
    {
        FloatingText instance = (FloatingText)_criticalFontPool.GetObject();
        instance.transform.SetParent(canvas.transform, false);
        instance.transform.position = location.transform.position;
        instance.SetText(text);
        instance.initSetting(location.gameObject);

        instance.transform.SetAsFirstSibling();

        FontTargetObject targetObject = location.gameObject.GetComponent<FontTargetObject>();

        if (targetObject != null)
        {
            RefreshTextFontGoal(targetObject.list_TextFont);

            targetObject.list_TextFont.Add(instance.gameObject);
            return;
        }
    }

    public static void RefreshTextFontGoal(List<GameObject> list_FloatingText)
    {
        for (int index = 0; index < list_FloatingText.Count; index++)
        {
            FloatingText tempText = list_FloatingText[index].GetComponent<FloatingText>();
            tempText.setGoal(index + 1);
        }

    }

    /// <summary>
    /// Pushes each label once more and detaches it, so it keeps rising from its cached position
    /// instead of following the target; the entries stay in the list.
    /// </summary>
    public static void DieSoonTextFontGoal(List<GameObject> list_FloatingText)
    {
        for (int index = 0; index < list_FloatingText.Count; index++)
        {
            FloatingText tempText = list_FloatingText[index].GetComponent<FloatingText>();
            tempText.setGoal(index + 1);
            tempText.object_die = true;
            tempText._followObject = null;
            tempText.setSoonDie();
        }

    }
}
