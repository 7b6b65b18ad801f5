/*
 * Adds listeners to a Unity EventTrigger. Each helper builds a new Entry for one event type, wraps
 * the caller's action in that entry's callback, and appends the entry to triggers. The four
 * pointer helpers share AddListener, which casts the event data to PointerEventData, while
 * AddCallback passes BaseEventData through unchanged. Registering the same action twice adds two
 * entries, so it runs twice.
 */
using System;
using UnityEngine.EventSystems;

/// <summary>Adds pointer listeners to an EventTrigger as new entries of its trigger list.</summary>
public static class EventTriggerExtensions
{
    public static void AddPointerClickListener(this EventTrigger trigger, Action<PointerEventData> action)
    {
        AddListener(trigger, EventTriggerType.PointerClick, action);
    }

    public static void AddPointerEnterListener(this EventTrigger trigger, Action<PointerEventData> action)
    {
        AddListener(trigger, EventTriggerType.PointerEnter, action);
    }

    public static void AddPointerExitListener(this EventTrigger trigger, Action<PointerEventData> action)
    {
        AddListener(trigger, EventTriggerType.PointerExit, action);
    }

    public static void AddPointerDownListener(this EventTrigger trigger, Action<PointerEventData> action)
    {
        AddListener(trigger, EventTriggerType.PointerDown, action);
    }

    /// <summary>Adds a listener for any event type of the trigger.</summary>
    public static void AddCallback(this EventTrigger trigger, EventTriggerType type, Action<BaseEventData> action)
    {
        var entry = new EventTrigger.Entry();
        entry.eventID = type;
        entry.callback.AddListener(data => action(data));
        trigger.triggers.Add(entry);
    }

    private static void AddListener(EventTrigger trigger, EventTriggerType type, Action<PointerEventData> action)
    {
        var entry = new EventTrigger.Entry();
        entry.eventID = type;
        // The cast fits the four pointer event types, whose data the EventSystem sends as
        // PointerEventData.
        entry.callback.AddListener(data => action((PointerEventData)data));
        trigger.triggers.Add(entry);
    }
}
