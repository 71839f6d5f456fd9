/*
 * Holds the game's resource paths and string keys as constants and gives one shared instance,
 * created on first use, that loads assets through Unity's Resources API. It caches the color
 * table, slide shows and per-customer-group name lists on first request. Localized strings come
 * from one XML document per language: GetString asks GetTextAsset for a language's document (a
 * downloaded file under persistentDataPath/translations, else the bundled Strings asset) and
 * GetStringFromXML for the key. When a key is missing, GetString steps through the other languages
 * in enum order. ResetXMLDocument empties the document caches so later lookups read the files
 * again.
 */
using SimpleJSON;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using UnityEngine;

/// <summary>
/// Resource Manager
/// Provides accessor methods to manage resources like strings, images, prefabs,...
/// </summary>
public class ResourceManager
{
    // Usefull string dividers
    public const string DIVIDER_FILENAME = @"_";
    public const string DIVIDER_DIRECTORY = @"/";
    public const char DIVIDER_CSV = ',';
    /// <summary>
    /// Both char dividers are meant for string.Split; GetNames splits each localized name list on
    /// DIVIDER_NAMES, so a value like "Anna;Ben" yields the two entries "Anna" and "Ben".
    /// </summary>
    public const char DIVIDER_NAMES = ';';

    // Global data filenames
    public const string FILE_NAME_EANS = "eans";
    /// <summary>
    /// These base names carry no directory or extension, so a full path has to be built around them
    /// by whoever uses them.
    /// </summary>
    public const string FILE_NAME_MARKET = "market";
    public const string FILE_NAME_ACHIEVABLES = "achievables";
    public const string FILE_NAME_STATISTICS = "statistics";

    // Remote resource paths
    public const string DIRECTORY_DATA = @"data/";
    /// <summary>
    /// Both remote folders end in a slash so a name can be appended directly, e.g. DIRECTORY_DATA +
    /// FILE_NAME_MARKET gives "data/market".
    /// </summary>
    public const string DIRECTORY_IMAGES = @"images/";

    // Local resource paths
    public const string DIRECTORY_PREFABS = "Prefabs/";
    /// <summary>
    /// Local paths are relative to a Resources folder and have no file extension, which is the form
    /// Resources.Load in GetResource expects.
    /// </summary>
    public const string DIRECTORY_STRINGS = @"Strings/";
    public const string DIRECTORY_SCRIPTABLES = @"Scriptables/";
    public const string DIRECTORY_TEXTURES = @"Textures/";
    public const string DIRECTORY_MATERIALS = @"Materials/";
    /// <summary>
    /// Unlike the other folder constants this one has no trailing slash, so appending a name to it
    /// needs its own DIVIDER_DIRECTORY.
    /// </summary>
    public const string DIRECTORY_SHOPPINGCARTS = @"Prefabs/ShoppingCarts";
    public const string DIRECTORY_SOUNDS = @"Sounds/";
    public const string DIRECTORY_ANIMATORS = @"Animators/";

    // Prefab folders
    public const string PREFAB_UI = @"Prefabs/UI/";
    /// <summary>
    /// The folder constants end in a slash for appending a prefab name; the shopping list item
    /// entry is already a complete path that GetPrefab can load as it stands.
    /// </summary>
    public const string PREFAB_UI_SHOPPING_LIST_ITEM = @"Prefabs/UI/UIShoppingListItem";
    public const string PREFAB_ACTORS = @"Prefabs/Actors/";
    public const string PREFAB_EFFECTS = @"Prefabs/Effects/";
    public const string PREFAB_ENVIRONMENTS = @"Prefabs/Environments/";
    public const string PREFAB_VEHICLES = @"Prefabs/Vehicles/";
    public const string PREFAB_EVENTS = @"Prefabs/Events/";
    public const string PREFAB_SLIDESHOWS = @"Prefabs/SlideShows/";

    // Prefabs
    public const string PREFAB_LOADING = @"Prefabs/Loading";
    public const string PREFAB_GROUND = @"Prefabs/Ground";
    public const string PREFAB_WALL = @"Prefabs/Wall";
    public const string PREFAB_ELEMENT = @"Prefabs/Element";
    public const string PREFAB_ACTOR = @"Prefabs/Actor";
    public const string PREFAB_GAV4 = @"Prefabs/GAv4";
    /// <summary>
    /// PREFAB_VEHICLE ends in an underscore and names no prefab by itself; it only resolves after a
    /// suffix is appended to it.
    /// </summary>
    public const string PREFAB_VEHICLE = @"Prefabs/Vehicles/Vehicle_";
    public const string PREFAB_TREASURE = @"Prefabs/Events/Treasure";
    public const string PREFAB_DIALOG_COMPONENT_EDIT_TEXT = @"Prefabs/UI/UIDialogComponentEditText";
    public const string PREFAB_DIALOG_COMPONENT_MULTI_CHOICE = @"Prefabs/UI/UIDialogComponentMultiChoice";

    // Scriptables
    public const string SCRIPTABLE_SPRITE_LAYERS = @"Scriptables/SpriteLayers/";
    /// <summary>
    /// Entries ending in a slash are folders, suited to GetResources (Resources.LoadAll); the
    /// entries without one name single assets for GetScriptable.
    /// </summary>
    public const string SCRIPTABLE_ENDPOINTS = @"Scriptables/Endpoints/";
    /// <summary>
    /// The animator path points into the Animators folder even though it sits among the scriptable
    /// paths.
    /// </summary>
    public const string ANIMATOR_CARSTATION_M3 = @"Animators/Cartstation_m3";
    /// <summary>
    /// GetColor and GetSlideShow load the Colors and SlideShows assets from these exact paths; if
    /// either asset is missing there, their first call fails when it reads .Data.
    /// </summary>
    public const string SCRIPTABLE_COLORS = @"Scriptables/Colors";
    public const string SCRIPTABLE_SLIDESHOWS = @"Scriptables/SlideShows";
    public const string SCRIPTABLE_PRODUCTS = @"Scriptables/Products";
    public const string SCRIPTABLE_SHELVES = @"Scriptables/Shelves";
    public const string SCRIPTABLE_CHECKOUTS = @"Scriptables/Checkouts";
    public const string SCRIPTABLE_BAKING_STATIONS = @"Scriptables/BakingStations";
    public const string SCRIPTABLE_CART_STATIONS = @"Scriptables/CartStations";
    public const string SCRIPTABLE_CARTS = @"Scriptables/Carts";
    public const string SCRIPTABLE_PARKINGS = @"Scriptables/Parkings";
    public const string SCRIPTABLE_SUPPLIERS = @"Scriptables/Suppliers";
    public const string SCRIPTABLE_COMPACTORS = @"Scriptables/Compactors";
    public const string SCRIPTABLE_STAFF_ROOMS = @"Scriptables/StaffRooms";
    public const string SCRIPTABLE_ADVERTISEMENTS = @"Scriptables/Advertisements";
    public const string SCRIPTABLE_RUBBISH = @"Scriptables/Rubbish";
    public const string SCRIPTABLE_DECORS = @"Scriptables/Decors";
    public const string SCRIPTABLE_CUSTOMERS = @"Scriptables/Customers";
    public const string SCRIPTABLE_STAFF = @"Scriptables/Staffs";
    public const string SCRIPTABLE_PUGS = @"Scriptables/Pugs";
    public const string SCRIPTABLE_CLOWNS = @"Scriptables/Clowns";
    public const string SCRIPTABLE_BOOSTER = @"Scriptables/Booster";
    public const string SCRIPTABLE_MARKETS = @"Scriptables/Markets";
    public const string SCRIPTABLE_HELP = @"Scriptables/Help";
    public const string SCRIPTABLE_EANS = @"Scriptables/EANs";
    public const string SCRIPTABLE_TROPHIES = @"Scriptables/Trophies";
    public const string SCRIPTABLE_QUESTS = @"Scriptables/Quests";
    public const string SCRIPTABLE_TUTORIAL_QUESTS = @"Scriptables/TutorialQuests";
    public const string SCRIPTABLE_SEASONS = @"Scriptables/Seasons";
    public const string SCRIPTABLE_PRESENT = @"Scriptables/Presents";

