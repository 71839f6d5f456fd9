/*
 * Asset holding the list of rubbish entities loaded as data.
 */
using UnityEngine;

public class RubbishListScriptable : ScriptableObject
{
    public EntityList<RubbishEntity> Data = new EntityList<RubbishEntity>();
}
