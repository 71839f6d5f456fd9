/*
 * A ScriptableObject asset holding the market entities as an EntityList in Data.
 */
using UnityEngine;

public class MarketListScriptable : ScriptableObject
{
    public EntityList<MarketEntity> Data = new EntityList<MarketEntity>();
}
