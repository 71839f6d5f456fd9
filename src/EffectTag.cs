// NOTE: The prefab is Prefabs/Effects/effect_<name in lower case>; ACTIVATE_BOOSTER_1..3 must stay consecutive
// (BoosterType 1..3 picks them by arithmetic).
public enum EffectTag
{
    CLEAN_UP,
    CASH_IN,
    NEW_CONTENT_ELEMENT,
    NEW_CONTENT_ITEM,
    NEW_CONTENT_UPGRADE,
    FLOWERS,
    LEAVES,
    SNOW,
    RAIN,
    CLOWNS,
    BALLONS,
    BUBBLES,
    CONFETTI,
    EXHAUST,
    DRAG_ITEM,
    BAKE_SMOKE,
    SLOT_MACHINE_ITEM,
    SLOT_MACHINE_LEVER,
    ACTIVATE_BOOSTER_1,
    ACTIVATE_BOOSTER_2,
    ACTIVATE_BOOSTER_3
}
