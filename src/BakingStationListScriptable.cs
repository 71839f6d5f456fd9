/*
 * Asset holding the serialized list of baking station entities.
 */
using UnityEngine;

public class BakingStationListScriptable : ScriptableObject
{
    public EntityList<BakingStationEntity> Data = new EntityList<BakingStationEntity>();
}
