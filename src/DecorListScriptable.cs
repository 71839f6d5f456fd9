/*
 * A ScriptableObject asset that holds the decor entities in its Data list.
 */
using UnityEngine;

/// <summary>
/// Its Data list starts empty and is filled as asset data.
/// </summary>
public class DecorListScriptable : ScriptableObject
{
    public EntityList<DecorEntity> Data = new EntityList<DecorEntity>();
}
