/*
 * Runs the roadside traffic for a level. Init receives parallel origin and destination lists,
 * fills every slot without a destination with a parked vehicle and activates the controller.
 * Afterwards FixedUpdate moves all live vehicles and, more than 10 seconds after the previous
 * spawn, sends a new vehicle from a random slot that has a destination. Vehicles are unregistered
 * and destroyed when they report reaching their destination.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class VehicleController : MonoBehaviour
{
    private const float FREQUENCY_DEFAULT = 2;

    private const float SPAWN_INTERVAL = 5;

    private readonly List<Vehicle> m_Vehicles = new List<Vehicle>();

    private bool m_IsActive;

    private GameObject[] m_VehiclePrefabs;

    private float m_LatestVehicleSpawn;

    public bool IsActive
    {
        get => m_IsActive;

        set
        {
            var oldValue = m_IsActive;
            if (oldValue != value)
            {
                m_IsActive = value;
                OnActiveStateChanged(m_IsActive);
            }
        }
    }

    public float Frequency { get; private set; }

    public GameObject[] VehiclePrefabs => m_VehiclePrefabs ?? (m_VehiclePrefabs = LoadVehiclePrefabs());

    private List<Transform> m_Origins        = new List<Transform>();

    private List<Transform> m_Destinations = new List<Transform>();

    public int Count => m_Origins.Count;


    private void FixedUpdate()
    {
        if (!IsActive)
        {
            return;
        }

        // Iterates over a copy, so vehicles removed from m_Vehicles during the pass, as
        // DestroyVehicle does, leave the loop intact.
        m_Vehicles.ToList().ForEach(v => v.Locomotion());

        // The spawn time starts at 0, so the first moving vehicle appears once game time passes
        // 10.
        if (Time.time - m_LatestVehicleSpawn > 10)
        {
            m_LatestVehicleSpawn = Time.time;
            SpawnMovingVehicle();
        }
    }

    /// <summary>
    /// The lists are kept by reference, not copied. Destinations needs at least as many entries as
    /// origins, because Count comes from origins.
    /// </summary>
    public void Init(List<Transform> origins, List<Transform> destinations)
    {
        Frequency      = FREQUENCY_DEFAULT;
        m_Origins       = origins;
        m_Destinations = destinations;
        SpawnParkingVehicles();
        IsActive = true;
    }

    private void OnActiveStateChanged(bool active)
    {
    }

    private void OnDestinationReachedEvent(Vehicle vehicle)
    {
        DestroyVehicle(vehicle);
    }

    private GameObject[] LoadVehiclePrefabs()
    {
        var tags = (VehicleTag[])System.Enum.GetValues(typeof(VehicleTag));
        // Prefabs are loaded in enum order so that CreateVehicle can index them by the tag's
        // integer value. This needs VehicleTag values to run 0, 1, 2 and so on without gaps.
        return tags.Select(t => ResourceManager.GetInstance().GetPrefab("Prefabs/Vehicles/Vehicle_" + (int)t)).ToArray();
    }

    private Vehicle CreateVehicle(VehicleTag type, Transform origin, Transform destination, bool isBack = false)
    {
        var go = Instantiate(VehiclePrefabs[(int)type], origin.position, Quaternion.identity);
        // Parked vehicles are parented to their origin slot, and moving ones to this controller.
        go.transform.SetParent(destination == null ? origin : transform, true);
        var behaviour = go.GetOrAddComponent<Vehicle>();
        behaviour.Init(type, origin, destination, isBack);
        behaviour.OnDestinationReachedEvent += OnDestinationReachedEvent;
        behaviour.AddInputEventHandler(UI.GetInstance().CameraController);
        m_Vehicles.Add(behaviour);
        return behaviour;
    }

    private void DestroyVehicle(Vehicle vehicle)
    {
        vehicle.OnDestinationReachedEvent -= OnDestinationReachedEvent;
        m_Vehicles.Remove(vehicle);
        Destroy(vehicle.gameObject);
    }

    private void SpawnParkingVehicles()
    {
        var types        = (VehicleTag[])System.Enum.GetValues(typeof(VehicleTag));
        var isParking    = false;

        for (var i = 0; i < Count; i++)
        {
            isParking = m_Destinations[i] == null;
            if (isParking)
            {
                // Random.Range with ints excludes the upper bound, so parked vehicles never use
                // the last two tags; with 6 tags the range is 0 to 3. isBack is set with even
                // odds.
                CreateVehicle((VehicleTag)Random.Range(0, types.Length - 2),
                              m_Origins[i],
                              m_Destinations[i],
                              Random.value < 0.5f);
            }
        }
    }

    private void SpawnMovingVehicle()
    {
        // Only slots with a destination can spawn moving vehicles; when there are none, nothing
        // spawns.
        var indices = Enumerable.Range(0, Count).Where(i => m_Destinations[i] != null).ToArray();
        if (indices.NullOrEmpty())
        {
            return;
        }

        var index   = indices.Random();
        var types = (VehicleTag[])System.Enum.GetValues(typeof(VehicleTag));
        CreateVehicle((VehicleTag)Random.Range(0, types.Length), m_Origins[index],
                      m_Destinations[index]);
    }
}
