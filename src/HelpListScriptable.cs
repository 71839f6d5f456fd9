/*
 * A ScriptableObject asset holding the help bubbles as an EntityList in Data.
 */
using UnityEngine;

public class HelpListScriptable : ScriptableObject
{
    public EntityList<HelpEntity> Data = new EntityList<HelpEntity>();
}
