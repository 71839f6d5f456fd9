/// <summary>
/// Assigns each customer group a market level and an age bucket through two switch tables. Groups
/// missing from the market table get level 0, while groups missing from the age table fall into the
/// middle bucket 1.
/// </summary>
public static class CustomerGroupExtensions
{
    public static int GetMarketLevel(this CustomerGroup type)
    {
        switch (type)
        {
            case CustomerGroup.ECO:
            case CustomerGroup.SENIOR:
                // The listed groups spread over levels 1 to 6, with two or three groups on most
                // levels and only UPPERCLASS on 6.
                return 1;
            case CustomerGroup.TEENY:
            case CustomerGroup.SPORTY:
                return 2;
            case CustomerGroup.JUNIOR:
            case CustomerGroup.BUSY:
                return 3;
            case CustomerGroup.NEEDY:
            case CustomerGroup.HIPSTER:
            case CustomerGroup.SNOB:
                return 4;
            case CustomerGroup.GOURMET:
            case CustomerGroup.SMART:
                return 5;
            case CustomerGroup.UPPERCLASS:
                return 6;
            default:
                return 0;
        }
    }

    public static int GetAgeGroup(this CustomerGroup type)
    {
        switch(type)
        {
            case CustomerGroup.TEENY:
            case CustomerGroup.JUNIOR:
            case CustomerGroup.SMART:
                // Buckets are 0, 1 and 2, and SENIOR is the only group in bucket 2.
                return 0;
            case CustomerGroup.ECO:
            case CustomerGroup.SPORTY:
            case CustomerGroup.NEEDY:
            case CustomerGroup.HIPSTER:
            case CustomerGroup.SNOB:
            case CustomerGroup.UPPERCLASS:
            case CustomerGroup.GOURMET:
            case CustomerGroup.BUSY:
                return 1;
            case CustomerGroup.SENIOR:
                return 2;
            default:
                return 1;
        }
    }
}