    // Texture folders
    public const string TEXTURE_DEBUG = @"Textures/Debug/";
    public const string TEXTURE_PRODUCTS = @"Textures/Products/";
    public const string TEXTURE_ELEMENTS = @"Textures/Elements/";
    public const string TEXTURE_DECOR = @"Textures/Elements/Decor/";
    public const string TEXTURE_CHECKOUT = @"Textures/Elements/Checkout/";
    public const string TEXTURE_PARKING = @"Textures/Elements/Parking/";
    /// <summary>
    /// The {0} placeholder is filled with string.Format, e.g. string.Format(TEXTURE_PRODUCTS_GROUP,
    /// 5) gives "Textures/Products/Group_5/".
    /// </summary>
    public const string TEXTURE_PRODUCTS_GROUP = @"Textures/Products/Group_{0}/";
    public const string TEXTURE_CARTS = @"Textures/Carts/";
    public const string TEXTURE_CARTCONTENT = @"Textures/CartContents/";
    public const string TEXTURE_ACHIEVABLES = @"Textures/Achievables/";
    public const string TEXTURE_EVENTS = @"Textures/Events/";
    public const string TEXTURE_BAKING = @"Textures/Baking/";
    public const string TEXTURE_SHOPPINGCARTS = @"Textures/ShoppingCarts/";
    public const string TEXTURE_SPLASH = @"Textures/Splash/";

    // Splash screens
    public const string TEXTURE_SPLASH_SUFFIX_4_3 = @"/splash_4_3";
    /// <summary>
    /// Each splash suffix begins with a slash, so it goes after a path segment that ends without
    /// one.
    /// </summary>
    public const string TEXTURE_SPLASH_SUFFIX_16_9 = @"/splash_16_9";
    public const string TEXTURE_SPLASH_SUFFIX_16_10 = @"/splash_16_10";

    // UI icons
    public const string TEXTURE_UI = @"Textures/UI/";
    public const string TEXTURE_UI_FLAGS = @"Textures/UI/Flags/";
    public const string TEXTURE_UI_ICON = @"Textures/UI/ui_icon_";
    /// <summary>
    /// Constants with {0} are completed with string.Format; those ending in an underscore are
    /// completed by appending a suffix; the rest are full asset paths.
    /// </summary>
    public const string TEXTURE_UI_CODE_HUNTER_PRODUCTS = @"Textures/UI/CodeHunter/ui_product_{0}";
    public const string TEXTURE_UI_ICON_PRODUCT_GROUP = @"Textures/UI/ui_icon_product_group_";
    public const string TEXTURE_UI_ICON_CURRENCY = @"Textures/UI/ui_icon_currency_";
    /// <summary>
    /// This is the TEXTURE_UI_ICON_CURRENCY prefix with a fixed suffix, so it names the same asset
    /// as TEXTURE_UI_ICON_CURRENCY + "10".
    /// </summary>
    public const string TEXTURE_UI_ICON_BOOSTER = @"Textures/UI/ui_icon_currency_10";
    public const string TEXTURE_UI_ICON_PRESENT = @"Textures/UI/ui_icon_present_";
    public const string TEXTURE_UI_ICON_INDICATOR = @"Textures/UI/ui_icon_indicator_";
    public const string TEXTURE_UI_ICON_INDICATOR_EMOTICON = @"Textures/UI/ui_icon_indicator_emoticon";
    public const string TEXTURE_UI_ICON_SUCCESS = @"Textures/UI/ui_icon_success";
    public const string TEXTURE_UI_ICON_FAILED = @"Textures/UI/ui_icon_failed";
    public const string TEXTURE_UI_ICON_ONHOLD = @"Textures/UI/ui_icon_onhold";
    public const string TEXTURE_UI_ICON_TROPHY = @"Textures/UI/ui_icon_trophy";
    public const string TEXTURE_UI_ICON_KEYS = @"Textures/UI/ui_icon_keys";
    public const string TEXTURE_UI_ICON_PRICING = @"Textures/UI/ui_icon_pricing_";
    public const string TEXTURE_UI_ICON_CASH = @"Textures/UI/ui_icon_cash_";
    public const string TEXTURE_UI_ICON_PREF_TIDINESS = @"Textures/UI/ui_icon_tidiness";
    public const string TEXTURE_UI_ICON_PREF_SWIFTNESS = @"Textures/UI/ui_icon_swiftness";
    public const string TEXTURE_UI_ICON_PREF_DECORATION = @"Textures/UI/ui_icon_decoration";
    public const string TEXTURE_UI_ICON_PREF_FRESHNESS = @"Textures/UI/ui_icon_freshness";
    public const string TEXTURE_UI_ICON_CUSTOMER_AGE_GROUP = @"Textures/UI/ui_icon_age_group_";
    public const string TEXTURE_UI_ICON_SPECIAL_EVENT = @"Textures/UI/ui_icon_special_event_{0}";
    public const string TEXTURE_UI_ICON_STAR = @"Textures/UI/ui_icon_star";
    public const string TEXTURE_UI_ICON_MALE = @"Textures/UI/ui_icon_male";
    public const string TEXTURE_UI_ICON_FEMALE = @"Textures/UI/ui_icon_female";
    public const string TEXTURE_UI_ICON_STAR_EMPTY = @"Textures/UI/ui_icon_star_empty";
    /// <summary>
    /// Resources paths must match asset names exactly, spelling included; a path that matches no
    /// asset makes Resources.Load return null rather than throw.
    /// </summary>
    public const string TEXTURE_UI_ICON_TOMBOLA_TICKET = @"Textures/UI/ui_icon_tobola_tickets";
    public const string TEXTURE_UI_ICON_TREASURE = @"Textures/UI/ui_icon_Treasure_";
    public const string TEXTURE_UI_CUSTOMER_GROUP = @"Textures/UI/ui_customer_group_";
    public const string TEXTURE_UI_AVATAR = @"Textures/UI/ui_avatar_";
    public const string TEXTURE_UI_INVENTORY_TOGGLE = @"Textures/UI/ui_icon_inventory_toggle_";

