/// <summary>
/// Four cart kinds numbered 0 to 3 in declared order, with BAG as the default.
/// </summary>
public enum CartType
{
    BAG,
    CART_CHILD,
    CART,
    LIFTER
}
