using UnityEngine;

// NOTE: The one current selection (an element or an actor) and its level: 0 = tap (menus), 1 = long press (construction
// mode). Every change, reselecting the same object included, goes out as a SelectionEvent; the UI reacts to it. An
// element bought but not yet placed (pending construction) is always selected in construction mode.
public class Selector : Singleton<Selector>
{
    private ISelectable m_Selection;
    private int m_Level;

    public ISelectable Selection
    {
        // A destroyed object reads as no selection, though m_Selection may still hold it.
        get { return IsAlive(m_Selection) ? m_Selection : null; }
    }

    public int Level
    {
        get { return m_Level; }
    }

    public Element LatestSelectedElement { get; private set; }

    public void ChangeSelection(ISelectable selectable, int level = 0)
    {
        ISelectable oldSelection = Selection;
        int oldLevel = m_Level;

        if (!IsAlive(selectable))
        {
            selectable = null;
            level = 0;
        }
        else if (selectable is Element && ((Element)selectable).IsPendingConstruction)
        {
            // Pending construction forces the construction mode level, whatever level was asked
            // for.
            level = (int)CanvasTag.WORLD;
        }

        m_Selection = selectable;
        m_Level = level;

        if (selectable is Element)
        {
            LatestSelectedElement = (Element)selectable;
        }

        // Reselecting the same object calls OnSelected again but not OnDeselected.
        if (oldSelection != null && oldSelection != selectable)
        {
            oldSelection.OnDeselected();
        }

        if (selectable != null)
        {
            selectable.OnSelected(this);
        }

        EventManager.GetInstance().Invoke(new SelectionEvent(selectable, oldSelection, level, oldLevel));
    }

    public bool IsSelected(ISelectable selectable)
    {
        return selectable != null && Selection == selectable;
    }

    public void Clear(bool animate = true, bool playSound = true)
    {
        ISelectable oldSelection = Selection;
        // Already empty: the state is reset without bounce, sound or event.
        if (oldSelection == null)
        {
            m_Selection = null;
            m_Level = 0;
            return;
        }

        if (animate && oldSelection is Element)
        {
            ((Element)oldSelection).Bounce();
        }

        if (playSound)
        {
            Singleton<SoundManager>.GetInstance().Play(SoundTag.FX_UI_CLOSE);
        }

        ChangeSelection(null);
    }

    // NOTE: A destroyed element or actor counts as no selection.
    private static bool IsAlive(ISelectable selectable)
    {
        Object unityObject = selectable as Object;
        // Unity's == makes a destroyed Object equal null; an ISelectable that is no Unity object
        // counts as alive whenever it is not null.
        return selectable != null && (ReferenceEquals(unityObject, null) || unityObject != null);
    }
}
