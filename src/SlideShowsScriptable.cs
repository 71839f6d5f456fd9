/*
 * ScriptableObject asset wrapping one SlideShows collection in its public Data field.
 */
using UnityEngine;

public class SlideShowsScriptable : ScriptableObject
{
    public SlideShows Data = new SlideShows();
}
