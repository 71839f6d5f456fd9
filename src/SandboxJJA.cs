/*
 * On Start, marks the market as the current scene and schedules StartDelayed after 2.5 seconds.
 * StartRepeating counts and logs its calls and creates a player on each one.
 */
using UnityEngine;

public class SandboxJJA : MonoBehaviour
{

    private int m_RepeatCount;

    public void Start()
    {
        Scenes.Current = Scene.MARKET;

        Invoke("StartDelayed", 2.5f);
    }

    void StartDelayed()
    {
    }

    void StartRepeating()
    {
        m_RepeatCount++;

        Debug.Log("User: " + m_RepeatCount);

        Singleton<PlayerManager>.GetInstance().CreatePlayer();
    }
}
