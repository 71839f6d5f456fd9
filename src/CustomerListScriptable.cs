/*
 * A ScriptableObject asset that holds the customer entities in its Data list.
 */
using UnityEngine;

/// <summary>
/// Its Data list starts empty and is filled as asset data.
/// </summary>
public class CustomerListScriptable : ScriptableObject
{
    public EntityList<CustomerEntity> Data = new EntityList<CustomerEntity>();
}
