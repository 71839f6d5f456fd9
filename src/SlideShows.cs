using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// NOTE: The slide shows of the game (Scriptables/SlideShows), one per SlideShowTag.
[Serializable]
public class SlideShows
{
    [SerializeField]
    private List<SlideShow> m_Items = new List<SlideShow>();

    public SlideShow GetSlideShow(SlideShowTag type)
    {
        return m_Items.FirstOrDefault(s => s.Type == type);
    }
}
