// Stand-in for the NGUI kit's layout and motion: UIGrid, UIScrollView, UIDragScrollView,
// UIDragDropItem, UIPanel, SpringPanel and TweenAlpha.
using System;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Sorting
    {
        None,
    }

    public float cellWidth = 200f;
    public float cellHeight = 200f;
    /// <summary>
    /// Cells a line; 0 keeps them all on one line.
    /// </summary>
    public int maxPerLine;
    public Sorting sorting = Sorting.None;
    public bool repositionNow;

    void Update()
    {
        if (repositionNow)
        {
            Reposition();
        }
    }

    /// <summary>
    /// Places the active children cell by cell from (0,0), in child order, lines going down.
    /// </summary>
    public void Reposition()
    {
        repositionNow = false;
        int index = 0;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (!child.gameObject.activeSelf)
            {
                continue;
            }
            int column = maxPerLine > 0 ? index % maxPerLine : index;
            int line = maxPerLine > 0 ? index / maxPerLine : 0;
            child.localPosition = new Vector3(column * cellWidth, -line * cellHeight, child.localPosition.z);
            index++;
        }
    }
}

public class UIScrollView : MonoBehaviour
{
    public bool canMoveHorizontally = true;
}

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
}

public class UIDragDropItem : MonoBehaviour
{
    public bool interactable = true;
}

public class UIPanel : MonoBehaviour
{
    public Transform cachedTransform
    {
        get { return transform; }
    }

    public GameObject cachedGameObject
    {
        get { return gameObject; }
    }
}

/// <summary>
/// Moves its object's localPosition toward target each frame, faster with more strength.
/// </summary>
public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();

    public Vector3 target = Vector3.zero;
    public float strength = 10f;
    public OnFinished onFinished;

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null)
        {
            sp = go.AddComponent<SpringPanel>();
        }
        sp.target = pos;
        sp.strength = strength;
        sp.enabled = true;
        return sp;
    }

    void Update()
    {
        float t = 1f - (float)Math.Exp(-strength * Time.deltaTime);
        Vector3 pos = transform.localPosition;
        pos = pos + t * (target - pos);
        if ((target - pos).magnitude < 1f)
        {
            pos = target;
            enabled = false;
        }
        transform.localPosition = pos;
        if (!enabled && onFinished != null)
        {
            onFinished();
        }
    }
}

/// <summary>
/// Fades the widget on its object from `from` to `to` over duration seconds while enabled.
/// </summary>
public class TweenAlpha : MonoBehaviour
{
    public float from = 1f;
    public float to = 1f;
    public float duration = 1f;
    private float m_factor;

    public void ResetToBeginning()
    {
        m_factor = 0f;
        Apply();
    }

    void Update()
    {
        m_factor = Math.Min(1f, m_factor + Time.deltaTime / duration);
        Apply();
        if (m_factor >= 1f)
        {
            enabled = false;
        }
    }

    private void Apply()
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null)
        {
            widget.alpha = from + (to - from) * m_factor;
        }
    }
}
