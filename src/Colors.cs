/*
 * A serialized key-to-colour table searched in list order; an unknown key logs a warning and
 * yields white.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// NOTE: The game's named colours (Scriptables/Colors).
[Serializable]
public class Colors
{
    [Serializable]
    public class Item
    {
        [SerializeField]
        private string m_Key;

        [SerializeField]
        private Color m_Value = Color.white;

        public string Key
        {
            get { return m_Key; }
        }

        public Color Value
        {
            get { return m_Value; }
        }
    }

    [SerializeField]
    private List<Item> m_Items = new List<Item>();

    public Color GetColor(string key)
    {
        // When a key appears twice, the first match wins.
        Item item = m_Items.FirstOrDefault(i => i.Key == key);
        if (item == null)
        {
            Debug.LogWarning("Color \"" + key + "\" could not be found!");
            return Color.white;
        }
        return item.Value;
    }
}
