using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Main script to handle all UI related logic.
/// </summary>
public class UI : MonoBehaviour
{
    /// <summary>
    /// Cached by GetInstance. The scene is searched again only when this is null or destroyed.
    /// </summary>
    private static UI s_Instance;

    // UI components
    public Canvas CanvasScreen { get; private set; }
    public Canvas CanvasWorld { get; private set; }

    // Other component
    private CameraController m_CameraController;
    public CameraController CameraController
    {
        // Unity's overloaded null check also treats a destroyed controller as missing, which
        // triggers a fresh lookup.
        get { if (!m_CameraController) { m_CameraController = FindObjectOfType<CameraController>(); } return m_CameraController; }
    }

    // Screen metrics
    private Vector2 m_ScreenSize = Vector2.zero;
    public Vector2 ScreenSize
    {
        get
        {
            // Zero marks "not yet read". The value is the CanvasScaler reference resolution, not
            // the device pixel size.
            if (m_ScreenSize == Vector2.zero)
            {
                m_ScreenSize = CanvasScreen.GetComponent<CanvasScaler>().referenceResolution;
            }

            return m_ScreenSize;
        }
    }

    // Lock UI
    public bool LockEnabled
    {
        // The lock counts as enabled only if its object is active in the hierarchy.
        get { return m_UILock && m_UILock.gameObject.activeInHierarchy; }
        set
        {
            if (m_UILock == null) { return; }
            m_UILock.gameObject.SetActive(value);
            // Setting the index to childCount moves the lock past every sibling, making it the
            // last one drawn.
            if (value)
            {
                // Inner UI won't get disabled if it's not the top sibling.
                m_UILock.SetSiblingIndex(CanvasScreen.transform.childCount);
            }
        }
    }

    // Contextual hints
    public bool HintsEnabled { get; set; }
    private Transform m_UILock;

    /// <summary>
    /// Lazily finds the UI instance.
    /// </summary>
    /// <returns>The UI instance.</returns>
    public static UI GetInstance()
    {
        if (s_Instance == null)
        {
            s_Instance = FindObjectOfType(typeof(UI)) as UI;
        }

        return s_Instance;
    }

    /// <summary>
    /// Cache all UI components and UI fragments.
    /// </summary>
    public void Awake()
    {
        // Cache UI components
        var canvases = GetComponentsInChildren<Canvas>().ToList();
        // First throws if no child canvas has exactly this name.
        CanvasScreen = canvases.First(c => c.name == "CanvasScreen");
        CanvasWorld = canvases.First(c => c.name == "CanvasWorld");
        // A CameraController must exist in the scene, or this line fails.
        CanvasWorld.worldCamera = this.CameraController.UICamera;

        // The first child of CanvasScreen is treated as the lock overlay, so it must stay first in
        // the hierarchy.
        m_UILock = CanvasScreen.transform.GetChild(0);
        LockEnabled = false;

        // Initialize screen UI fragments
        foreach (Transform child in CanvasScreen.transform)
        {
            // Only direct children of each canvas are initialized here. Nested components are not.
            UIComponent component = child.GetComponent<UIComponent>();
            if (component)
            {
                component.Init(CanvasTag.SCREEN);
            }
        }

        // Initialize world UI fragments
        foreach (Transform child in CanvasWorld.transform)
        {
            UIComponent component = child.GetComponent<UIComponent>();
            if (component)
            {
                component.Init(CanvasTag.WORLD);
            }
        }
    }

    /// <summary>
    /// Sets whether this UI component can be clicked.
    /// <param name="clickable">Whether the component can be clicked</param>
    /// </summary>
    public void SetClickable(bool clickable)
    {
        // Without includeInactive, hidden components keep their current Clickable value.
        var uIComponents = GetComponentsInChildren<UIComponent>().ToList();
        uIComponents.ForEach(c => c.Clickable = clickable);
    }

    /// <summary>
    /// Finds the user interface of type T with the speicified name.
    /// </summary>
    /// <typeparam name="T">The type of UI.</typeparam>
    /// <param name="name">The name of the UI.</param>
    /// <returns>The UI with the specified name if it exists, performs a lookup by type if name is not specified.</returns>
    public T Find<T>(string name = null) where T : UIComponent
    {
        // With no name given, the type name is used. Create names instances the same way, which
        // lets default lookups find them.
        name = !name.NullOrEmpty() ? name : (typeof(T)).ToString();

        T component = default(T);
        // Inactive objects are included, so hidden UIs are still found and reused.
        var comps = GetComponentsInChildren<T>(true).ToList();

        if (!comps.NullOrEmpty())
        {
            // When several components share a name, only the first in hierarchy order is returned.
            component = comps.FirstOrDefault(e => e.name == name);
        }

        return component;
    }

