/*
 * Keeps a customer's group, preference levels and shopping list in serialized fields, and reads
 * the hair colour from the actor's colour slots.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// NOTE: A customer of a group: preferences indexed by CustomerPreferences, the products the group shops for.
[Serializable]
public class CustomerEntity : ActorEntity
{
    private const int COLOR_SLOT_HAIR = 1;

    [SerializeField]
    private CustomerGroup m_Type;

    [SerializeField]
    private List<PreferenceLevel> m_Preferences = new List<PreferenceLevel>();

    [SerializeField]
    private List<Product> m_ShoppingList = new List<Product>();

    public CustomerGroup Type
    {
        get { return m_Type; }
        set { m_Type = value; }
    }

    public List<PreferenceLevel> Preferences
    {
        get { return m_Preferences; }
        set { m_Preferences = value; }
    }

    public List<Product> ShoppingList
    {
        // Never returns null: a null list left by the setter is replaced by a new empty one on
        // first read.
        get { return m_ShoppingList ?? (m_ShoppingList = new List<Product>()); }
        set { m_ShoppingList = value; }
    }

    public Color GetHairColor()
    {
        // Slot 1 must exist and hold at least one value; with only slot 0 present (Count 1), the
        // result is white.
        if (Colors.Count > COLOR_SLOT_HAIR && Colors[COLOR_SLOT_HAIR].Values != null && Colors[COLOR_SLOT_HAIR].Values.Length > 0)
        {
            return Colors[COLOR_SLOT_HAIR].Values[0];
        }
        return Color.white;
    }
}
