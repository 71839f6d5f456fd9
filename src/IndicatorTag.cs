// NOTE: The overhead indicators of elements and actors; the icon is Textures/UI/ui_icon_indicator_<name in lower case>.
public enum IndicatorTag
{
    NONE,
    NEW,
    CASH_UP,
    FILL_UP,
    BAKE_UP,
    COMPACT_UP,
    ADD_TO_CART,
    EMOTICON_POSITIVE,
    EMOTICON_NEGATIVE,
    EMOTICON_RUBBISH,
    EMOTICON_DECOR,
    EMOTICON_FRESH_PRODUCT,
    EMOTICON_DISGUST,
    EMOTICON_PRODUCT,
    EMOTICON_CART,
    EMOTICON_IMPULSIVE_BUY,
    EMOTICON_SHOPPING_ASSIST,
    CHECK_NORTH_EAST,
    CLOSE_NORTH_EAST
}