    /// <summary>
    /// Show the user interface of type T with the speicified name.
    /// </summary>
    /// <typeparam name="T">The type of UI.</typeparam>
    /// <param name="canvas">The canvas tag.</param>
    /// <param name="recreate">Whether the UI should be recreated if it already exists.</param>
    /// <param name="name">The name of the UI.</param>
    /// <returns>The UI with the specified name if it exists, performs a lookup by type if name is not specified.</returns>
	public T Show<T>(CanvasTag canvas, bool recreate = false, string name = null) where T : UIComponent
    {
        T component = Find<T>(name);
        // Create runs only when Find returns nothing, so an existing instance is just reactivated.
        component = component ? component : Create<T>(canvas, recreate, name);
        component.IsActive = true;

        return component;
    }

    /// <summary>
    /// Hide the user interface of type T with the speicified name.
    /// </summary>
    /// <typeparam name="T">The type of UI.</typeparam>
    /// <param name="canvas">The canvas tag.</param>
    /// <param name="name">The name of the UI.</param>
    /// <returns>The UI with the specified name if it exists, performs a lookup by type if name is not specified.</returns>
	public T Hide<T>(CanvasTag canvas, string name = null) where T : UIComponent
    {
        T component = Find<T>(name);

        if (component != null)
        {
            component.IsActive = false;
        }
        else
        {
            // Hiding something that does not exist creates it inactive, so the caller always gets
            // an instance back.
            component = Create<T>(canvas, true, name, false);
        }

        return component;
    }

    /// <summary>
    /// Instantiates the user interface for the specified canvas by an explicitly specified type.
    /// </summary>
    /// <typeparam name="T">The type of UI to be instantiated.</typeparam>
    /// <param name="canvas">The canvas tag.</param>
    /// <param name="recreate">Whether the UI should be recreated if it already exists.</param>
    /// <param name="name">The name of the UI.</param>
    /// <param name="active">Whether the UI is active after instantiation.</param>
    public T Create<T>(CanvasTag canvas, bool recreate = false, string name = null, bool active = true) where T : UIComponent
    {
        return Create<T, T>(canvas, recreate, name, active);
    }

    /// <summary>
    /// Instantiates the user interface for the specified canvas by an the type of the given UIAdapter.
    /// </summary>
    /// <typeparam name="T">The type of UI to be instantiated.</typeparam>
    /// <typeparam name="U">The type of UI adapter.</typeparam>
    /// <param name="canvas">The canvas tag.</param>
    /// <param name="recreate">Whether the UI should be recreated if it already exists.</param>
    /// <param name="name">The name of the UI.</param>
    /// <param name="active">Whether the UI is active after instantiation.</param>
    public T Create<T, U>(CanvasTag canvas, bool recreate = false, string name = null, bool active = true)
        where T : UIComponent where U : UIComponent
    {
        name = !name.NullOrEmpty() ? name : (typeof(T)).ToString();
        T comp = Find<T>(name);

        if (!comp || recreate)
        {
            if (recreate)
            {
                Destroy<T>(name);
            }

            // The prefab is chosen by the adapter type U, while the component added is T. For
            // example, U = UIBakingControl loads "Prefabs/UI/UIBakingControl".
            GameObject prefab = ResourceManager.GetInstance().GetPrefab("Prefabs/UI/" + (typeof(U)).ToString());
            GameObject gameObject = Instantiate(prefab);
            gameObject.name = name;
            // worldPositionStays false keeps the prefab's local layout relative to the canvas.
            gameObject.transform.SetParent((canvas == CanvasTag.SCREEN ? CanvasScreen : CanvasWorld).transform, false);
            // T is added if the prefab does not already carry it.
            comp = gameObject.GetOrAddComponent<T>();
            comp.Init(canvas, active);
        }

        return comp;
    }

    /// <summary>
    /// Destroys the specified user interface.
    /// </summary>
    /// <typeparam name="T">The type of the indicates the specified UI.</typeparam>
    /// <param name="name">The name of the specified UI.</param>
    /// <returns>Whether the specified UI exists and has been destroyed successfully.</returns>
    public bool Destroy<T>(string name = null) where T : UIComponent
    {
        name = !name.NullOrEmpty() ? name : (typeof(T)).ToString();
        T component = Find<T>(name);
        if (component)
        {
            // Artificial delay for destruction to prevent errors due to animatons
            Destroy(component.gameObject, 1.0f);
            // This returns true straight away, although the object remains in the hierarchy for
            // another second.
            return true;
        }

        return false;
    }

    /// <summary>
    /// Sets the target user interface as the top-level component according to the hierarchy order.
    /// </summary>
    /// <typeparam name="T">The type of the specified UI.</typeparam>
    /// <param name="name">The name of the specified UI.</param>
    public void SetOnTop<T>(string name = null) where T : UIComponent
    {
        T component = Find<T>(name);
        if (component)
        {
            // The last sibling is drawn above the others on the same canvas.
            component.transform.SetAsLastSibling();
        }
    }

    /// <summary>
    /// Sets the target user interface as the top-level component according to the hierarchy order.
    /// </summary>
    /// <param name="component">The specified UI.</param>
    public void SetOnTop(UIComponent component)
    {
        if (component != null)
        {
            component.transform.SetAsLastSibling();
        }
    }
}
