/*
 * Asset holding the serialized list of advertisement entities for loading.
 */
using UnityEngine;

public class AdvertisementListScriptable : ScriptableObject
{
    public EntityList<AdvertisementEntity> Data = new EntityList<AdvertisementEntity>();
}
