/*
 * Marks the market as the current scene on Start. StartDelayed starts the PUG_HUNT special event
 * and then subscribes logging handlers for the event's start and end.
 */
using UnityEngine;


using Logger;
using LanguageManager = Soomla.Localization.LanguageManager;

public class SandboxPRO : MonoBehaviour
{
    public bool ShowLogs = false;

    [SerializeField]
    private StringStringDict m_StringStringDict;

    public Vector3 m_SpawnPos;

    CustomerEntity m_Customer;

    public void Start()
    {
        Scenes.Current = Scene.MARKET;
    }

    void StartDelayed()
    {
        Log.PRO.PrintDebug("StartDelayed");

        SpecialEventManager manager = Singleton<SpecialEventManager>.GetInstance();
        manager.StartEvent(SpecialEventTag.PUG_HUNT);

        // The handlers are attached after StartEvent returns, so they only see notifications
        // raised after that call.
        manager.OnSpecialEventStartEvent += OnPugHuntStart;
        manager.OnSpecialEventEndEvent += OnPugHuntEnd;
    }

    void OnPugHuntStart(SpecialEvent e)
    {
        Debug.Log("OnPugHuntStart: " + e);
    }

    void OnPugHuntEnd(SpecialEvent e)
    {
        // Logs the event together with its IsSuccessful flag.
        Debug.Log("OnPugHuntEnd: " + e + " (" + e.IsSuccessful + ")");
    }
}