    // UI buttons
    public const string TEXTURE_UI_BUTTON_ACTION_APPLY = @"Textures/UI/ui_btn_action_apply";
    public const string TEXTURE_UI_BUTTON_ACTION_CANCEL = @"Textures/UI/ui_btn_action_cancel";
    public const string TEXTURE_UI_BUTTON_ACTION_CONSTRUCTION_MODE = @"Textures/UI/ui_btn_action_construction_mode";
    public const string TEXTURE_UI_BUTTON_ACTION_DELETE = @"Textures/UI/ui_btn_action_delete";
    public const string TEXTURE_UI_BUTTON_ACTION_DONATE = @"Textures/UI/ui_btn_action_donate";
    public const string TEXTURE_UI_BUTTON_ACTION_REFRESH = @"Textures/UI/ui_btn_action_refresh";
    public const string TEXTURE_UI_BUTTON_ACTION_ROTATE = @"Textures/UI/ui_btn_action_rotate";
    public const string TEXTURE_UI_BUTTON_ACTION_SELL = @"Textures/UI/ui_btn_action_sell";
    public const string TEXTURE_UI_BUTTON_ACTION_BAKE_UP = @"Textures/UI/ui_btn_action_bake_up";
    public const string TEXTURE_UI_BUTTON_ACTION_COMPACT_UP = @"Textures/UI/ui_btn_action_compact_up";
    public const string TEXTURE_UI_BUTTON_ACTION_FILL_UP = @"Textures/UI/ui_btn_action_fill_up";
    public const string TEXTURE_UI_BUTTON_ACTION_CLEAN_UP = @"Textures/UI/ui_btn_action_clean_up";
    public const string TEXTURE_UI_BUTTON_ACTION_CASH_UP = @"Textures/UI/ui_btn_action_cash_up";
    public const string TEXTURE_UI_BUTTON_ACTION_UPGRADE = @"Textures/UI/ui_btn_action_upgrade";
    /// <summary>
    /// Like the other underscore-ended entries, this prefix only names a button texture after a
    /// suffix is appended.
    /// </summary>
    public const string TEXTURE_UI_BUTTON_ACTION_PRODUCT_GROUP = @"Textures/UI/ui_btn_action_product_group_";

    // Dialog icons
    public const string TEXTURE_DIALOG_ICON_EXCLAMATION = @"Textures/UI/ui_icon_dialog_exclamation";
    public const string TEXTURE_DIALOG_ICON_QUEST = @"Textures/UI/ui_icon_dialog_quest";
    public const string TEXTURE_DIALOG_ICON_QUESTION = @"Textures/UI/ui_icon_dialog_question";
    public const string TEXTURE_DIALOG_ICON_STARS = @"Textures/UI/ui_icon_dialog_stars";
    public const string TEXTURE_DIALOG_ICON_TROPHY = @"Textures/UI/ui_icon_dialog_trophy";
    public const string TEXTURE_DIALOG_ICON_BAKING = @"Textures/UI/ui_icon_dialog_baking";
    public const string TEXTURE_DIALOG_ICON_LUKAS_SAD = @"Textures/UI/ui_icon_dialog_lukas_sad";
    public const string TEXTURE_DIALOG_ICON_WASTEPRESS = @"Textures/UI/ui_icon_dialog_wastepress";
    /// <summary>
    /// The cardbox icon lives in the UI texture folder, not under Events or Elements.
    /// </summary>
    public const string TEXTURE_ICON_CARDBOX = @"Textures/UI/ui_icon_cardbox";

    // Overhead icon for rubbish-events
    public const string TEXTURE_EVENTS_SCREEN_POLLUTION_FLAKE = @"Textures/Events/Swipe_flake_";
    public const string TEXTURE_EVENTS_SCREEN_POLLUTION_CONFETTI = @"Textures/Events/Swipe_confetti_";
    public const string TEXTURE_EVENTS_SCREEN_POLLUTION_LEAVE = @"Textures/Events/Swipe_leaf_";
    /// <summary>
    /// All four pollution entries are prefixes that need a suffix appended before they resolve to a
    /// texture.
    /// </summary>
    public const string TEXTURE_EVENTS_SCREEN_POLLUTION_BG = @"Textures/Events/Swipe_bg_";

    // Special efects
    public const string TEXTURE_EVENTS_TREASURE = @"Textures/Events/Treasure_";

    // Bakingevent textures
    public const string TEXTURE_BAKING_OVEN_DOOR_CLOSED = @"Textures/Baking/Baking_oven_door_closed";
    public const string TEXTURE_BAKING_OVEN_DOOR_OPENED = @"Textures/Baking/Baking_oven_door_opened";
    /// <summary>
    /// The door entries are complete paths, while the lamp entry is a prefix completed by an
    /// appended suffix.
    /// </summary>
    public const string TEXTURE_BAKING_OVEN_LAMP = @"Textures/Baking/Baking_oven_lamp_";

    // Gizmos
    public const string TEXTURE_ACTOR_GIZMOS = @"Textures/Debug/ActorGizmos";
    public const string TEXTURE_WARNING = @"Textures/Debug/Warning";

    // Materials
    public const string MATERIAL_SPRITE_BACKGROUND = @"Materials/SpriteBackground";
    /// <summary>
    /// Both materials load through GetMaterial, which returns null if the asset is absent.
    /// </summary>
    public const string MATERIAL_SPRITE_OVERLAY = @"Materials/SpriteOverlay";

    // Sounds
    public const string SOUNDS_AUDIO_MIXER = @"Sounds/AudioMixer";

    // Color mappings
    public const string COLOR_PRIMARY_DARKEST = "primary_darkest";
    /// <summary>
    /// These color names are keys passed to GetColor, which looks them up in the cached Colors data
    /// loaded from SCRIPTABLE_COLORS.
    /// </summary>
    public const string COLOR_PRIMARY_VERY_DARK = "primary_very_dark";
    public const string COLOR_PRIMARY_DARK = "primary_dark";
    public const string COLOR_PRIMARY_NORMAL = "primary_normal";
    public const string COLOR_PRIMARY_PRESSED = "primary_pressed";
    public const string COLOR_PRIMARY_LIGHT = "primary_light";
    public const string COLOR_PRIMARY_VERY_LIGHT = "primary_very_light";

    public const string COLOR_SECONDARY_NORMAL = "secondary_normal";
    public const string COLOR_SECONDARY_PRESSED = "secondary_pressed";
    public const string COLOR_SECONDARY_LIGHT = "secondary_light";

    public const string COLOR_TERTIARY_DARK = "tertiary_dark";
    public const string COLOR_TERTIARY_NORMAL = "tertiary_normal";
    public const string COLOR_TERTIARY_PRESSED = "tertiary_pressed";

