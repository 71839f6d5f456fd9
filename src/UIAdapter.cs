/*
 * Gives derived UI classes short Create, Show and Hide helpers that pass straight through to the
 * UI singleton, plus a settable reference to an owning MonoBehaviour.
 */
using UnityEngine;

/// <summary>
/// The base class for UI adapters. Provided helper methods for references.
/// </summary>
public abstract class UIAdapter : MonoBehaviour
{
    protected MonoBehaviour m_Context;

    public MonoBehaviour Context
    {
        get { return m_Context; }
        set { m_Context = value; }
    }

    /// <summary>
    /// The UI call's active parameter is not passed, so items created here start out active.
    /// </summary>
    public T Create<T>(CanvasTag canvas, bool recreate = false, string name = null) where T : UIComponent
    {
        return UI.GetInstance().Create<T>(canvas, recreate, name);
    }

    public T Show<T>(CanvasTag canvas, bool recreate = false, string name = null) where T : UIComponent
    {
        return UI.GetInstance().Show<T>(canvas, recreate, name);
    }

    public T Hide<T>(CanvasTag canvas, string name = null) where T : UIComponent
    {
        return UI.GetInstance().Hide<T>(canvas, name);
    }
}
