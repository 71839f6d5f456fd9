/*
 * Serialized data of a baking station; adds no fields to ElementEntity.
 */
using System;

[Serializable]
public class BakingStationEntity : ElementEntity
{
}
