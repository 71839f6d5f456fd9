/*
 * A ScriptableObject asset that holds the booster entities in its Data list.
 */
using UnityEngine;

/// <summary>
/// Its Data list starts empty and is filled as asset data.
/// </summary>
public class BoosterListScriptable : ScriptableObject
{
    public EntityList<BoosterEntity> Data = new EntityList<BoosterEntity>();
}
