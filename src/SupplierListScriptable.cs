/*
 * An asset holding the list of supplier entities in one serialized field.
 */
using UnityEngine;

public class SupplierListScriptable : ScriptableObject
{
    public EntityList<SupplierEntity> Data = new EntityList<SupplierEntity>();
}
