/*
 * Maps each value of an enum to a UILabel found as a named child of a given transform, then lets
 * callers set text, color, position and active state by enum key. Attach fills the dictionary
 * once, asking the overridable GetName for each child path. AttachDifferentChild does the same but
 * has no already-filled guard and does not log missing children. Each accessor logs and returns
 * early, or returns null, when the key was never attached. TurnWndLabelManager takes its paths
 * from its own names table, so AddNames has to run before Attach; otherwise every name comes back
 * empty and is skipped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LabelManager<TempleteEnum>
{
    /// <summary>
    /// Filled by Attach or AttachDifferentChild, and only for enum values whose child and UILabel
    /// were both found, so every accessor must allow for missing keys.
    /// </summary>
    protected Dictionary<TempleteEnum, UILabel> labels = new Dictionary<TempleteEnum, UILabel>();

    public void Attach(Transform theTransform)
    {
        // A manager that already holds labels returns without change, so attaching to a different
        // transform needs Detach first.
        if(labels.Count != 0)
        {
            return;
        }

        if(theTransform == null)
        {
            CLog.Instance.ErrorLog(1);
            return;
        }

        // Walks every declared enum value in declaration order; a value that fails any check below
        // is logged and left out rather than stopping the loop.
        foreach(TempleteEnum item in Enum.GetValues(typeof(TempleteEnum)))
        {
            string name = GetName(item);
            if(string.IsNullOrEmpty(name) == true)
            {
                CLog.Instance.ErrorLog();
                continue;
            }

            // The name is used as a path relative to theTransform, so GetName overrides can return
            // slash-separated paths like the ones TurnWndLabelManager builds.
            Transform childTransform = theTransform.FindChild(name);
            if(childTransform == null)
            {
                CLog.Instance.ErrorLog(2);
                continue;
            }

            UILabel label = childTransform.GetComponent<UILabel>();
            if(label == null)
            {
                CLog.Instance.ErrorLog(3);
                continue;
            }
           
            labels.Add(item, label);
        }
    }

    /// <summary>
    /// By default the child name is the enum member's identifier; for example, a member named Title
    /// looks for a child named Title.
    /// </summary>
    virtual protected string GetName(TempleteEnum theEnum)
    {
        return theEnum.ToString();
    }

    /// <summary>
    /// Only drops the references; the labels keep their current text and state, and a later Attach
    /// can refill the dictionary.
    /// </summary>
    public void Detach()
    {
        labels.Clear();
    }

    public void SetLabel(TempleteEnum type, string text)
    {
        if (labels.ContainsKey(type) == false)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        labels[type].text = text;
    }

    public void SetPosition(TempleteEnum type, Vector3 position)
    {
        if (labels.ContainsKey(type) == false)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        labels[type].transform.position = position;
    }

    /// <summary>
    /// Blanks every attached label; values that failed to attach have no label and are not touched.
    /// </summary>
    public void ClearText()
    {
        foreach (var item in labels)
        {
            item.Value.text = string.Empty;
        }
    }

    /// <summary>
    /// Returns null rather than an empty string for an unattached key, so callers can tell the two
    /// cases apart.
    /// </summary>
    public string GetLabel(TempleteEnum type)
    {
        if (labels.ContainsKey(type) == false)
        {
            CLog.Instance.ErrorLog();
            return null;
        }

        return labels[type].text;
    }

    public void SetActive(TempleteEnum type, bool active)
    {
        if (labels.ContainsKey(type) == false)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        labels[type].gameObject.SetActive(active);
    }

    public UILabel GetUILabel(TempleteEnum type)
    {
        if (labels.ContainsKey(type) == false)
        {
            CLog.Instance.ErrorLog();
            return null;
        }

        return labels[type];
    }

    public void SetLabelColor(TempleteEnum type, Color color)
    {
        if (labels.ContainsKey(type) == false)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        labels[type].color = color;
    }

    /// <summary>
    /// Missing children or components are skipped silently. Because the labels are added with
    /// Dictionary.Add, calling this while a key is already present throws ArgumentException.
    /// </summary>
    public void AttachDifferentChild(Transform theTransform)
    {
        if (theTransform == null)
        {
            CLog.Instance.ErrorLog(1);
            return;
        }

        foreach (TempleteEnum item in Enum.GetValues(typeof(TempleteEnum)))
        {
            string name = GetName(item);
            if (string.IsNullOrEmpty(name) == true)
            {
                CLog.Instance.ErrorLog();
                continue;
            }

            Transform childTransform = theTransform.FindChild(name);
            if(childTransform == null)
            {
                continue;
            }

            UILabel label = childTransform.GetComponent<UILabel>();
            if (label == null)
            {
                continue;
            }

            labels.Add(item, label);
        }
    }
}

/// <summary>
/// Label manager for QuantityInfoWnd.Label whose child paths come from the names table instead of
/// the bare enum identifiers.
/// </summary>
public class TurnWndLabelManager : LabelManager<QuantityInfoWnd.Label>
{
    /// <summary>
    /// Maps each enum value to its full child path; it stays empty until AddNames runs and is
    /// emptied again by ClearNames.
    /// </summary>
    private Dictionary<QuantityInfoWnd.Label, string> names = new Dictionary<QuantityInfoWnd.Label, string>();

    /// <summary>
    /// Values not in the table return string.Empty, which Attach logs and skips.
    /// </summary>
    override protected string GetName(QuantityInfoWnd.Label theEnum)
    {
        if(names.ContainsKey(theEnum) == false)
        {
            return string.Empty;
        }

        return names[theEnum];
    }

    public void AddNames()
    {
        // Cleared first because Dictionary.Add would throw on keys left over from an earlier
        // AddNames call.
        names.Clear();

        // Path prefixes are matched by position to the enum's declaration order; the last two
        // entries share the plain Opponent/ prefix.
        string[] panel = 
        {
            "My/SpriteMyGrave/",
            "My/SpriteMyHand/",
            "My/SpriteMyStack/",
            "My/SpriteMyMana/",
            "Opponent/SpriteOpponentGrave/",
            "Opponent/SpriteOpponentHand/",
            "Opponent/SpriteOpponentStack/",
            "Opponent/SpriteOpponentMana/",
            "Opponent/",
            "Opponent/",
        };

        int i = 0;
        // Each value's path is panel[i] plus its own identifier. For example, if the first member
        // were named LabelCount, its path would be My/SpriteMyGrave/LabelCount.
        foreach (QuantityInfoWnd.Label item in Enum.GetValues(typeof(QuantityInfoWnd.Label)))
        {
            names.Add(item, panel[i] + item.ToString());
            i++;
        }
    }

    public void ClearNames()
    {
        names.Clear();
    }
}
