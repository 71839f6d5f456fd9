/*
 * An asset that holds pug entities as an EntityList in Data.
 */
using UnityEngine;

public class PugListScriptable : ScriptableObject
{
    public EntityList<PugEntity> Data = new EntityList<PugEntity>();
}
