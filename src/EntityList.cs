using System;
using System.Collections.Generic;

// NOTE: The list held by a catalogue scriptable: { "Data": { "Items": [ … ] } }.
[Serializable]
public class EntityList<T>
{
    public List<T> Items = new List<T>();
}
