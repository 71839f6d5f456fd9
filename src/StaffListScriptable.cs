/*
 * ScriptableObject asset holding an EntityList of StaffEntity records in Data.
 */
using UnityEngine;

public class StaffListScriptable : ScriptableObject
{
    public EntityList<StaffEntity> Data = new EntityList<StaffEntity>();
}
