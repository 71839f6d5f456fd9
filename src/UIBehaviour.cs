using UnityEngine;

// NOTE: A scene behaviour that owns the UI adapter of its scene (Market → UIMarketAdapter): on creation (Awake →
// OnCreate) it adds the adapter to its own object with itself as the adapter's context.
public abstract class UIBehaviour<T> : MonoBehaviour where T : UIAdapter
{
    public T UI_ADAPTER { get; private set; }

    protected virtual void Awake()
    {
        OnCreate();
    }

    public virtual void OnCreate()
    {
        UI_ADAPTER = gameObject.GetOrAddComponent<T>();
        UI_ADAPTER.Context = this;
    }

    public virtual void Start()
    {
    }
}
