/*
 * A ScriptableObject asset that holds the checkout entities in its Data list.
 */
using UnityEngine;

/// <summary>
/// Its Data list starts empty and is filled as asset data.
/// </summary>
public class CheckoutListScriptable : ScriptableObject
{
    public EntityList<CheckoutEntity> Data = new EntityList<CheckoutEntity>();
}
