/// <summary>
/// Maps a sound to the first SoundGroup whose name followed by an underscore starts its upper-cased
/// tag name, falling back to FX.
/// </summary>
public static class SoundExtensions
{
    public static SoundGroup GetSoundGroup(this SoundTag sound)
    {
        var str  = sound.ToString().ToUpper();
        var all = (SoundGroup[])System.Enum.GetValues(typeof(SoundGroup));
        foreach (var type in all)
        {
            if (str.StartsWith(type + "_"))
            {
                return type;
            }
        }

        return SoundGroup.FX;
    }
}
