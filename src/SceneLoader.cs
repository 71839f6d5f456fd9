/*
 * Shows a loading view over scene switches. Load starts a coroutine that can capture the screen at
 * the end of the frame, then shows the view and loads the scene. OnSceneLoaded is subscribed in
 * OnCreate and hides the view only when that load asked for hideOnLoad; otherwise a caller must
 * use Hide. Show cancels a pending delayed hide, so an earlier Hide(delay) cannot close a view
 * that was shown again.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// NOTE: The loading screen: the view "Prefabs/Loading" (its first Image is the background, an optional Slider the
// progress) shown over scene switches and long tasks. It also keeps the last picture of the market, the background
// of the barcode game.
public class SceneLoader : Singleton<SceneLoader>
{
    private GameObject m_View;
    private Texture2D m_MarktScreenShot;
    /// <summary>
    /// Set by LoadRoutine and cleared by the next sceneLoaded callback, so the view is hidden once
    /// per load.
    /// </summary>
    private bool m_HideOnLoad;

    public bool IsActive { get; private set; }

    public Texture2D MarktScreenShot
    {
        // Before any capture this gives a blank texture of the current screen size rather than
        // null.
        get { return m_MarktScreenShot ?? (m_MarktScreenShot = new Texture2D(Screen.width, Screen.height, TextureFormat.ARGB32, false)); }
    }

    public override void OnCreate()
    {
        base.OnCreate();
        // Without the prefab m_View stays null, and Show, Hide and SetProgress then only change
        // IsActive.
        GameObject prefab = ResourceManager.GetInstance().GetPrefab(ResourceManager.PREFAB_LOADING);
        if (prefab)
        {
            m_View = Instantiate(prefab);
            m_View.name = prefab.name;
            m_View.transform.SetParent(transform, false);
            m_View.SetActive(false);
        }
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    public override void OnDestroy()
    {
        // The sceneLoaded event is static, so without this it would keep calling a destroyed
        // loader.
        SceneManager.sceneLoaded -= OnSceneLoaded;
        base.OnDestroy();
    }

    public void Load(string sceneName, bool showSplash, bool takeScreenShot, bool hideOnLoad)
    {
        StartCoroutine(LoadRoutine(sceneName, showSplash, takeScreenShot, hideOnLoad));
    }

    public void Show(bool showSplash = false)
    {
        CancelInvoke("HideView");
        IsActive = true;
        SetProgress(0f);
        if (m_View)
        {
            m_View.SetActive(true);
            // The search includes inactive children and the view root, and takes the first Image
            // it finds.
            Image background = m_View.GetComponentInChildren<Image>(true);
            if (showSplash && background)
            {
                background.sprite = ResourceManager.GetInstance().GetResource<Sprite>(GetSplashId());
            }
        }
    }

    public void Hide(float delay = 0f)
    {
        if (delay > 0f)
        {
            // Invoke goes by method name, so HideView must keep that name for delayed hides to
            // work.
            Invoke("HideView", delay);
        }
        else
        {
            HideView();
        }
    }

    public void SetProgress(float progress)
    {
        Slider slider = m_View ? m_View.GetComponentInChildren<Slider>(true) : null;
        if (slider)
        {
            slider.value = Mathf.Clamp01(progress);
        }
    }

    private IEnumerator LoadRoutine(string sceneName, bool showSplash, bool takeScreenShot, bool hideOnLoad)
    {
        if (takeScreenShot)
        {
            // Waiting for the end of the frame lets ReadPixels read the finished frame before the
            // loading view covers it.
            yield return new WaitForEndOfFrame();
            // A new texture replaces the previous capture each time.
            m_MarktScreenShot = new Texture2D(Screen.width, Screen.height, TextureFormat.ARGB32, false);
            m_MarktScreenShot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            m_MarktScreenShot.Apply();
        }
        Show(showSplash);
        m_HideOnLoad = hideOnLoad;
        // Nothing advances the slider during this load, so it stays at the 0 set by Show.
        SceneManager.LoadScene(sceneName);
    }

    private void OnSceneLoaded(UnityEngine.SceneManagement.Scene scene, LoadSceneMode mode)
    {
        if (m_HideOnLoad)
        {
            m_HideOnLoad = false;
            Hide();
        }
    }

    private void HideView()
    {
        IsActive = false;
        if (m_View)
        {
            m_View.SetActive(false);
        }
    }

    // NOTE: The splash picture of the current language that fits the screen best (4:3, 16:10 or 16:9).
    private static string GetSplashId()
    {
        // Max(1, …) avoids a division by zero. Example: 1024x768 gives 1.33 (4:3), 1280x800 gives
        // 1.6 (16:10), 1920x1080 gives 1.78 (16:9).
        float aspect = (float)Screen.width / Mathf.Max(1, Screen.height);
        string suffix = aspect < 1.47f ? ResourceManager.TEXTURE_SPLASH_SUFFIX_4_3 : aspect < 1.69f ? ResourceManager.TEXTURE_SPLASH_SUFFIX_16_10 : ResourceManager.TEXTURE_SPLASH_SUFFIX_16_9;
        return ResourceManager.TEXTURE_SPLASH + LanguageManager.GetInstance().Language.GetResourceCode() + suffix;
    }
}
