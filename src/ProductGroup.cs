/// <summary>
/// Product groups numbered 1 to 16, with NONE as 0; the number feeds Product IDs and hashes.
/// </summary>
public enum ProductGroup
{
    NONE = 0,
    FRUITS_AND_VEGETABLES = 1,
    FLOWERS = 2,
    BACKERY = 3,
    NUTRIENTS = 4,
    DRINKS = 5,
    DAIRY = 6,
    SNACKS = 7,
    CANDIES = 8,
    FROZEN = 9,
    MEAT_AND_FISH = 10,
    CANNED = 11,
    COSMETICS = 12,
    BABY = 13,
    PET = 14,
    HOUSEHOLD = 15,
    CAMPAIGN = 16
}
