/*
 * Asset holding the list of present entities loaded as data.
 */
using UnityEngine;

public class PresentListScriptable : ScriptableObject
{
    public EntityList<PresentEntity> Data = new EntityList<PresentEntity>();
}
