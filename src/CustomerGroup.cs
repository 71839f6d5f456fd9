// NOTE: Ordered by the market level that unlocks the group; the number names strings and sprites
// ("customer_group_<n>", "names_customer_t<n>_male").
public enum CustomerGroup
{
    ECO = 0,
    SENIOR = 1,
    TEENY = 2,
    SPORTY = 3,
    JUNIOR = 4,
    BUSY = 5,
    NEEDY = 6,
    HIPSTER = 7,
    SNOB = 8,
    GOURMET = 9,
    SMART = 10,
    UPPERCLASS = 11
}
