/*
 * A ScriptableObject asset that holds the cart entities in its Data list.
 */
using UnityEngine;

/// <summary>
/// Its Data list starts empty and is filled as asset data.
/// </summary>
public class CartListScriptable : ScriptableObject
{
    public EntityList<CartEntity> Data = new EntityList<CartEntity>();
}