    public const string COLOR_SIGNAL_POSITIVE = "signal_positive";
    public const string COLOR_SIGNAL_NEGATIVE = "signal_negative";

    public const string COLOR_PROGRESS_START = "progress_start";
    public const string COLOR_PROGRESS_CENTER = "progress_center";
    public const string COLOR_PROGRESS_END = "progress_end";

    /// <summary>
    /// This key ends in an underscore and needs a suffix appended before GetColor can find it.
    /// </summary>
    public const string COLOR_MARKET_GROUND = "market_ground_level_";

    /// <summary>
    /// The season key is completed with string.Format, e.g. a season value of 2 gives
    /// "season_2_primary".
    /// </summary>
    public const string COLOR_SEASON_PRIMARY = "season_{0}_primary";

    // String mappings
    public const string STRING_UNITS_MIO_SHORT = "units_million_short";
    /// <summary>
    /// GetNames formats these with the integer value of each CustomerGroup, so group value 2 gives
    /// "names_customer_t2_male" and "names_customer_t2_female".
    /// </summary>
    public const string STRING_NAMES_CUSTOMER_MALE = "names_customer_t{0}_male";
    public const string STRING_NAMES_CUSTOMER_FEMALE = "names_customer_t{0}_female";
    /// <summary>
    /// Both group keys end in an underscore and need a suffix appended to form a full string key.
    /// </summary>
    public const string STRING_PRODUCT_GROUP = "product_group_";
    public const string STRING_CUSTOMER_GROUP = "customer_group_";

    // UI string mappings
    public const string STRING_UI_MAIN_MENU_TAB_TITLE = "ui_main_menu_tab_";
    /// <summary>
    /// The UI keys below are lookup keys into the localized XML documents; GetString finds them as
    /// the name attribute of a string element.
    /// </summary>
    public const string STRING_UI_COUNTRY = "ui_country";
    public const string STRING_UI_MAIN_MENUE_QUESTS_DAILY_TITLE = "ui_main_menu_quests_daily_title";
    public const string STRING_UI_MAIN_MENUE_QUESTS_REWARD = "ui_main_menu_quests_reward";
    public const string STRING_UI_MAIN_MENUE_QUESTS_COLLECT_REWARD = "ui_main_menu_quests_collect_reward";
    public const string STRING_UI_MAIN_MENUE_QUESTS_ALREADY_DONE = "ui_main_menu_quests_already_done";
    public const string STRING_UI_MAIN_MENUE_QUESTS_GOT = "ui_main_menu_quests_got";
    public const string STRING_UI_MAIN_MENUE_QUESTS_TUTORIAL = "ui_main_menu_quests_tutorial_title";
    /// <summary>
    /// The menu keys use the spelling "menu" while the constant names use "MENUE"; only the string
    /// value matters for lookup.
    /// </summary>
    public const string STRING_UI_MAIN_MENUE_MORE_GOOGLE_ANALYTICS = "ui_main_menu_more_google_analytics";
    public const string STRING_UI_MAIN_MENUE_MORE_ADJUST_TRACKING = "ui_main_menu_more_adjust_tracking";
    public const string STRING_UI_MAIN_MENUE_LEADERBOARD_LABEL = "ui_main_menu_leaderboard_label";

    public const string STRING_UI_INVENTORY_MENU_TITLE = "ui_inventory_menu_title";
    /// <summary>
    /// The toggle key and the toggle icon path (TEXTURE_UI_INVENTORY_TOGGLE) are both prefixes that
    /// need a suffix appended.
    /// </summary>
    public const string STRING_UI_INVENTORY_MENU_TOGGLE = "ui_inventory_toggle_";
    public const string STRING_UI_INVENTORY_CONDITION = "ui_inventory_condition";
    public const string STRING_UI_INVENTORY_UPGRADE_REQUIREMENT = "ui_inventory_upgrade_requirement";
    public const string STRING_UI_INVENTORY_PURCHASE = "ui_inventory_purchase";
    public const string STRING_UI_INVENTORY_ITEM_STRUCTURE_TITLE = "ui_inventory_item_structure_title_";
    public const string STRING_UI_INVENTORY_ITEM_STRUCTURE_MESSAGE = "ui_inventory_item_structure_message_";
    public const string STRING_UI_INVENTORY_ITEM_DECOR_TITLE = "ui_inventory_item_title_";
    public const string STRING_UI_INVENTORY_ITEM_DECOR_MESSAGE = "ui_inventory_item_message_";
    public const string STRING_UI_INVENTORY_ITEM_BOOSTER_TITLE = "ui_inventory_item_booster_title_";
    public const string STRING_UI_INVENTORY_ITEM_BOOSTER_MESSAGE = "ui_inventory_item_booster_message_";

    public const string STRING_UI_CUSTOMER_MENU_TITLE = "ui_customer_menu";
    public const string STRING_UI_CUSTOMER_MENU_HAPPINESS = "ui_customer_menu_happiness";
    public const string STRING_UI_CUSTOMER_MENU_PREFERENCES = "ui_customer_menu_preferences";
    public const string STRING_UI_CUSTOMER_MENU_SHOPPING_LIST = "ui_customer_menu_shopping_list";
    public const string STRING_UI_CUSTOMER_GAG = "ui_customer_gag";
    public const string STRING_UI_MARKET_MENU_HEADER = "ui_market_menu_header";
    public const string STRING_UI_MARKET_MENU_BTN_SCAN = "ui_market_menu_btn_scan";
    public const string STRING_UI_MARKET_MENU_BTN_SCAN_DISABLED = "ui_market_menu_btn_scan_disabled";
    public const string STRING_UI_MARKET_MENU_BTN_SCAN_DISABLED_MIN = "ui_market_menu_btn_scan_disabled_min";
    public const string STRING_UI_MARKET_MENU_BTN_SCAN_DISABLED_SEC = "ui_market_menu_btn_scan_disabled_sec";
    public const string STRING_UI_MARKET_MENU_BTN_SLOT = "ui_market_menu_btn_game";
    public const string STRING_UI_MARKET_MENU_BTN_SLOT_DISABLED = "ui_market_menu_btn_game_disabled";
    public const string STRING_UI_PRODUCT_PAGER_HEADER = "ui_product_pager_header";
    public const string STRING_UI_PRODUCT_PAGER_DESCRIPTION = "ui_product_pager_description";
    public const string STRING_UI_PRODUCT_PAGER_SEARCH = "ui_product_pager_search";
    public const string STRING_UI_PRODUCT_PAGER_BTN_DISABLED = "ui_product_pager_btn_disabled";
    public const string STRING_UI_PRODUCT_PAGER_BTN_ENABLED = "ui_product_pager_btn_enabled";
    public const string STRING_UI_BARCODE_INSTRUCTION = "ui_barcode_instruction";
    public const string STRING_UI_BARCODE_FIND_PRODUCT = "ui_barcode_find_product";
    public const string STRING_UI_SLOTMACHINE_HEADER = "ui_slotmachine_header";
    public const string STRING_UI_SLOTMACHINE_PREMIUMGOODS = "ui_slotmachine_premiumgoods";
    public const string STRING_UI_CHANGE_GOODS_HEADLINE = "ui_change_goods_headline";
    public const string STRING_UI_CHANGE_GOODS_TEXT = "ui_change_goods_text";
    public const string STRING_UI_CHANGE_GOODS_BUTTON_ACTIVE = "ui_change_goods_button_active";
    public const string STRING_UI_CHANGE_GOODS_BUTTON_INACTIVE = "ui_change_goods_button_inactive";
    public const string STRING_UI_CHANGE_GOODS_OVERVIEW = "ui_change_goods_overview";

