// NOTE: The channel a sound plays on; a SoundTag belongs to the group whose name is its prefix (SoundExtensions).
// MUSIC follows the music switch, every other group the sound switch.
public enum SoundGroup
{
    MUSIC,
    AMBIENT,
    FX,
    VOICE,
    OBJECT
}
