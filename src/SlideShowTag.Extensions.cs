/// <summary>
/// Stores whether each slideshow is shown as a boolean option keyed SLIDESHOW_ plus the tag name,
/// defaulting to shown when never set.
/// </summary>
public static class SlideShowExtensions
{
    public static bool IsActive(this SlideShowTag type)
    {
        return Options.GetInstance().GetBool(type.GetKey(), true);
    }

    public static void SetActive(this SlideShowTag type, bool active)
    {
        Options.GetInstance().SetBool(type.GetKey(), active, Option.NONE);
    }

    private static string GetKey(this SlideShowTag type)
    {
        return $"SLIDESHOW_{type}";
    }
}
