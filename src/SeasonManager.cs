using UnityEngine;

// NOTE: The season the market is shown in, kept in Options (SeasonTag.NONE, the summer look, until one is chosen).
// Apply shows on each seasonal object the children named after the current season and hides those named after another.
public class SeasonManager
{
    private const string OPTION_SEASON = "Season";

    public SeasonTag CurrentSeason
    {
        get { return (SeasonTag)Options.GetInstance().GetInt(OPTION_SEASON, (int)SeasonTag.NONE); }
        set { Options.GetInstance().SetInt(OPTION_SEASON, (int)value); }
    }

    public void Apply(GameObject[] seasonalObjects)
    {
        if (seasonalObjects == null)
        {
            return;
        }

        SeasonTag season = CurrentSeason;
        string[] names = System.Enum.GetNames(typeof(SeasonTag));
        foreach (GameObject seasonalObject in seasonalObjects)
        {
            if (seasonalObject == null)
            {
                continue;
            }
            foreach (Transform child in seasonalObject.transform)
            {
                string childName = child.name.ToUpper();
                if (System.Array.IndexOf(names, childName) >= 0)
                {
                    child.gameObject.SetActive(childName == season.ToString());
                }
            }
        }
    }
}
