/*
 * Keeps an integer state for each hint in Options, under a key made of a fixed prefix plus the
 * hint's numeric value; reads pass 0 as the default unless the caller gives another.
 */
using UnityEngine;

public static class HintTagExtensions
{
    public static string GetKey(this HintTag tag)
    {
        return "PMD2NvKiE7_" + (int)tag;
    }

    public static int GetState(this HintTag tag, int defaultState = 0)
    {
        return Options.GetInstance().GetInt(tag.GetKey(), defaultState);
    }

    public static void SetState(this HintTag tag, int state)
    {
        Options.GetInstance().SetInt(tag.GetKey(), state);
    }
}
