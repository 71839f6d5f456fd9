// NOTE: Numbered from 0 (the cheat picks one by number); EasterEggTagExtensions gives the taps each one needs.
public enum EasterEggTag
{
    LUKAS_CART,
    PROJECT_TEAM_CUSTOMERS
}
