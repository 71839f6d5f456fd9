/*
 * Describes one selection change as the new and previous ISelectable with their levels. It offers
 * checks for what was selected, what was deselected, and whether the object or only the level
 * changed.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Selection event - Handles selectable events.
/// </summary>
public class SelectionEvent : BaseEvent
{
    public SelectionEvent(ISelectable newSelection, ISelectable oldSelection, int level, int oldLevel)
    {
        Selection = newSelection;
        OldSelection = oldSelection;
        Level = level;
        OldLevel = oldLevel;
    }

    public ISelectable Selection
    {
        get;
        private set;
    }

    public ISelectable OldSelection
    {
        get;
        private set;
    }

    public int Level
    {
        get;
        private set;
    }

    public int OldLevel
    {
        get;
        private set;
    }

    public T TryGetObject<T>() where T : ISelectable
    {
        return Selection != null && Selection.GetType().IsTypeOrSubType(typeof(T)) ? (T)Selection : default(T);
    }

    public bool IsSelected(ISelectable selectable)
    {
        // == on interface-typed values compares references, so these checks ask whether it is the
        // very same object.
        return Selection == selectable;
    }

    public bool IsDeselected(ISelectable selectable)
    {
        return OldSelection == selectable;
    }

    /// <summary>
    /// The same object at the same level means no change. With A at level 2 and a previous A at
    /// level 1, IsEqual is false and IsLevelSwitch is true.
    /// </summary>
    public bool IsEqual()
    {
        return Selection == OldSelection && Level == OldLevel;
    }

    public bool IsLevelSwitch()
    {
        return Selection == OldSelection && Level != OldLevel;
    }

    public override string ToString()
    {
        return " [Selection: " + Selection + ", OldSelection: " + OldSelection + ", Level: " + Level + ", OldLevel: " + OldLevel + "]";
    }
}
