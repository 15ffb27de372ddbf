// Stand-in for the NGUI kit's input: taps delivered as the kit's camera does, UIButton,
// EventDelegate and UIEventListener.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class UICamera
{
    /// <summary>
    /// A tap reaches an object active in the hierarchy whose collider, where it has one, is
    /// enabled: OnPress(true), OnPress(false), then OnClick.
    /// </summary>
    public static bool Click(GameObject go)
    {
        BoxCollider box = go.GetComponent<BoxCollider>();
        if (!go.activeInHierarchy || (box != null && !box.enabled))
        {
            return false;
        }
        go.SendMessage("OnPress", true);
        go.SendMessage("OnPress", false);
        go.SendMessage("OnClick");
        return true;
    }
}

public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    void OnClick()
    {
        foreach (EventDelegate del in onClick.ToArray())
        {
            del.Execute();
        }
    }
}

/// <summary>
/// A method of a behaviour, called by name with an optional parameter.
/// </summary>
[Serializable]
public class EventDelegate
{
    public MonoBehaviour target;
    public string methodName;
    public UnityEngine.Object parameter;

    public EventDelegate(MonoBehaviour target, string methodName, UnityEngine.Object parameter = null)
    {
        this.target = target;
        this.methodName = methodName;
        this.parameter = parameter;
    }

    public void Execute()
    {
        if (target != null)
        {
            PlayerLoop.Invoke(target, methodName, parameter);
        }
    }
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);

    public VoidDelegate onClick;

    void OnClick()
    {
        if (onClick != null)
        {
            onClick(gameObject);
        }
    }

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null)
        {
            listener = go.AddComponent<UIEventListener>();
        }
        return listener;
    }
}
