/*
 * Asset holding the list of parking entities loaded as data.
 */
using UnityEngine;

public class ParkingListScriptable : ScriptableObject
{
    public EntityList<ParkingEntity> Data = new EntityList<ParkingEntity>();
}
