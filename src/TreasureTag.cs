// NOTE: Numbers matter: the sprite is Textures/Events/Treasure_<number + 1>.
public enum TreasureTag
{
    SMALL = 0,
    MEDIUM = 1,
    CHEST = 2,
    COIN = 3
}
