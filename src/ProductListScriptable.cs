/*
 * An asset that holds product entities as an EntityList in Data.
 */
using UnityEngine;

public class ProductListScriptable : ScriptableObject
{
    public EntityList<ProductEntity> Data = new EntityList<ProductEntity>();
}
