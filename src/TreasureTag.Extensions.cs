/// <summary>
/// Gives each treasure kind its reward and relative frequency. SMALL pays 25 money at weight 1,
/// MEDIUM 50 money at 0.4, CHEST 100 money at 0.2, and COIN one coin at 0.1. Any other kind yields
/// zero money with weight 1.
/// </summary>
public static class TreasureTagExtensions
{
    public static Quantity GetQuantity(this TreasureTag type)
    {
        switch (type)
        {
            case TreasureTag.SMALL:
                return new Quantity(Currency.MONEY, 25);
            case TreasureTag.MEDIUM:
                return new Quantity(Currency.MONEY, 50);
            case TreasureTag.CHEST:
                return new Quantity(Currency.MONEY, 100);
            case TreasureTag.COIN:
                return new Quantity(Currency.COINS, 1);
        }

        return new Quantity(Currency.MONEY, 0);
    }

    public static float GetFrequency(this TreasureTag type)
    {
        switch (type)
        {
            case TreasureTag.SMALL:
                return 1f;
            case TreasureTag.MEDIUM:
                return 0.4f;
            case TreasureTag.CHEST:
                return 0.2f;
            case TreasureTag.COIN:
                return 0.1f;
        }

        return 1f;
    }
}
