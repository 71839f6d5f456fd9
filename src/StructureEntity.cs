using System;

// NOTE: A fixed building of the market (checkout, cart station, parking, supplier, staff room): upgraded in place,
// never dragged from the inventory, and not shifted when the market grows.
[Serializable]
public class StructureEntity : ElementEntity
{
}
