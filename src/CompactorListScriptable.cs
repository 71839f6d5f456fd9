/*
 * A ScriptableObject asset that holds the compactor entities in its Data list.
 */
using UnityEngine;

/// <summary>
/// Its Data list starts empty and is filled as asset data.
/// </summary>
public class CompactorListScriptable : ScriptableObject
{
    public EntityList<CompactorEntity> Data = new EntityList<CompactorEntity>();
}
