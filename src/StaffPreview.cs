/*
 * Shows a randomized preview of a new staff member using two child avatars: child 0 is male and
 * child 1 is female. Init wraps each child in a PreviewAvatar and loads a staff entity for each
 * from the current market level. Shuffle then picks one avatar, activates only that child and
 * gives it random colors and a random face. Entity returns the randomized copy held by the chosen
 * avatar. Init must run before Shuffle, Wave or Entity.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class StaffPreview : MonoBehaviour
{
    public class PreviewAvatar
    {
        private readonly List<Image>[] m_ColorSprites;
        private readonly Transform[] m_Variations;
        private readonly Animator m_Animator;

        public PreviewAvatar(Transform root)
        {
            m_Animator = root.GetComponentInChildren<Animator>(true);

            var images = root.GetComponentsInChildren<Image>(true);
            // Builds five color slots. Slot i holds the images whose lower-cased name ends in "_c"
            // followed by i + 1.
            m_ColorSprites = new List<Image>[5];

            for (int i = 0; i < 5; i++)
                m_ColorSprites[i] = images.Where(s => s.name.ToLower().EndsWith("_c" + (i + 1))).ToList();

            // Face variations are all descendant transforms whose lower-cased name starts with
            // "face_".
            m_Variations = root.GetComponentsInChildren<Transform>(true).Where(t => t.name.ToLower().StartsWith("face_")).ToArray();
        }

        public ActorEntity Entity { get; private set; }

        public void Shuffle(ActorEntity entitiy)
        {
            // Works on a copy, so the source entity stays unchanged. Each color entry is then cut
            // down to one value picked at random from the source's list.
            Entity = new ActorEntity();
            Entity.CopyFrom(entitiy);

            for (int i = 0, n = Entity.Colors.Count; i < n; i++)
                Entity.Colors[i].Values = new SColor[] { entitiy.Colors[i].Values.Random() };

            // Picks a face index. With no faces, Range(0, 0) returns 0 and SetVariation returns
            // false.
            Entity.Variation = UnityEngine.Random.Range(0, m_Variations.Length);
            Invalidate();
        }

        public void PlayAnimation(string trigger)
        {
            m_Animator.SetTrigger(trigger);
        }

        private void Invalidate()
        {
            for (int i = 0; i < Entity.Colors.Count(); i++)
                SetColor(i, (Color)Entity.Colors[i].Values[0]);

            SetVariation(Entity.Variation);
        }

        private bool SetColor(int index, Color color)
        {
            // Skips color indexes beyond the five slots, and slots with no matching images.
            if (index >= m_ColorSprites.Length || m_ColorSprites[index].NullOrEmpty())
                return false;

            m_ColorSprites[index].ForEach(s => s.color = color);
            return true;
        }

        private bool SetVariation(int index)
        {
            if (m_Variations == null || index >= m_Variations.Length)
                return false;

            // Only the chosen face stays active.
            for (int i = 0; i < m_Variations.Length; i++)
                m_Variations[i].gameObject.SetActive(i == index);

            return true;
        }
    }

    private const int COUNT = 2;
    private const int MALE = 0, FEMALE = 1;

    private const string ANIM_TRIGGER_WIVE = "Wave";

    private ActorEntity[] m_Entities;
    private int m_Index;

    private readonly PreviewAvatar[] m_Avatars = new PreviewAvatar[COUNT];
    private PreviewAvatar this[int index]
    {
        get { return m_Avatars[index]; }
        set { m_Avatars[index] = value; }
    }

    public PreviewAvatar CurrentAvatar
    {
        get { return this[m_Index]; }
    }

    public ActorEntity Entity
    {
        get { return CurrentAvatar.Entity; }
    }

    public void Init()
    {
        this[MALE] = new PreviewAvatar(transform.GetChild(MALE));
        this[FEMALE] = new PreviewAvatar(transform.GetChild(FEMALE));

        // One entity per gender, fetched for the current market level and reused on every Shuffle.
        m_Entities = new ActorEntity[COUNT]
        {
            Singleton<EntityLoader>.GetInstance().TryGetStaff(Singleton<GameManager>.GetInstance().Market.Level, isMale : true),
            Singleton<EntityLoader>.GetInstance().TryGetStaff(Singleton<GameManager>.GetInstance().Market.Level, isMale : false)
        };

        Shuffle();
    }

    public void Shuffle()
    {
        // Random.Range with integers excludes its maximum, so the index is 0 or 1.
        m_Index = UnityEngine.Random.Range(0, COUNT);

        for (int i = 0; i < COUNT; i++)
            transform.GetChild(i).gameObject.SetActive(m_Index == i);

        // Only the shown avatar is re-randomized. The hidden one keeps its earlier Entity.
        this[m_Index].Shuffle(m_Entities[m_Index]);
    }

    public void Wave()
    {
        CurrentAvatar.PlayAnimation(ANIM_TRIGGER_WIVE);
    }
}
