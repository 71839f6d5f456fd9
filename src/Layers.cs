// NOTE: The physics layers of the game's objects (Unity's built-in ones below 8). Scene and prefab objects carry these
// numbers: the ground, the environment's structures and toys are told apart by them.
public static class Layers
{
    public const int IGNORE_RAYCAST = 2;
    public const int ELEMENT = 8;
    public const int GROUND = 9;
    public const int ENVIRONMENT_TOY = 10;
    public const int PARKING = 11;
    public const int SUPPLIER = 12;
    public const int COMPACTOR = 13;
    public const int STAFF_ROOM = 14;

    public static int GetMask(params int[] layers)
    {
        int mask = 0;
        foreach (int layer in layers)
        {
            mask |= 1 << layer;
        }
        return mask;
    }
}
