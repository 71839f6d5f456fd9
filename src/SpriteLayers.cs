using System;
using System.Collections.Generic;

// NOTE: The sprites of one element part, back to front.
[Serializable]
public class SpriteLayers
{
    public string ID;

    public List<SpriteLayer> Values = new List<SpriteLayer>();

    public SpriteLayers()
    {
    }

    public SpriteLayers(string id, params SpriteLayer[] values)
    {
        ID = id;
        Values.AddRange(values);
    }

    public int Count
    {
        get { return Values.Count; }
    }
}
