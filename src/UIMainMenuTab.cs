/*
 * Base for main menu tabs; SetSub does nothing unless a tab overrides it.
 */
using UnityEngine;

public abstract class UIMainMenuTab : UITab
{
    public virtual void SetSub(int sub)
    {

    }
}
