/*
 * Holds a list of shelf entities as a Unity ScriptableObject asset.
 */
using UnityEngine;

public class ShelfListScriptable : ScriptableObject
{
    public EntityList<ShelfEntity> Data = new EntityList<ShelfEntity>();
}
