/*
 * ScriptableObject asset holding an EntityList of StaffRoomEntity records in Data.
 */
using UnityEngine;

public class StaffRoomListScriptable : ScriptableObject
{
    public EntityList<StaffRoomEntity> Data = new EntityList<StaffRoomEntity>();
}
