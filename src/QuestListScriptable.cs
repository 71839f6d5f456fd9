/*
 * Asset holding the list of quest entities loaded as data.
 */
using UnityEngine;

public class QuestListScriptable : ScriptableObject
{
    public EntityList<QuestEntity> Data = new EntityList<QuestEntity>();
}
