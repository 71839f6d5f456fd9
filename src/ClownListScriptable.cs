/*
 * A ScriptableObject asset that holds the clown entities in its Data list.
 */
using UnityEngine;

/// <summary>
/// Its Data list starts empty and is filled as asset data.
/// </summary>
public class ClownListScriptable : ScriptableObject
{
    public EntityList<ClownEntity> Data = new EntityList<ClownEntity>();
}
