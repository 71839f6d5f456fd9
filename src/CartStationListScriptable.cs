/*
 * A ScriptableObject asset that holds the cart station entities in its Data list.
 */
using UnityEngine;

/// <summary>
/// Its Data list starts empty and is filled as asset data.
/// </summary>
public class CartStationListScriptable : ScriptableObject
{
    public EntityList<CartStationEntity> Data = new EntityList<CartStationEntity>();
}