    /// <summary>
    /// These condition keys use the main-menu prefix although they sit among the market UI keys.
    /// </summary>
    public const string STRING_CONDITION_PRODUCT_GROUP = "ui_main_menu_market_condition_product_groups";
    public const string STRING_CONDITION_STRUCTURES = "ui_main_menu_market_condition_structures";
    public const string STRING_CONDITION_GOODS = "ui_main_menu_market_condition_premium";

    public const string STRING_STATISTICS_CUSTOMER_TOTAL = "ui_main_menu_statistics_number_of_customers_total";
    public const string STRING_STATISTICS_CUSTOMER_CURRENT = "ui_main_menu_statistics_number_of_customers_current";

    // Dialog string mappings
    public const string STRING_DIALOG_RETURN_TO_MARKET_TITLE = "dialog_return_to_market_title";
    public const string STRING_DIALOG_RETURN_TO_MARKET_MESSAGE = "dialog_return_to_market_message";
    public const string STRING_DIALOG_ERROR_TITLE = "dialog_error_title";
    public const string STRING_DIALOG_BARCODE_ERROR_MESSAGE = "dialog_barcode_error_message";
    public const string STRING_DIALOG_SLOTMACHINE_ERROR_MESSAGE = "dialog_slotmachine_error_message";
    public const string STRING_DIALOG_EAN_ERROR_TITLE = "dialog_ean_error_title";
    public const string STRING_DIALOG_EAN_ERROR_MESSAGE = "dialog_ean_error_message";
    public const string STRING_DIALOG_SPECIAL_EVENT_RUNNING_TITLE = "dialog_error_special_event_running_title";
    public const string STRING_DIALOG_SPECIAL_EVENT_RUNNING_MESSAGE = "dialog_error_special_event_running_message";
    public const string STRING_DIALOG_BARCODEGAME_TITLE = "dialog_barcodegame_title";
    public const string STRING_DIALOG_BARCODEGAME_MESSAGE = "dialog_barcodegame_message";
    public const string STRING_DIALOG_BARCODEGAME_ERROR_TITLE = "dialog_barcodegame_error_title";
    public const string STRING_DIALOG_BARCODEGAME_ERROR_MESSAGE = "dialog_barcodegame_error_message";
    /// <summary>
    /// This constant has the same key as STRING_DIALOG_ERROR_TITLE, so both resolve to the same
    /// localized title.
    /// </summary>
    public const string STRING_DIALOG_BARCODEGAME_WRONG_PRODUCT_TITLE = "dialog_error_title";
    public const string STRING_DIALOG_BARCODEGAME_WRONG_PRODUCT_MESSAGE = "dialog_barcodegame_wrong_product_message";
    public const string STRING_DIALOG_PRODUCTSELECT_WRONG_PRODUCT_MESSAGE = "dialog_productselect_error_message";
    public const string STRING_DIALOG_WELCOME_TITLE = "dialog_welcome_title";
    public const string STRING_DIALOG_WELCOME_MESSAGE = "dialog_welcome_message";
    public const string STRING_DIALOG_WELCOME_BUTTON_OK = "dialog_welcome_button_ok";
    public const string STRING_DIALOG_WELCOME_BACK_TITLE = "dialog_welcome_back_title";
    public const string STRING_DIALOG_WELCOME_BACK_MESSAGE = "dialog_welcome_back_message";
    public const string STRING_DIALOG_WELCOME_BACK_BUTTON_OK = "dialog_welcome_back_button_ok";
    public const string STRING_DIALOG_EXIT_APP_TITLE = "dialog_exit_app_title";
    public const string STRING_DIALOG_EXIT_APP_MESSAGE = "dialog_exit_app_message";
    public const string STRING_DIALOG_MARKET_NAME_TITLE = "dialog_market_name_title";
    public const string STRING_DIALOG_MARKET_NAME_MESSAGE = "dialog_market_name_message";
    public const string STRING_DIALOG_MARKET_NAME_HINT = "dialog_market_name_hint";
    public const string STRING_DIALOG_MARKET_UPGRADE_TITLE = "dialog_market_upgrade_title";
    public const string STRING_DIALOG_MARKET_UPGRADE_MESSAGE = "dialog_market_upgrade_message";
    public const string STRING_DIALOG_MARKET_UPGRADE_SUFFIX = "dialog_market_upgrade_suffix_m";
    public const string STRING_DIALOG_MARKET_UPGRADE_BUTTON_OK = "dialog_market_upgrade_button_ok";
    /// <summary>
    /// Both upgrade text entries reuse UI keys; the second shares its key with
    /// STRING_UI_INVENTORY_UPGRADE_REQUIREMENT and so shows the same text.
    /// </summary>
    public const string STRING_DIALOG_MARKET_UPGRADE_TEXT_UPGRADE = "ui_main_menu_market_upgrade";
    public const string STRING_DIALOG_MARKET_UPGRADE_TEXT_UPDATE = "ui_inventory_upgrade_requirement";
    public const string STRING_DIALOG_ELEMENT_SALE_TITLE = "dialog_element_sale_title";
    public const string STRING_DIALOG_ELEMENT_SALE_MESSAGE = "dialog_element_sale_message";
    public const string STRING_DIALOG_SHELF_PRODUCT_CHANGED_TITLE = "dialog_shelf_product_changed_title";
    public const string STRING_DIALOG_SHELF_PRODUCT_CHANGED_MESSAGE = "dialog_shelf_product_changed_message";
    public const string STRING_DIALOG_SHELF_UPGRADE_TITLE = "dialog_shelf_upgrade_title";
    public const string STRING_DIALOG_SHELF_UPGRADE_MESSAGE = "dialog_shelf_upgrade_message";
    public const string STRING_DIALOG_SHELF_DONATE_MESSAGE = "dialog_shelf_donate_message";
    public const string STRING_DIALOG_CHECKOUT_UPGRADE_TITLE = "dialog_checkout_upgrade_title";
    public const string STRING_DIALOG_CHECKOUT_UPGRADE_MESSAGE = "dialog_checkout_upgrade_message";
    public const string STRING_DIALOG_PARKING_UPGRADE_TITLE = "dialog_parking_upgrade_title";
    public const string STRING_DIALOG_PARKING_UPGRADE_MESSAGE = "dialog_parking_upgrade_message";
    public const string STRING_DIALOG_CART_STATION_UPGRADE_TITLE = "dialog_cart_station_upgrade_title";
    public const string STRING_DIALOG_CART_STATION_UPGRADE_MESSAGE = "dialog_cart_station_upgrade_message";
    public const string STRING_DIALOG_STAFF_ROOM_UPGRADE_TITLE = "dialog_staff_room_upgrade_title";
    public const string STRING_DIALOG_STAFF_ROOM_UPGRADE_MESSAGE = "dialog_staff_room_upgrade_message";
    public const string STRING_DIALOG_ACHIEVABLE_TROPHY_TITLE = "dialog_achievable_trophy_title";
    public const string STRING_DIALOG_ACHIEVABLE_TROPHY_MESSAGE = "dialog_achievable_trophy_message";
    public const string STRING_DIALOG_ACHIEVABLE_TROPHY_REWARD = "dialog_achievable_trophy_reward";
    public const string STRING_DIALOG_ACHIEVABLE_QUEST_TITLE = "dialog_achievable_quest_title";
    public const string STRING_DIALOG_ACHIEVABLE_QUEST_MESSAGE = "dialog_achievable_quest_message";
    public const string STRING_DIALOG_ACHIEVABLE_QUEST_REWARD = "dialog_achievable_quest_reward";
    public const string STRING_DIALOG_ACHIEVABLE_QUEST_NEW_TITLE = "dialog_achievable_quest_new_title";
    public const string STRING_DIALOG_ACHIEVABLE_QUEST_DAILY_MESSAGE = "dialog_achievable_quest_daily_message";
    /// <summary>
    /// The special event title and message keys take a value through string.Format; e.g. 3 gives
    /// "dialog_special_event_3_title".
    /// </summary>
    public const string STRING_DIALOG_SPECIAL_EVENT_TITLE = "dialog_special_event_{0}_title";
    public const string STRING_DIALOG_SPECIAL_EVENT_MESSAGE = "dialog_special_event_{0}_message";
    public const string STRING_DIALOG_SPECIAL_EVENT_SUCCESS_MESSAGE = "dialog_special_event_success_message";
    public const string STRING_DIALOG_SPECIAL_EVENT_FAIL_TITLE = "dialog_special_event_fail_title";
    public const string STRING_DIALOG_SPECIAL_EVENT_FAIL_MESSAGE = "dialog_special_event_fail_message";
    public const string STRING_DIALOG_BAKING_GAME_TITLE = "dialog_baking_game_{0}_title";
    public const string STRING_DIALOG_BAKING_GAME_MESSAGE = "dialog_baking_game_{0}_message";
    public const string STRING_DIALOG_BAKING_GAME_CANCEL_MESSAGE = "dialog_baking_game_cancel_message";
    public const string STRING_DIALOG_TUTORIAL_COMPLETED_TITLE = "dialog_tutorial_completed_title";
    public const string STRING_DIALOG_TUTORIAL_COMPLETED_MESSAGE = "dialog_tutorial_completed_message";
    public const string STRING_DIALOG_STAFF_NO_SHELF_TITLE = "dialog_staff_no_shelf_title";
    public const string STRING_DIALOG_STAFF_NO_SHELF_MESSAGE = "dialog_staff_no_shelf_message";
    public const string STRING_DIALOG_STAFF_NO_CHECKOUT_TITLE = "dialog_staff_no_checkout_title";
    public const string STRING_DIALOG_STAFF_NO_CHECKOUT_MESSAGE = "dialog_staff_no_checkout_message";
    public const string STRING_DIALOG_INSUFFICIENT_MONEY_TITLE = "dialog_insufficient_money_title";
    public const string STRING_DIALOG_INSUFFICIENT_MONEY_MESSAGE = "dialog_insufficient_money_message";
    public const string STRING_DIALOG_INSUFFICIENT_GARDEREN_POINTS_TITLE = "dialog_insufficient_garderen_points_title";
    public const string STRING_DIALOG_INSUFFICIENT_GARDEREN_POINTS_MONEY_MESSAGE = "dialog_insufficient_garderen_points_message";
    public const string STRING_DIALOG_INSUFFICIENT_PACKAGES_MESSAGE = "dialog_shelf_baking_product_missing_message";
    public const string STRING_DIALOG_INSUFFICIENT_SPACE_TITLE = "dialog_insufficient_space_title";
    public const string STRING_DIALOG_INSUFFICIENT_SPACE_MESSAGE = "dialog_insufficient_space_message";
    public const string STRING_DIALOG_CHANGE_GOODS_TITLE = "dialog_change_goods_title";
    public const string STRING_DIALOG_CHANGE_GOODS_MESSAGE = "dialog_change_goods_message";
    public const string STRING_DIALOG_RESET_GAME_TITLE = "dialog_reset_game_title";
    public const string STRING_DIALOG_RESET_GAME_MESSAGE = "dialog_reset_game_message";
    public const string STRING_DIALOG_COUNTRY_MESSAGE = "ui_country_dialog";
    public const string STRING_DIALOG_COUNTRY_DESCRIPTION = "ui_country_description";
    public const string STRING_DIALOG_BOOSTER_ACTIVATION_TITLE = "dialog_booster_activation_title";
    public const string STRING_DIALOG_BOOSTER_ACTIVATION_MESSAGE = "dialog_booster_activation_message";
    public const string STRING_DIALOG_DAILY_REWARD_TODAY = "ui_daily_reward_today";
    public const string STRING_DIALOG_DAILY_REWARD_TOMORROW = "ui_daily_reward_tomorrow";
    public const string STRING_DIALOG_DAILY_REWARD_DAY = "ui_daily_reward_day";

