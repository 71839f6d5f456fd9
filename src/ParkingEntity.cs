/*
 * Parking lot data; adds nothing to StructureEntity, serializable for lists.
 */
using System;

[Serializable]
public class ParkingEntity : StructureEntity
{
}
