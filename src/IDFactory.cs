using System;
using System.Collections.Generic;
using System.Linq;

// NOTE: Builds and reads the ids of entities, sprites and prefabs: a name, then attributes of a key (letters) and a
// value, all joined by '_', e.g. "Shelf_t2_m1_l1" (name Shelf, t=2, m=1, l=1), "Decor_m1_3", "Environment_m2_t1".
// The name is the class of the entity without "Entity" (Shelf -> ShelfEntity). Keys in use: m market level,
// l level, t type, i index, v variation, c child.
public class IDFactory
{
    public const string KEY_NAME = "name";

    private const char DIVIDER = '_';

    private string m_Name = string.Empty;
    private readonly List<KeyValuePair<string, string>> m_Attributes = new List<KeyValuePair<string, string>>();

    public IDFactory()
    {
    }

    public IDFactory(string id)
    {
        string[] parts = (id ?? string.Empty).Split(DIVIDER);
        m_Name = parts[0];
        foreach (string part in parts.Skip(1))
        {
            int length = part.TakeWhile(char.IsLetter).Count();
            m_Attributes.Add(new KeyValuePair<string, string>(part.Substring(0, length), part.Substring(length)));
        }
    }

    public static string GetAttributeAsString(string id, string key)
    {
        return new IDFactory(id).GetAttributeAsString(key);
    }

    public static int GetAttributeAsInt(string id, string key)
    {
        int value;
        return int.TryParse(GetAttributeAsString(id, key), out value) ? value : 0;
    }

    // NOTE: The entity class the id names, null if there is none.
    public static Type GetType(string id)
    {
        return Type.GetType(GetAttributeAsString(id, KEY_NAME) + "Entity");
    }

    public string GetAttributeAsString(string key)
    {
        if (key == KEY_NAME)
        {
            return m_Name;
        }
        int index = m_Attributes.FindIndex(a => a.Key == key);
        return index < 0 ? null : m_Attributes[index].Value;
    }

    public IDFactory SetAttribute(string key, object value)
    {
        string text = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
        if (key == KEY_NAME)
        {
            m_Name = text;
            return this;
        }
        int index = m_Attributes.FindIndex(a => a.Key == key);
        if (index < 0)
        {
            m_Attributes.Add(new KeyValuePair<string, string>(key, text));
        }
        else
        {
            m_Attributes[index] = new KeyValuePair<string, string>(key, text);
        }
        return this;
    }

    public IDFactory ReplaceAttribute(string key, object value)
    {
        return SetAttribute(key, value);
    }

    public string Build()
    {
        return m_Name + string.Concat(m_Attributes.Select(a => DIVIDER + a.Key + a.Value));
    }

    // NOTE: The cart a customer of the market level takes: "Cart_m1_l2_c0" (c1 for a child).
    public string GetCartId(int marketLevel, int cartLevel, bool isChild)
    {
        return Reset("Cart").SetAttribute("m", marketLevel).SetAttribute("l", cartLevel).SetAttribute("c", isChild ? 1 : 0).Build();
    }

    // NOTE: "Shelf_t2_m1_l1": the shelf of the product group (its number) at the market level and level.
    public string GetShelfId(ProductGroup group, int marketLevel, int level)
    {
        return Reset("Shelf").SetAttribute("t", (int)group).SetAttribute("m", marketLevel).SetAttribute("l", level).Build();
    }

    // NOTE: "Baking_i1_v2": the icon of baking product 1 (1-based) in variation 2 (1..3).
    public string GetBakingProductIconId(int productIndex, int variation)
    {
        return Reset("Baking").SetAttribute("i", productIndex).SetAttribute("v", variation).Build();
    }

    // NOTE: The prefab name of an effect, "effect_clean_up" for CLEAN_UP (Effect.FixTag reads it back).
    public string GetEffectId(EffectTag tag)
    {
        return "effect_" + tag.ToString().ToLower();
    }

    private IDFactory Reset(string name)
    {
        m_Name = name;
        m_Attributes.Clear();
        return this;
    }
}