    /// <summary>
    /// The achievable suffixes start with an underscore and hold a {0}, so they go after a base key
    /// and are then formatted; base key P plus the title suffix gives "P_{0}_title", and formatting
    /// with 4 gives "P_4_title".
    /// </summary>
    public const string STRING_ACHIEVABLE_SUFFIX_TITLE = @"_{0}_title";
    public const string STRING_ACHIEVABLE_SUFFIX_MESSAGE = @"_{0}_message";
    public const string STRING_ACHIEVABLE_SUFFIX_REMAINING = @"_{0}_remaining";

    /// <summary>
    /// The link prefix plus one of the platform suffixes forms a full key, e.g.
    /// "ui_main_menu_more_link_android".
    /// </summary>
    public const string STRING_LINK_PREFIX = @"ui_main_menu_more_link_";
    public const string STRING_LINK_ANDROID_SUFFIX = @"android";
    public const string STRING_LINK_IOS_SUFFIX = @"ios";

    public const string STRING_PUSH_REMINDER = "push_reminder_";

    public const string STRING_CODE_HUNTER_DESCRIPTION = "ui_code_hunter_description";
    public const string STRING_CODE_HUNTER_HEADER = "ui_code_hunter_header";
    /// <summary>
    /// The cooldown constant and STRING_CODE_HUNTER_ALREADEDY_USED share one key, so both display
    /// the same localized text.
    /// </summary>
    public const string STRING_CODE_HUNTER_EAN_COOLDOWN = "ui_code_hunter_already_used";
    public const string STRING_CODE_HUNTER_REWARD_MESSAGE = "ui_code_hunter_reward_message";
    public const string STRING_CODE_HUNTER_ALREADEDY_USED = "ui_code_hunter_already_used";
    public const string STRING_CODE_HUNTER_INVALID_CODE = "ui_code_hunter_invalid_code";
    public const string STRING_CODE_HUNTER_ENTER_CODE = "ui_code_hunter_enter_code";
    public const string STRING_CODE_HUNTER_HELP_PANEL = "ui_code_hunter_hint";

