using UnityEngine;

public static class VectorExtensions
{
    // NOTE: Between the map (x, y on the ground) and the world (x, z on the ground, y up).
    public static Vector3 SwitchYZ(this Vector3 vector)
    {
        return new Vector3(vector.x, vector.z, vector.y);
    }

    public static Vector3 SwitchYZ(this Vector2 vector)
    {
        return new Vector3(vector.x, 0f, vector.y);
    }

    public static Vector3 Round(this Vector3 vector)
    {
        return new Vector3(Mathf.Round(vector.x), Mathf.Round(vector.y), Mathf.Round(vector.z));
    }

    // NOTE: x and y swapped: the offset of a part once its element is flipped.
    public static Vector2 Invert(this Vector2 vector)
    {
        return new Vector2(vector.y, vector.x);
    }
}
