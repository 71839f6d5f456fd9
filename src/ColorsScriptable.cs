/*
 * A ScriptableObject asset that wraps one Colors table, which starts empty.
 */
using UnityEngine;

public class ColorsScriptable : ScriptableObject
{
    public Colors Data = new Colors();
}