    public const string STRING_DIALOG_WAEK_PERFORMANCE = "ui_dialog_weak_performance";

    // Tetris event string mappings
    public const string STRING_DIALOG_TETRIS_GAME_TITLE = "dialog_tetris_game_{0}_title";
    /// <summary>
    /// The Tetris title and message keys are completed with string.Format, just like the baking
    /// game keys above them.
    /// </summary>
    public const string STRING_DIALOG_TETRIS_GAME_MESSAGE = "dialog_tetris_game_{0}_message";
    public const string STRING_DIALOG_TETRIS_GAME_CANCEL_MESSAGE = "dialog_tetris_game_cancel_message";
    public const string DIALOG_COMPACTOR_FULL_MESSAGE = "dialog_compactor_full_message";

    // Misc string
    public const string MARKET_MENU_MAX_LEVEL_REACHED = "market_menu_max_level_reached";

    /// <summary>
    /// Backing field of the single shared instance; GetInstance fills it on the first call.
    /// </summary>
    private static ResourceManager s_Instance;

    //
    private Colors m_Colors;
    /// <summary>
    /// Lazily loaded caches; null means GetColor or GetSlideShow has not run yet, and once set they
    /// are never reloaded, not even by ResetXMLDocument.
    /// </summary>
    private SlideShows m_SlideShows;
    /// <summary>
    /// Keyed by the integer value of each CustomerGroup; each value is a two-element array with
    /// male names at index 0 and female names at index 1.
    /// </summary>
    private Dictionary<int, string[][]> m_Names;

    // String and document caches
    private Dictionary<Language, XmlDocument> m_StringAssetMap;
    /// <summary>
    /// m_XMLDocument is the document GetStringFromXML actually queries, and the latest language is
    /// the one it was last replaced for; together they decide whether a passed document replaces
    /// the held one.
    /// </summary>
    private XmlDocument m_XMLDocument;
    private Language m_LatestXMLDocumentLanguage;

    public ResourceManager()
    {
        // The per-language document cache must exist before GetTextAsset calls TryGetValue on it;
        // ResetXMLDocument recreates it for the same reason.
        m_StringAssetMap = new Dictionary<Language, XmlDocument>();
    }

    public static ResourceManager GetInstance()
    {
        // Creates the instance on the first call and returns the stored one on every later call.
        return s_Instance ?? (s_Instance = new ResourceManager());
    }
    #region "General accessors"
    public T GetResource<T>(string resourceId) where T : UnityEngine.Object
    {
        // resourceId is a path relative to a Resources folder without extension; Unity returns
        // null when no asset of type T exists there.
        return Resources.Load<T>(resourceId);
    }

    public T[] GetResources<T>(string resourceId) where T : UnityEngine.Object
    {
        // Loads every asset of type T in the given Resources folder; when none match, Unity
        // returns an empty array, not null.
        return Resources.LoadAll<T>(resourceId);
    }

    public GameObject GetPrefab(string resourceId)
    {
        // Returns null when no prefab exists at the path, so callers must check before
        // instantiating.
        return GetResource<GameObject>(resourceId);
    }

    public Material GetMaterial(string materialId)
    {
        // Thin typed wrapper over GetResource; a missing material comes back as null.
        return GetResource<Material>(materialId);
    }

    public T GetScriptable<T>(string resourceId) where T : ScriptableObject
    {
        // The constraint limits T to ScriptableObject types, but loading is the same
        // Resources.Load call as GetResource.
        return GetResource<T>(resourceId);
    }
    #endregion

    #region ".Net Wrappers"
    public Color GetColor(string resourceId)
    {
        // The Colors data is loaded once and held in m_Colors for all later calls.
        if (m_Colors == null)
        {
            // Keeps only the Data of the loaded asset; the asset must exist at SCRIPTABLE_COLORS,
            // because a null result would make the .Data access throw.
            m_Colors = GetScriptable<ColorsScriptable>(ResourceManager.SCRIPTABLE_COLORS).Data;
        }

        // Lookup of the color name is delegated to the cached Colors object.
        return m_Colors.GetColor(resourceId);
    }

    public SlideShow GetSlideShow(SlideShowTag type)
    {
        // Same lazy pattern as GetColor: the slide show data is loaded once on first use and
        // reused.
        if (m_SlideShows == null)
        {
            m_SlideShows = GetScriptable<SlideShowsScriptable>(ResourceManager.SCRIPTABLE_SLIDESHOWS).Data;
        }

        // Lookup by tag is delegated to the cached SlideShows object.
        return m_SlideShows.GetSlideShow(type);
    }

    public string[] GetNames(CustomerGroup type, bool isMale)
    {
        // The whole table is built on the first call, in the language LanguageManager is using at
        // that moment, and is kept for later calls; ResetXMLDocument does not clear it.
        if (m_Names == null)
        {
            m_Names = new Dictionary<int, string[][]>();

            // Enum.GetValues returns a CustomerGroup array at run time, so the cast yields every
            // declared group value.
            var list = Enum.GetValues(typeof(CustomerGroup)) as CustomerGroup[];

            list.ToList().ForEach(t =>
            {
                // Each group gets a two-slot array before the male and female lists are filled in.
                m_Names[(int)t] = new string[2][];
                // For group value 1 the key "names_customer_t1_male" is looked up and split on
                // ';'; if that string is empty, Split returns a single empty entry rather than an
                // empty array.
                m_Names[(int)t][0] = LanguageManager.GetInstance().GetString(string.Format(ResourceManager.STRING_NAMES_CUSTOMER_MALE, (int)t)).Split(ResourceManager.DIVIDER_NAMES);
                m_Names[(int)t][1] = LanguageManager.GetInstance().GetString(string.Format(ResourceManager.STRING_NAMES_CUSTOMER_FEMALE, (int)t)).Split(ResourceManager.DIVIDER_NAMES);
            });
        }

        // Indexing by (int)type finds every declared CustomerGroup; an integer cast to the enum
        // that is not declared has no entry and throws KeyNotFoundException.
        return m_Names[(int)type][isMale ? 0 : 1];
    }

