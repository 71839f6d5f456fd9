/*
 * A Unity asset that holds a serializable list of achievable entities.
 */
using UnityEngine;

public class AchievableListScriptable : ScriptableObject
{
    public EntityList<AchievableEntity> Data = new EntityList<AchievableEntity>();
}
