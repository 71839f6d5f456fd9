/*
 * Holds a cart mount's level as a component field, starting at 1.
 */
using UnityEngine;

public class ShoppingCartMount : MonoBehaviour
{
    public int Level = 1;
}
