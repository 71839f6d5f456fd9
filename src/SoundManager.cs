/*
 * Each request is routed by its sound's group: a group with a channel sets its clip on one of that
 * channel's two sources, and any other group takes a source from its pool. Each channel keeps a
 * version number that every play, stop, fade or switch-off raises, so a fade coroutine started
 * earlier notices the change and quits rather than touching sources a newer sound now owns. Clips
 * are looked up once per tag and then cached. Setting either switch runs ApplySwitches, which
 * brings every channel, pool and 3D source in line with it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// NOTE: Plays the game's sounds on AudioSources of its own object, which outlives scene loads, so music runs on.
// MUSIC and AMBIENT each play on a channel of two sources to fade between; the other groups play one-shots on a
// small pool of sources. The music and sound switches are kept in Options: a group switched off is not played (a
// channel comes back when switched on again) and the 3D sources handed out for it are muted.
public class SoundManager : Singleton<SoundManager>
{
    /// <summary>
    /// Length of a cross-fade; a transition spends half of it fading out and half fading in, 0.5 s
    /// each.
    /// </summary>
    public const float FADE_DURATION = 1.0f;
    /// <summary>
    /// Upper bound of sources per pooled group; once all are busy, the next one in turn is taken
    /// over.
    /// </summary>
    public const int POOL_SIZE = 4;

    /// <summary>
    /// Active indexes the source heard now, Volumes holds each source's target volume, IsPlaying
    /// records that the channel should sound (kept while switched off), and Version invalidates
    /// running fades.
    /// </summary>
    private class Channel
    {
        public readonly AudioSource[] Sources = new AudioSource[2];
        public readonly float[] Volumes = { 1f, 1f };
        public int Active;
        public bool IsPlaying;
        public int Version;

        public AudioSource Current
        {
            get { return Sources[Active]; }
        }
    }

    private readonly Dictionary<SoundGroup, Channel> m_Channels = new Dictionary<SoundGroup, Channel>();
    private readonly Dictionary<SoundGroup, List<AudioSource>> m_Pools = new Dictionary<SoundGroup, List<AudioSource>>();
    private readonly Dictionary<SoundGroup, int> m_PoolIndices = new Dictionary<SoundGroup, int>();
    /// <summary>
    /// Pairs each 3D source with its group so ApplySwitches can mute it; entries whose source was
    /// destroyed are pruned on each add and switch change.
    /// </summary>
    private readonly List<KeyValuePair<AudioSource, SoundGroup>> m_3DSources = new List<KeyValuePair<AudioSource, SoundGroup>>();
    private readonly Dictionary<SoundTag, AudioClip> m_Clips = new Dictionary<SoundTag, AudioClip>();

    public bool MusicEnabled
    {
        get { return Options.GetInstance().GetBool(Option.MUSIC, true); }
        set
        {
            Options.GetInstance().SetBool(Option.MUSIC, value);
            ApplySwitches();
        }
    }

    public bool SoundEnabled
    {
        get { return Options.GetInstance().GetBool(Option.SOUND, true); }
        set
        {
            Options.GetInstance().SetBool(Option.SOUND, value);
            ApplySwitches();
        }
    }

    /// <summary>
    /// Both channels exist as soon as the instance registers, before any Play can look them up;
    /// their sources sit on this manager's own object.
    /// </summary>
    public override void OnCreate()
    {
        base.OnCreate();
        foreach (SoundGroup group in new[] { SoundGroup.MUSIC, SoundGroup.AMBIENT })
        {
            Channel channel = new Channel();
            channel.Sources[0] = CreateSource();
            channel.Sources[1] = CreateSource();
            m_Channels[group] = channel;
        }
    }

    public void Play(SoundTag sound, bool loop = false, float volume = 1f)
    {
        if (sound == SoundTag.NONE)
        {
            return;
        }
        SoundGroup group = sound.GetSoundGroup();
        Channel channel;
        if (m_Channels.TryGetValue(group, out channel))
        {
            // Replacing the clip in place, without a fade: raising Version stops a running
            // FadeRoutine, and stopping the other source ends its fade partner.
            channel.Version++;
            channel.Sources[1 - channel.Active].Stop();
            SetUp(channel, channel.Active, sound, loop, volume);
            // SetUp only records the target volume, so the active source's volume is set here.
            channel.Current.volume = volume;
            // Switched off, the clip is still set up and IsPlaying stays true, so ApplySwitches
            // starts it once the switch is turned on.
            if (IsEnabled(group))
            {
                channel.Current.Play();
            }
            return;
        }
        // A pooled sound asked for while its group is off is dropped, not queued.
        if (!IsEnabled(group))
        {
            return;
        }
        AudioSource source = GetPoolSource(group);
        source.Stop();
        source.clip = GetClip(sound);
        source.loop = loop;
        source.volume = volume;
        source.Play();
    }

    /// <summary>
    /// Resumes a channel that already holds a clip, e.g. after Stop; pooled groups and a channel
    /// that never had a clip are ignored.
    /// </summary>
    public void Play(SoundGroup group)
    {
        Channel channel;
        if (!m_Channels.TryGetValue(group, out channel) || channel.Current.clip == null)
        {
            return;
        }
        channel.IsPlaying = true;
        if (IsEnabled(group) && !channel.Current.isPlaying)
        {
            // A fade may have left the source at a lower volume, so the stored target is restored.
            channel.Current.volume = channel.Volumes[channel.Active];
            channel.Current.Play();
        }
    }

    public void Stop(SoundGroup group)
    {
        Channel channel;
        if (m_Channels.TryGetValue(group, out channel))
        {
            // Clearing IsPlaying keeps ApplySwitches from restarting the channel, while the clip
            // stays for Play(group).
            channel.IsPlaying = false;
            channel.Version++;
            channel.Sources[0].Stop();
            channel.Sources[1].Stop();
        }
        List<AudioSource> pool;
        if (m_Pools.TryGetValue(group, out pool))
        {
            pool.ForEach(s => s.Stop());
        }
    }

    // NOTE: The new sound fades in while the one playing fades out.
    public void PlayCrossFade(SoundTag sound, bool loop = true)
    {
        Fade(sound, loop, false);
    }

    // NOTE: The sound playing fades out, then the new one fades in.
    public void PlayTransition(SoundTag sound, bool loop = true)
    {
        Fade(sound, loop, true);
    }

    public bool IsPlaying(SoundTag sound)
    {
        // Matched by clip, so channels, pools and 3D sources are all searched.
        AudioClip clip = GetClip(sound);
        foreach (Channel channel in m_Channels.Values)
        {
            if (IsPlaying(channel.Sources[0], clip) || IsPlaying(channel.Sources[1], clip))
            {
                return true;
            }
        }
        foreach (List<AudioSource> pool in m_Pools.Values)
        {
            if (pool.Exists(s => IsPlaying(s, clip)))
            {
                return true;
            }
        }
        return m_3DSources.Exists(p => IsPlaying(p.Key, clip));
    }

    public AudioClip GetClip(SoundTag sound)
    {
        AudioClip clip;
        if (!m_Clips.TryGetValue(sound, out clip))
        {
            clip = ResourceManager.GetInstance().GetResource<AudioClip>(ResourceManager.DIRECTORY_SOUNDS + sound);
            m_Clips[sound] = clip;
        }
        return clip;
    }

    // NOTE: A source placed in the world, played by its owner; muted while its group is switched off.
    public AudioSource Create3DSource(Transform parent, SoundGroup group, float minDistance, float maxDistance, float volume, float spatialBlend)
    {
        // The source goes on the caller's object, not this manager's, and is never played here.
        AudioSource source = parent.gameObject.AddComponent<AudioSource>();
        source.playOnAwake = false;
        source.minDistance = minDistance;
        source.maxDistance = maxDistance;
        source.volume = volume;
        source.spatialBlend = spatialBlend;
        source.mute = !IsEnabled(group);
        m_3DSources.RemoveAll(p => !p.Key);
        m_3DSources.Add(new KeyValuePair<AudioSource, SoundGroup>(source, group));
        return source;
    }

    // NOTE: The sound of buying an element, by the currency it is paid with.
    public void PlayConstructionSound(ElementEntity element)
    {
        // Without an element the generic build sound plays.
        if (element == null)
        {
            Play(SoundTag.FX_BUILD);
        }
        else
        {
            Play(element.Currency == Currency.MONEY ? SoundTag.FX_BUILD_MONEY : SoundTag.FX_BUILD_LP);
        }
    }

    private void Fade(SoundTag sound, bool loop, bool sequential)
    {
        SoundGroup group = sound.GetSoundGroup();
        Channel channel;
        if (!m_Channels.TryGetValue(group, out channel))
        {
            Play(sound, loop);
            return;
        }
        AudioClip clip = GetClip(sound);
        // The same clip already playing is not restarted; only its loop flag changes.
        if (channel.IsPlaying && channel.Current.clip == clip)
        {
            channel.Current.loop = loop;
            return;
        }
        // The active index flips first so the new sound becomes Current: with Active 0, the new
        // clip goes on source 1 while source 0 fades out.
        int from = channel.Active;
        channel.Active = 1 - from;
        channel.Version++;
        SetUp(channel, channel.Active, sound, loop, 1f);
        // Switched off, the old source stops and the new one waits set up; ApplySwitches later
        // plays it without a fade.
        if (!IsEnabled(group))
        {
            channel.Sources[from].Stop();
            return;
        }
        StartCoroutine(FadeRoutine(channel, channel.Version, from, sequential));
    }

    /// <summary>
    /// Unscaled time keeps fades running while Time.timeScale is 0.
    /// </summary>
    private IEnumerator FadeRoutine(Channel channel, int version, int from, bool sequential)
    {
        AudioSource fadeOut = channel.Sources[from];
        AudioSource fadeIn = channel.Current;
        float volumeOut = fadeOut.volume;
        float volumeIn = channel.Volumes[channel.Active];
        float duration = sequential ? FADE_DURATION * 0.5f : FADE_DURATION;
        // The fade-out half is skipped when nothing was playing, so the new sound starts at once.
        if (sequential && fadeOut.isPlaying)
        {
            for (float time = 0f; time < duration; time += Time.unscaledDeltaTime)
            {
                if (version != channel.Version)
                {
                    yield break;
                }
                fadeOut.volume = volumeOut * (1f - time / duration);
                yield return null;
            }
            fadeOut.Stop();
        }
        if (version != channel.Version)
        {
            yield break;
        }
        fadeIn.volume = 0f;
        fadeIn.Play();
        for (float time = 0f; time < duration; time += Time.unscaledDeltaTime)
        {
            if (version != channel.Version)
            {
                yield break;
            }
            // Example for a cross-fade with duration 1, volumeIn 1 and time 0.25: fadeIn gets
            // 0.25, fadeOut gets volumeOut × 0.75.
            fadeIn.volume = volumeIn * time / duration;
            if (!sequential)
            {
                fadeOut.volume = volumeOut * (1f - time / duration);
            }
            yield return null;
        }
        // The loop ends just short of duration, so the final volumes are set exactly here.
        fadeOut.Stop();
        fadeIn.volume = volumeIn;
    }

    /// <summary>
    /// Neither plays nor sets the source volume; it only stores the target volume and marks the
    /// channel as sounding.
    /// </summary>
    private void SetUp(Channel channel, int index, SoundTag sound, bool loop, float volume)
    {
        AudioSource source = channel.Sources[index];
        source.clip = GetClip(sound);
        source.loop = loop;
        channel.Volumes[index] = volume;
        channel.IsPlaying = true;
    }

    private void ApplySwitches()
    {
        foreach (KeyValuePair<SoundGroup, Channel> pair in m_Channels)
        {
            Channel channel = pair.Value;
            if (!IsEnabled(pair.Key))
            {
                // Raising Version makes any running fade on this channel quit.
                channel.Version++;
                channel.Sources[0].Stop();
                channel.Sources[1].Stop();
            }
            else if (channel.IsPlaying && channel.Current.clip != null && !channel.Current.isPlaying)
            {
                channel.Current.volume = channel.Volumes[channel.Active];
                channel.Current.Play();
            }
        }
        foreach (KeyValuePair<SoundGroup, List<AudioSource>> pair in m_Pools)
        {
            if (!IsEnabled(pair.Key))
            {
                pair.Value.ForEach(s => s.Stop());
            }
        }
        m_3DSources.RemoveAll(p => !p.Key);
        m_3DSources.ForEach(p => p.Key.mute = !IsEnabled(p.Value));
    }

    private bool IsEnabled(SoundGroup group)
    {
        // MUSIC follows the music switch; every other group, AMBIENT included, the sound switch.
        return group == SoundGroup.MUSIC ? MusicEnabled : SoundEnabled;
    }

    private AudioSource GetPoolSource(SoundGroup group)
    {
        List<AudioSource> pool;
        // Pools are created on first use per group, with the rotation index at 0.
        if (!m_Pools.TryGetValue(group, out pool))
        {
            pool = new List<AudioSource>();
            m_Pools[group] = pool;
            m_PoolIndices[group] = 0;
        }
        AudioSource source = pool.Find(s => !s.isPlaying);
        if (source == null && pool.Count < POOL_SIZE)
        {
            source = CreateSource();
            pool.Add(source);
        }
        // Example with four busy sources and index 0: source 0 is cut off and reused, and the
        // index moves to 1.
        if (source == null)
        {
            int index = m_PoolIndices[group];
            source = pool[index];
            m_PoolIndices[group] = (index + 1) % POOL_SIZE;
        }
        return source;
    }

    private AudioSource CreateSource()
    {
        AudioSource source = gameObject.AddComponent<AudioSource>();
        source.playOnAwake = false;
        return source;
    }

    private static bool IsPlaying(AudioSource source, AudioClip clip)
    {
        // The first test also rejects a destroyed source, through Unity's object truthiness.
        return source && source.isPlaying && source.clip == clip;
    }
}
