using UnityEngine;
using UnityEngine.SceneManagement;

// NOTE: The one instance of a manager. GetInstance finds it in the scene or creates it on a new root object that
// outlives scene loads (GameManager, SceneLoader and the other managers keep their state across scenes); one placed
// in a scene lives and dies with that scene. While the scene that destroyed the instance is torn down (a scene
// load, the application quitting), GetInstance answers null instead of creating a new one.
public class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
    private static T s_Instance;
    private static int s_DestroyedInScene;

    private bool m_IsCreated;

    public static T Instance
    {
        get { return GetInstance(); }
    }

    public static T GetInstance()
    {
        if (s_Instance)
        {
            return s_Instance;
        }
        if (s_DestroyedInScene != 0 && s_DestroyedInScene == SceneManager.GetActiveScene().handle)
        {
            return null;
        }
        T instance = FindObjectOfType<T>();
        if (!instance)
        {
            var go = new GameObject(typeof(T).ToString());
            DontDestroyOnLoad(go);
            instance = go.AddComponent<T>();
        }
        instance.Register();
        return s_Instance;
    }

    public virtual void OnCreate()
    {
    }

    protected virtual void Awake()
    {
        if (s_Instance && s_Instance != this)
        {
            Destroy(this);
            return;
        }
        Register();
    }

    public virtual void OnDestroy()
    {
        if (ReferenceEquals(s_Instance, this))
        {
            s_Instance = null;
            s_DestroyedInScene = SceneManager.GetActiveScene().handle;
        }
    }

    private void Register()
    {
        if (m_IsCreated)
        {
            return;
        }
        m_IsCreated = true;
        s_Instance = (T)this;
        s_DestroyedInScene = 0;
        OnCreate();
    }
}
