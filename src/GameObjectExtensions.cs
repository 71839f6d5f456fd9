/*
 * Helpers for finding or adding components, searching children by name, and setting layers or
 * active state across a hierarchy. The Component and Transform overloads forward to their game
 * object, so each behaviour lives in one place.
 */
using UnityEngine;

public static class GameObjectExtensions
{
    public static T GetOrAddComponent<T>(this GameObject gameObject) where T : Component
    {
        T component = gameObject.GetComponent<T>();
        // Unity's overloaded equality counts a destroyed component as null, so a destroyed
        // component is also replaced by a new one.
        return component != null ? component : gameObject.AddComponent<T>();
    }

    public static T GetOrAddComponent<T>(this Component component) where T : Component
    {
        return component.gameObject.GetOrAddComponent<T>();
    }

    // NOTE: The RectTransform of a UI object, null for any other.
    public static RectTransform TryGetRectTransform(this Component component)
    {
        return component.transform as RectTransform;
    }

    // NOTE: The first descendant of that name, depth first.
    public static Transform FindInChildren(this Transform transform, string name)
    {
        // Iterating a Transform yields only its direct children, and each child's subtree is
        // searched before its next sibling: with children A (holding a grandchild X) and B named
        // X, the grandchild under A is returned.
        foreach (Transform child in transform)
        {
            if (child.name == name)
            {
                return child;
            }
            Transform found = child.FindInChildren(name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    public static void SetLayer(this GameObject gameObject, int layer, bool recursive = true)
    {
        gameObject.layer = layer;
        if (recursive)
        {
            foreach (Transform child in gameObject.transform)
            {
                // Children always recurse with true, so the whole subtree takes the layer.
                child.gameObject.SetLayer(layer, true);
            }
        }
    }

    public static void SetLayer(this Transform transform, int layer, bool recursive = true)
    {
        transform.gameObject.SetLayer(layer, recursive);
    }

    public static void SetVisible(this GameObject gameObject, bool visible)
    {
        gameObject.SetActive(visible);
    }

    public static void SetVisible(this Component component, bool visible)
    {
        component.gameObject.SetActive(visible);
    }

    public static bool IsVisible(this Component component)
    {
        // activeSelf reads only the object's own flag, so this stays true while an inactive parent
        // hides it.
        return component.gameObject.activeSelf;
    }
}
