using System.Collections.Generic;
using UnityEngine;

// NOTE: The way points of an environment: where actors enter and leave the level and the market, and where they spawn.
public class NavPoints : MonoBehaviour
{
    [SerializeField]
    private Transform m_LevelEntrance;

    [SerializeField]
    private Transform m_LevelExit;

    [SerializeField]
    private Transform m_MarketEntrance;

    [SerializeField]
    private Transform m_MarketExit;

    [SerializeField]
    private List<Transform> m_SpawnPoints = new List<Transform>();

    public Transform LevelEntrance
    {
        get { return m_LevelEntrance; }
    }

    public Transform LevelExit
    {
        get { return m_LevelExit; }
    }

    public Transform MarketEntrance
    {
        get { return m_MarketEntrance; }
    }

    public Transform MarketExit
    {
        get { return m_MarketExit; }
    }

    public List<Transform> SpawnPoints
    {
        get { return m_SpawnPoints; }
    }

    public Transform RandomSpawnPoint
    {
        get { return m_SpawnPoints.NullOrEmpty() ? m_LevelEntrance : m_SpawnPoints.Random(); }
    }
}