    // Check the desired asset for the string
    private string GetStringFromXML(string key, XmlDocument file, Language language)
    {
        // Stays null until a string node is found; every failure path below returns null, and
        // GetString treats that as a cue to try the next language.
        string result = null;

        // The passed document replaces the held one only when none is held or the language differs
        // from the last one; otherwise the previously held document is queried.
        if (m_XMLDocument == null || language != m_LatestXMLDocumentLanguage)
        {
            m_XMLDocument = file;
            m_LatestXMLDocumentLanguage = language;
        }
        try
        {
            // The key is inserted into the XPath text, so a key containing a single quote gives an
            // invalid expression. That case, and a document without this node (where
            // SelectSingleNode returns null), both throw and reach the catch.
            result = m_XMLDocument.SelectSingleNode("resources/string[@name='" + key + "']").InnerXml;
            // These two replacements turn the literal backslash sequences \n and \" from the file
            // text into a real newline and quote.
            result = result.Replace("\\n", "\n");
            result = result.Replace("\\\"", "\"");
            // xml Replacements
            result = result.Replace("&lt;", "<");
            result = result.Replace("&gt;", ">");
            // &amp; is replaced last, so a stored "&amp;lt;" ends as the literal text "&lt;" and
            // is not turned into "<".
            result = result.Replace("&amp;", "&");
            result = result.Replace("\\u0027", "'");
            result = result.Replace("\\u0025", "%");
        }
        catch (Exception)
        {
            // Any lookup or parsing failure becomes null, which GetString takes as "not in this
            // language".
            return null;
        }
        // Holds the node text after all replacements, or null if nothing was found.
        return result;
    }

    // Reloads the files from persistentData folder.
    public void ResetXMLDocument()
    {
        // Clearing the held document makes the next GetStringFromXML adopt whichever document it
        // is passed.
        m_XMLDocument = null;
        m_StringAssetMap = null;
        // A fresh, empty per-language cache makes GetTextAsset read the translation files or
        // bundled assets again on its next call.
        m_StringAssetMap = new Dictionary<Language, XmlDocument>();
    }

    // Are the xml file from the app or are they from server?
    private XmlDocument GetTextAsset(Language language)
    {
        // On a cache miss, TryGetValue below overwrites this with null through its out parameter.
        XmlDocument resultXmlDoc = new XmlDocument();
        // Downloaded translations are expected as <resource code>.xml in this subfolder of
        // persistentDataPath.
        string persistentDataSubfolder = Application.persistentDataPath + "/translations/";

        // A cached entry is returned as is, even if it is null from an earlier failed parse.
        if (!m_StringAssetMap.TryGetValue(language, out resultXmlDoc))
        {
            // After a miss the out variable is null, so this creates the empty document that is
            // returned if neither source supplies one; an empty document finds no keys.
            if (resultXmlDoc == null)
            {
                resultXmlDoc = new XmlDocument();
            }

            // Look for server-loaded file. If it exists, return it 
            string xmlFilename = language.GetResourceCode() + ".xml";
            // When the file is missing, the check stops early and the bundled asset is used. When
            // the file exists but does not parse, TryParseXml sets the document to null before the
            // bundled asset is tried.
            if (File.Exists(persistentDataSubfolder + xmlFilename) && TryParseXml(File.ReadAllText(persistentDataSubfolder + xmlFilename), out resultXmlDoc))
            {
                // Don't do anything.. result Document set!
            }
            else
            {
                // Use resource loaded from app
                TextAsset resource = Resources.Load("Strings/Strings_" + language.GetResourceCode(), typeof(TextAsset)) as TextAsset;
                // With no bundled asset, the document stays as it is: the empty document if no
                // file existed, or null if the file failed to parse.
                if (resource != null)
                {
                    // A bundled asset that does not parse leaves the document null, which is then
                    // cached for this language.
                    TryParseXml(resource.text, out resultXmlDoc);
                }
            }
        }

        // Save chached 
        m_StringAssetMap[language] = resultXmlDoc;

        // Returns null only after a failed parse; a missing source yields an empty document
        // instead, which the ?? fallback in GetString does not replace.
        return resultXmlDoc;
    }

    public bool TryParseXml(string xmlText, out XmlDocument xmlDoc)
    {
        try
        {
            // Any exception from ParseXml, such as malformed text, leads to the catch below
            // instead of reaching the caller.
            xmlDoc = ParseXml(xmlText);
            return true;
        }
        catch (Exception)
        {
            // A parse failure is only logged; the caller gets false and a null document.
            Debug.LogWarning("ResourceManager.TryParseXml: String does not contain valid XML");
            xmlDoc = null;
            return false;
        }
    }

    public XmlDocument ParseXml(string xmlText)
    {
        XmlDocument xmlDoc = new XmlDocument();
        // With no resolver, LoadXml does not fetch external resources that the text references,
        // such as an external DTD.
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(xmlText);
        return xmlDoc;
    }

    // If we don't find a translation in requested language, we get from BG or from the next language
    public string GetString(string key, Language language)
    {
        // The language is handled as an integer so the loop can step to the next enum value and
        // wrap around to 0.
        int languageInt = (int)language;
        // Counts failed attempts and bounds the search so that a key missing everywhere ends with
        // an empty string.
        int counter = 0;
        string outputString = null;

        // BG is used only when the requested language's document is null, i.e. after a failed
        // parse; that document is still queried under the requested language.
        XmlDocument currentXmlDoc = GetTextAsset(language) ?? GetTextAsset(Language.BG);

        // Language loop = start by demanded language, iterate thorugh all languages until found string, or throw a warning
        while (outputString == null)
        {
            // A null document for a language is skipped, and the loop moves on to the next
            // language.
            if (currentXmlDoc != null)
            {
                // The document and language passed here decide, through the rule in
                // GetStringFromXML, which document is actually searched.
                outputString = GetStringFromXML(key, currentXmlDoc, (Language)languageInt);
            }

            // The first hit wins, so the requested language takes priority over the ones after it
            // in enum order.
            if (outputString != null)
            {
                return outputString;
            }

            // Counter to prevent getting into endless loop
            counter++;
            // With N languages this gives up after N+1 failed attempts; e.g. with 3 languages
            // starting at 1 the order tried is 1, 2, 0, 1, so the requested language is tried
            // twice.
            if (counter > Enum.GetValues(typeof(Language)).Length)
            {
                Debug.LogWarning("String resource with key \"" + key + "\" could not found!");
                // A key missing in every language returns an empty string, not null, and logs a
                // warning.
                return string.Empty;
            }

            // Increment the language
            languageInt += 1;
            // Wrapping to 0 when the value reaches the enum count assumes the Language values run
            // without gaps from 0 to N-1.
            languageInt = languageInt == Enum.GetValues(typeof(Language)).Length ? 0 : languageInt;

            // Get the TextAsset of the new next language
            currentXmlDoc = GetTextAsset((Language)languageInt);
        }

        // Not reached in practice, because the loop only exits through one of its returns.
        return outputString;
    }
    #endregion

}
