/*
 * Turns console text into developer cheat commands that act on a running market game. Text that
 * ends in the console is stored and, a tenth of a second later, split on spaces; the first word is
 * matched case-insensitively against the Cheat enum and the remaining words go to OnCheat as
 * arguments. OnCheat is one large switch that reads those words by position, fills in defaults and
 * clamps, then calls game singletons such as GameManager, ElementManager, ActorManager and
 * DialogManager. RegisterConsole must run first to wire the console events. The DEMO cheat can
 * also rebuild a fixed per-level market layout through a coroutine.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Invoke and StartCoroutine are called on this instance, so it has to be a Unity component living
/// in a scene for console input and the demo layout to take effect.
/// </summary>
public class CheatManager : Singleton<CheatManager>
{
    #region console
    /// <summary>
    /// Console whose input events RegisterConsole binds; it is kept so the handlers can be detached
    /// from it before another console is bound.
    /// </summary>
    private UIConsole m_Console;
    /// <summary>
    /// Last submitted console text. It is held between OnInputEndEvent and the delayed
    /// HandleInputText call that reads it.
    /// </summary>
    private string m_PendingInputText;

    private void OnInputChangedEvent(string text)
    {

    }

    /// <summary>
    /// This handler only stores the text and schedules HandleInputText through Invoke after 0.1
    /// seconds, so parsing and the cheat run later rather than inside the console's own event.
    /// Invoke takes the method name as a string, so renaming HandleInputText without updating that
    /// string stops every console cheat.
    /// </summary>
    public void OnInputEndEvent(string text)
    {
        m_PendingInputText = text;
        Invoke("HandleInputText", 0.1f);
    }

    private void HandleInputText()
    {
        string text = m_PendingInputText;

        // Words are split on single spaces only, so two spaces in a row produce an empty argument.
        // Example: 'cash 2 500' yields the words 'cash', '2' and '500'.
        string[] args = text.Split(new char[] { ' ' });
        Cheat cheat = Cheat.NONE;

        try
        {
            // Enum.Parse is case-sensitive, so the word is upper-cased first. It throws for an
            // unknown name, which leaves cheat at NONE. Enum.Parse also accepts a numeric word and
            // then picks the member by value.
            cheat = (Cheat)System.Enum.Parse(typeof(Cheat), args[0].ToUpper());
        }
        catch
        {
            // Empty input also fails to parse but is not logged, so a blank console line does
            // nothing at all.
            if (!string.IsNullOrEmpty(text))
                Logger.Log.JJA.PrintDebug("Cheat not found: " + args[0]);
        }

		// NONE doubles as the marker for "nothing parsed", so typing 'none' is ignored in the same
		// way.
		if (cheat != Cheat.NONE)
        {
            // Only the words after the cheat name are passed on. For one-word input, Skip(1) gives
            // an empty array, which the cases read as "no arguments" through their args.Length
            // checks.
            OnCheat(cheat, args.Skip(1).ToArray());
        }
    }

    /// <summary>
    /// Runs one cheat with its string arguments; code can call it too, as the DEMO case does with
    /// RELOAD. Each case reads optional words by position, compares most of them lower-cased, falls
    /// back to defaults when words are missing, then calls a game singleton. The variables amount
    /// (declared in CASH) and selected (declared in TUTORIAL) are reused by later cases, because
    /// all switch sections share one scope.
    /// </summary>
    public void OnCheat(Cheat cheat, params string[] args)
    {
        Logger.Log.JJA.PrintDebug("OnCheat: " + cheat + (args.NullOrEmpty() ? string.Empty : args.ToCString()));

        switch (cheat)
        {
            case Cheat.INFO:
                // With no argument INFO toggles: on starts true and is ANDed with the inverse of
                // the current state. Example: when info is already enabled, true & false gives
                // false, so it turns off; when it is disabled, true & true gives true. 'info off'
                // always yields false. Nothing happens when no UIDebug is found.
                bool on = !(args.Length > 0 && args[0].ToLower() == "off");
                UIDebug uiDebug = UI.GetInstance().Find<UIDebug>();
                if (uiDebug != null)
                {
                    on &= !uiDebug.InfoEnabled;
                    uiDebug.OnInfoValueChanged(on);
                }
            break;
            case Cheat.DEMO:
                // Only 'demo market' is handled, and other first words do nothing. 'demo market'
                // alone rebuilds the current level's fixed layout. Any further word instead
                // switches the game to a demo market and resets it.
                if (args.Length > 0 && args[0].ToLower() == "market")
                {
                    if (args.Length == 1)
                        CreateDemoMarkt();
                    else
                    {
                        // The level is args[1] when that word gives a positive int, otherwise
                        // MARKET_LEVEL_DEFAULT; either way it is capped at MARKET_LEVEL_MAXIMUM.
                        // Example: 'demo market 3 true' gives Min(3, maximum) with events on.
                        int level = Mathf.Min(args.Length > 1 && args[1].ToInt() > 0 ? args[1].ToInt() : GameManager.MARKET_LEVEL_DEFAULT, GameManager.MARKET_LEVEL_MAXIMUM);
						// The events flag counts when either the second or the third word is
						// 'true'. So 'demo market true' can enable events while the level falls
						// back to the default, as long as 'true' gives no positive int.
						bool enableEvents = (args.Length > 1 && args[1].ToLower() == "true") || (args.Length > 2 && args[2].ToLower() == "true");
                        Singleton<GameManager>.GetInstance().SetDemoMarket(level, enableEvents);
                        // Reuses the RELOAD cheat with 'all true', which ends in
                        // GameManager.ResetGame(true) after the demo market settings have been
                        // stored.
                        OnCheat(Cheat.RELOAD, new string[] { "all", "true" });
                    }
                }
            break;
            case Cheat.HOME:
                Scenes.Load(Scene.HOME, true, false);
            break;
            case Cheat.MUSIC:
                // Music turns on only for the exact word 'on'. No argument, or any other word,
                // turns it off.
                Singleton<SoundManager>.GetInstance().MusicEnabled = args.Length > 0 && args[0].ToLower() == "on";
            break;
            case Cheat.RELOAD:
                // 'reload all' or 'reload game' resets the whole game, and a second word 'true'
                // skips the intro. Any other form, including no argument, only reloads the MARKET
                // scene.
                if (args.Length > 0 && (args[0].ToLower() == "all" || args[0].ToLower() == "game"))
                {
                    bool skipIntro = args.Length > 1 && args[1].ToLower() == "true";
                    Singleton<GameManager>.GetInstance().ResetGame(skipIntro);
                }
                else
                    Scenes.Load(Scene.MARKET, true, false);
            break;
            case Cheat.CASH:
                int amount = 0;
                // 'cash upgrade' books a transaction for the market's current upgrade price
                // instead of a fixed currency amount.
                if (args.Length > 0 && args[0].ToLower() == "upgrade")
                {
                    CashManager.GetInstance().DoTransaction(Singleton<GameManager>.GetInstance().Market.UpgradePrice, false);
                }
                else
                {
                    // The currency comes from the first word only when a second word holds the
                    // amount. A group word (all, boni, booster, packages) gives -1, which means
                    // several currencies; any other first word is cast to a Currency by value.
                    // With a single word the currency is 0 and that word is the amount, so 'cash
                    // all' without an amount never reaches the group branch.
                    int which = args.Length > 1 ? (args[0].ToLower() == "all" || args[0].ToLower() == "boni" || args[0].ToLower() == "booster" || args[0].ToLower() == "packages" ? -1 : args[0].ToInt()) : 0;
                    // Examples: 'cash 2 500' gives currency 2 and amount 500; 'cash 50' gives
                    // currency 0 and amount 50; a plain 'cash' gives currency 0 and amount 100.
                    amount = args.Length > 1 ? args[1].ToInt() : (args.Length > 0 ? args[0].ToInt() : 100);
                    if (which < 0)
                    {
                        // For group words every Currency member is taken and then narrowed by
                        // IsPremium, IsBooster or IsPackage. 'all' applies no filter, so each
                        // member gets the same amount in its own transaction.
                        Currency[] all = System.Enum.GetValues(typeof(Currency)) as Currency[];
                        if (args[0].ToLower() == "boni")
                            all = all.Where(c => c.IsPremium()).ToArray();
                        else if (args[0].ToLower() == "booster")
                            all = all.Where(c => c.IsBooster()).ToArray();
                        else if (args[0].ToLower() == "packages")
                            all = all.Where(c => c.IsPackage()).ToArray();
                        all.ForEach(c => CashManager.GetInstance().DoTransaction(c, amount, false));
                    }
                    else
                        CashManager.GetInstance().DoTransaction((Currency)which, amount, false);
                }
            break;
            case Cheat.BOOSTER:
                BoosterType[] types = System.Enum.GetValues(typeof(BoosterType)) as BoosterType[];
                // The booster number defaults to 1 and is clamped between 1 and the member count,
                // so 0 or negative input becomes 1 and large input becomes the count. The number
                // is then cast to BoosterType by value, not by position in the member list.
                int booster = Mathf.Clamp(args.Length > 0 ? args[0].ToInt() : 1, 1, types.Length);
                Singleton<GameManager>.GetInstance().Market.Observer.OnBoosterActivation((BoosterType)booster);
            break;
            case Cheat.HAPPINESS:
                // The percentage is clamped to 0–100, defaults to 100 and is stored as a fraction.
                // For example, 'happiness 75' sets 0.75.
                int percent = Mathf.Clamp(args.Length > 0 ? args[0].ToInt() : 100, 0, 100);
                Singleton<GameManager>.GetInstance().Market.Happiness = percent * 0.01f;
            break;
            case Cheat.GIFT:
                // Without an argument a SMALL present dialog is shown. Full names or their first
                // letters pick a size. Any other word is read as a number, clamped to 1–3 and cast
                // to PresentTag by value.
                PresentTag present = PresentTag.SMALL;
                if (args.Length > 0)
                {
                    if (args[0].ToLower() == "small" || args[0].ToLower() == "s")
                        present = PresentTag.SMALL;
                    else if (args[0].ToLower() == "medium" || args[0].ToLower() == "m")
                        present = PresentTag.MEDIUM;
                    else if (args[0].ToLower() == "large" || args[0].ToLower() == "l")
                        present = PresentTag.LARGE;
                    else
                        present = (PresentTag)Mathf.Clamp(args.Length > 0 ? args[0].ToInt() : (int)present, 1, 3);
                }
                Singleton<DialogManager>.GetInstance().CreatePresentDialog(present);
            break;
            case Cheat.DAILY:
            if (args.Length > 0)
            {
                // The daily reward state is rebuilt from the stored day counter (default 1) and
                // the claimed flag. When the result is unclaimed, the stored counter becomes day
                // minus 1 and the last claim date becomes yesterday; when it is claimed, they
                // become day and today. Example: with a stored day of 4, 'daily next' writes
                // counter 4, yesterday and unclaimed, while 'daily reset' writes 0 and yesterday.
                int day = Options.GetInstance().GetInt(Option.DAILY_REWARD_DAYS, 1);
                bool claimed = Options.GetInstance().GetBool(Option.DAILY_REWARD_CLAIMED);
                if (args[0].ToLower() == "next")
                {
                    day+=1;
                    claimed = false;
                }
                else if (args[0].ToLower() == "reset")
                {
                    day = 1;
                    claimed = false;
                }
                else if (args[0].ToLower() == "day")
                {
                    // 'daily day N' sets the day to N but never below 1; without N the stored day
                    // is kept. Because the state is then unclaimed, N - 1 is what gets written.
                    day = Mathf.Max(args.Length > 1 ? args[1].ToInt() : day, 1);
                    claimed = false;
                }
                else if (args[0].ToLower() == "claimed")
                {
                    // 'daily claimed' marks today as claimed unless the next word is 'false'. The
                    // day counter is left as read.
                    claimed = !(args.Length > 1 && args[1].ToLower() == "false");
                }
                Options.GetInstance().SetInt(Option.DAILY_REWARD_DAYS, day - (claimed ? 0 : 1));
                Options.GetInstance().SetLong(Option.DAILY_REWARD_LAST_CLAIM_DATE, DateTime.Today.GetTotalDays() - (claimed ? 0 : 1));
                Options.GetInstance().SetBool(Option.DAILY_REWARD_CLAIMED, claimed);
            }
            // The daily reward dialog opens on every DAILY call, with or without arguments, after
            // any option writes above.
            Singleton<GameManager>.GetInstance().Market.Observer.ShowDailyRewardDialog();
            break;
            case Cheat.UPGRADE:
                if (args.Length > 0)
                {
                    Market market = Singleton<GameManager>.GetInstance().Market;
                    UIInventoryMenu inventory = UI.GetInstance().Find<UIInventoryMenu>();
                    // Eligible shelves are the shelf entities whose MarketLevel does not exceed
                    // the current market level. This list and the inventory menu are fetched
                    // before the branch runs, even when only the market itself gets upgraded.
                    List<ShelfEntity> shelves = Singleton<EntityLoader>.GetInstance().Shelfs.Where(s => s.MarketLevel <= market.Level).ToList();
                    if (args[0].ToLower() == "market")
                    {
                        Singleton<GameManager>.GetInstance().Market.DoUpgrade();
                    }
                    else if (args[0].ToLower() == "shelves" || args[0].ToLower() == "shelfs")
                    {
                        // Shelf upgrades go through the inventory menu by entity ID, one call per
                        // eligible shelf entity. The first Checkout element is then upgraded the
                        // same way.
                        shelves.ForEach(e => inventory.PerformUpgrade(e.ID));
                        inventory.PerformUpgrade(Singleton<ElementManager>.GetInstance().GetElements<Checkout>()[0].ID);
                    }
                    else if (args[0].ToLower() == "checkout" || args[0].ToLower() == "checkouts" )
                    {
                        market.Upgrade(Singleton<ElementManager>.GetInstance().GetElements<Checkout>().First().Entity);
                    }
                    else if (args[0].ToLower() == "parking" && market.Level > 1)
                    {
                        // Parking, cart station, staff room and supplier also need a market level
                        // above 1. At level 1 these words match no branch, so nothing happens.
                        market.Upgrade(market.Environment.Parking.Entity);
                    }
                    else if ((args[0].ToLower() == "cartstation" || args[0].ToLower() == "carts") && market.Level > 1)
                    {
                        market.Upgrade(market.Environment.CartStation.Entity);
                    }
                    else if ((args[0].ToLower() == "staffroom" || args[0].ToLower() == "staff") && market.Level > 1)
                    {
                        market.Upgrade(market.Environment.StaffRoom.Entity);
                    }
                    else if (args[0].ToLower() == "supplier" && market.Level > 1)
                    {
                        // The supplier is upgraded in two steps: first its upgrade info is
                        // recorded on the market entity, then the environment applies the supplier
                        // upgrade.
                        market.Entity.UpdateUpgradeInfo(market.Environment.Supplier.Entity, false, true);
                        market.Environment.UpgradeSupplier(true);
                    }
                    else if (args[0].ToLower() == "all")
                    {
                        // 'all' combines every branch above except the market itself. It upgrades
                        // the shelves and the first checkout through the inventory, the checkout
                        // entity again through market.Upgrade, and, above level 1, the three
                        // environment buildings and the supplier.
                        shelves.ForEach(e => inventory.PerformUpgrade(e.ID));
                        inventory.PerformUpgrade(Singleton<ElementManager>.GetInstance().GetElements<Checkout>()[0].ID);
                        market.Upgrade(Singleton<ElementManager>.GetInstance().GetElements<Checkout>().First().Entity);
                        if (market.Level > 1)
                        {
                            market.Upgrade(market.Environment.Parking.Entity);
                            market.Upgrade(market.Environment.CartStation.Entity);
                            market.Upgrade(market.Environment.StaffRoom.Entity);
                            market.Entity.UpdateUpgradeInfo(market.Environment.Supplier.Entity, false, true);
                            market.Environment.UpgradeSupplier(true);
                        }
                    }
                }
                else
                {
                    // Without arguments the staff room is upgraded first when the level is above
                    // 1, and then the market itself through DoUpgrade.
                    Market market = Singleton<GameManager>.GetInstance().Market;
                    if (market.Level > 1)
                        market.Upgrade(market.Environment.StaffRoom.Entity);
                    Singleton<GameManager>.GetInstance().Market.DoUpgrade();
                }
            break;
            case Cheat.PROFILE:
                if (args.Length > 0 && args[0].ToLower() == "reset")
                {
                    // 'profile reset' replaces the market name with the localized hint text and
                    // clears the player. The profile dialog then opens on every PROFILE call.
                    Singleton<GameManager>.GetInstance().Market.Name = LanguageManager.GetInstance().GetString("dialog_market_name_hint");
                    Singleton<PlayerManager>.GetInstance().ClearPlayer();
                }
                Singleton<DialogManager>.GetInstance().CreateProfileDialog(null, false);
            break;
            case Cheat.CHECKOUT:
                if (args.Length > 0)
                {
                    if (args[0].ToLower() == "clear" || args[0].ToLower() == "fill" || args[0].ToLower() == "capacity")
                    {
                        // The target value comes from the second word: 'low' gives 0, 'high' gives
                        // 1, 'normal', 'medium' or 'half' give 0.5, any other word gives its
                        // integer divided by 100, and a missing word gives 1. These words are
                        // compared without lower-casing, so only the lower-case spellings are
                        // recognised.
                        float value = args.Length > 1 ? (args[1] == "low" ? 0.0f : (args[1] == "high" ? 1.0f : ((args[1] == "normal" || args[1] == "medium" || args[1] == "half") ? 0.5f : args[1].ToInt() * 0.01f))) : 1.0f;
                        List<Checkout> checkouts = Singleton<ElementManager>.GetInstance().GetElements<Checkout>().ToList();
                        // clear sets every checkout's Amount to 0 and ignores the value. fill sets
                        // each checkout's Saturation to the value.
                        if (args[0].ToLower() == "clear")
                            checkouts.ForEach(c => c.Amount = 0);
                        else if (args[0].ToLower() == "fill")
                            checkouts.ForEach(c => c.Saturation = value);
                        else if (args[0].ToLower() == "capacity")
                        {
                            // A value of exactly 0.5 (from 'normal', 'medium' or 'half') restores
                            // each checkout's capacity from its loaded CheckoutEntity, skipping
                            // IDs the loader cannot find. Any other value is scaled back to a
                            // whole number; for example, 'checkout capacity high' gives 1.0 and a
                            // capacity of 100.
                            if (value == 0.5f)
                                checkouts.ForEach(c => { CheckoutEntity entity = Singleton<EntityLoader>.GetInstance().TryGetCheckout(c.ID); if (entity != null) c.Capacity = entity.Capacity; });
                            else
                                checkouts.ForEach(c => c.Capacity = (int)(value * 100));
                        }
                    }
                }
            break;
            case Cheat.SHELF:
                if (args.Length > 0)
                {
                    if (args[0].ToLower() == "clear" || args[0].ToLower() == "fill"  || args[0].ToLower() == "health" || args[0].ToLower() == "degeneration" || args[0].ToLower() == "upgrade" || args[0].ToLower() == "downgrade")
                    {
                        // The product group comes from the second word cast by value, and 'all' or
                        // a missing word gives 0. The shelf list is narrowed to that group unless
                        // the cast value equals NONE. The third word sets the value with the same
                        // words and percent rule as for checkouts, defaulting to 1.
                        ProductGroup type = (ProductGroup)(args.Length > 1 && args[1] != "all" ? args[1].ToInt() : 0);
                        float value = args.Length > 2 ? (args[2] == "low" ? 0.0f : (args[2] == "high" ? 1.0f : ((args[2] == "normal" || args[2] == "medium" || args[2] == "half") ? 0.5f : args[2].ToInt() * 0.01f))) : 1.0f;
                        List<Shelf> shelves = Singleton<ElementManager>.GetInstance().GetElements<Shelf>().ToList();
                        if (type != ProductGroup.NONE)
                            shelves = shelves.Where(s => s.Type == type).ToList();
                        // fill also resets health to 1. health and degeneration set the value
                        // directly, and clear, upgrade and downgrade ignore it. A degeneration of
                        // exactly 0.5 restores each shelf's rate from its product's loaded entity
                        // instead, leaving shelves without a product or entity unchanged.
                        if (args[0].ToLower() == "clear")
                            shelves.ForEach(s => s.Amount = 0);
                        else if (args[0].ToLower() == "fill")
                            shelves.ForEach(s => { s.Saturation = value; s.Health = 1; });
                        else if (args[0].ToLower() == "health")
                            shelves.ForEach(s => s.Health = value);
                        else if (args[0].ToLower() == "degeneration")
                            if (value == 0.5f)
                                shelves.ForEach(s => { ProductEntity entity = s.Product != null ? Singleton<EntityLoader>.GetInstance().TryGetProduct(s.Type, s.Product.Index) : null; if (entity != null) s.Degeneration = entity.Degeneration; });
                            else
                                shelves.ForEach(s => s.Degeneration = value);
                        else if (args[0].ToLower() == "upgrade")
                            shelves.ForEach(s => s.UpgradeLevel());
                        else if (args[0].ToLower() == "downgrade")
                            shelves.ForEach(s => s.DowngradeLevel());
                    }
                }
            break;
            case Cheat.RUBBISH:
                if (args.Length > 0 && (args[0].ToLower() == "clear" || args[0].ToLower() == "clean"))
                {
                    // clear or clean calls CleanUp(false) on every rubbish element. The list is
                    // copied with ToList first, so the loop does not run over the manager's own
                    // collection.
                    Singleton<ElementManager>.GetInstance().GetElements<Rubbish>().ToList().ForEach(e => e.CleanUp(false));
                }
                else
                {
                    // Otherwise 'rubbish N K' creates N pieces (default 3) of kind K, passing -1
                    // when no kind is given. amount here is the variable declared in the CASH
                    // case.
                    amount = args.Length > 0 ? args[0].ToInt() : 3;
                    int kind = args.Length > 1 ? args[1].ToInt() : -1;
                    Singleton<ElementManager>.GetInstance().CreateRubbish(amount, kind);
                }
            break;
            case Cheat.CUSTOMER:
                if (args.Length > 0)
                {
                    if (args[0].ToLower() == "spawn" || args[0].ToLower() == "remove")
                    {
                        bool spawn = args[0].ToLower() == "spawn";
                        // 'customer spawn true' or 'customer spawn false' switches automatic
                        // spawning on or off instead of spawning anyone. Any other second word is
                        // read as a count.
                        if (spawn && args.Length > 1 && (args[1].ToLower() == "true" || args[1].ToLower() == "false"))
                        {
                            Singleton<ActorManager>.GetInstance().Controller.IsSpawnEnabled = args[1].ToLower() == "true";
                        }
                        else
                        {
                            // Count and group both default to -1. Spawning always makes at least
                            // one customer, of the given CustomerGroup when the group is 0 or
                            // more. Removal takes the first N customers when N is positive,
                            // otherwise every customer.
                            amount = args.Length > 1 ? args[1].ToInt() : -1;
                            int group = args.Length > 2 ? args[2].ToInt() : -1;
                            if (spawn)
                                if (group > -1)
                                    Singleton<ActorManager>.GetInstance().Controller.SpawnCustomer((CustomerGroup)group, Mathf.Max(1, amount));
                                else
                                    Singleton<ActorManager>.GetInstance().Controller.SpawnCustomer(Mathf.Max(1, amount));
                            else
                            {
                                List<Customer> customers = Singleton<ActorManager>.GetInstance().Customers;
                                if (amount > 0)
                                    customers = customers.Take(amount).ToList();
                                customers.ForEach(c => Singleton<ActorManager>.GetInstance().RemoveCustomer(c));
                            }
                        }
                    }
                    else if (args[0].ToLower() == "assist" || args[0].ToLower() == "help" || args[0].ToLower() == "shop")
                    {
                        // assist looks at customers still working on an incomplete shopping list
                        // and picks the one whose list has the largest Count. That customer goes
                        // to the observer as the sticky shopping list; nothing happens if no
                        // customer qualifies.
                        Customer[] customers = Singleton<ActorManager>.GetInstance().Customers.Where(c => c.IsWorkingOnShoppingList && c.ShoppingList != null && !c.ShoppingList.IsComplete).OrderByDescending(c => c.ShoppingList.Count).ToArray();
                        if (!customers.NullOrEmpty())
                            Singleton<GameManager>.GetInstance().Market.Observer.OnStickyShoppingListStateChanged(customers[0]);
                    }
                    else if (args[0].ToLower() == "happiness" || args[0].ToLower() == "happy")
                    {
                        // Every current customer gets 1 happiness. A single happiness currency
                        // effect is shown, whatever the number of customers.
                        Singleton<ActorManager>.GetInstance().Customers.ForEach(c => c.AddHappiness(1f));
                        Singleton<EffectManager>.GetInstance().CreateCurrencyEffect(Currency.HAPPINESS, 1);
                    }
                    else if (args[0].ToLower() == "impulse")
                    {
                        int count = args.Length > 1 ? args[1].ToInt() : 1;
                        // The filter is a deferred query over customers who are working on a list
                        // and have no impulsive buy yet. Each pass of the loop picks a random
                        // match and a random shelf. An exception in one pass is swallowed, so the
                        // remaining passes still run.
                        IEnumerable<Customer> customers = Singleton<ActorManager>.GetInstance().Customers.Where(c => c.IsWorkingOnShoppingList && !c.HasImpulsiveBuy);
                        if (!customers.NullOrEmpty())
                        {
                            for (int i = 0; i < count; ++i)
                                try
                                {
                                    customers.Random().TriggerImpulsiveBuy(Singleton<ElementManager>.GetInstance().GetElements<Shelf>().Random());
                                }
                                catch { }
                        }
                    }
                }
            break;
            case Cheat.STAFF:
                if (args.Length > 0)
                {
                    if (args[0].ToLower() == "spawn" || args[0].ToLower() == "remove")
                    {
                        bool spawn = args[0].ToLower() == "spawn";
                        // The staff count defaults to 0. Spawning still makes at least one staff
                        // member, and removal deletes all staff unless a positive count limits it
                        // to the first ones.
                        amount = args.Length > 1 ? args[1].ToInt() : 0;
                        if (spawn)
                            Singleton<ActorManager>.GetInstance().Controller.SpawnStaff(Mathf.Max(1, amount));
                        else
                        {
                            List<Staff> staff = Singleton<ActorManager>.GetInstance().Staff;
                            if (amount > 0)
                                staff = staff.Take(amount).ToList();
                            staff.ForEach(c => Singleton<ActorManager>.GetInstance().DeleteActor(c));
                        }
                    }
                }
            break;
            case Cheat.SUPPLIER:
                Singleton<GameManager>.GetInstance().Market.UI_ADAPTER.SetSupplierMenuVisibility(true);
            break;
            case Cheat.COMPACTOR:
                if (args.Length > 0)
                {
                    // Waste progress is a fraction: 'clear' sets 0, 'fill N' sets N percent
                    // clamped to 0–100 (so 'fill 50' gives half), and 'fill' alone or any other
                    // word sets 1.
                    float progress = 1;
                    if (args[0].ToLower() == "clear")
                        progress = 0;
                    else if (args[0].ToLower() == "fill")
                        progress = args.Length > 1 ? 0.01f * Mathf.Clamp(args[1].ToInt(), 0, 100) : progress;
                    Singleton<GameManager>.GetInstance().Market.WasteProgress = progress;
                }
                else
                {
                    // Without arguments a tetris dialog opens. Confirming it with id 1 shows the
                    // tetris game, passing 0 and 8 rows.
                    Singleton<DialogManager>.GetInstance().CreateTetrisGameDialog(1, delegate (UIDialog dialog, int id)
                    {
                        if (id == 1)
                        {
                            Singleton<GameManager>.GetInstance().Market.UI_ADAPTER.SetTetrisGameVisibility(true, 0, 8);
                        }
                    }, true, 0);
                }
            break;
            case Cheat.TETRIS:
                // Rows are clamped to 6–15 and default to 8, and the confirm delegate captures
                // them. 5 * 60, that is 300, goes both to the dialog and to the game, where the
                // compactor path passes 0.
                int rows = args.Length > 0 ? Mathf.Clamp(args[0].ToInt(), 6, 15) : 8;
                Singleton<DialogManager>.GetInstance().CreateTetrisGameDialog(1, delegate (UIDialog dialog, int id)
                {
                    if (id == 1)
                    {
                        Singleton<GameManager>.GetInstance().Market.UI_ADAPTER.SetTetrisGameVisibility(true, 5 * 60, rows);
                    }
                }, true, 5 * 60);
            break;
            case Cheat.HELP:
                // Reset words restart help through Help.Reset, and cancel words stop it through
                // Cancel. Any other input selects a single help tag to activate.
                if (args.Length > 0 && (args[0].ToLower() == "reset" || args[0].ToLower() == "true" || args[0].ToLower() == "on" || args[0].ToLower() == "enabled"))
                {
                    Help.GetInstance().Reset();
                }
                else if (args.Length > 0 && (args[0].ToLower() == "cancel" || args[0].ToLower() == "false" || args[0].ToLower() == "off" || args[0].ToLower() == "disabled"))
                {
                    Help.GetInstance().Cancel();
                }
                else
                {
                    HelpTag[] all = System.Enum.GetValues(typeof(HelpTag)) as HelpTag[];
                    HelpTag tag = HelpTag.NONE;
                    // A positive number is capped at the member count minus one and then cast to
                    // HelpTag by value. So 'help 99' selects the value count - 1 whenever 99 is
                    // larger than that.
                    if (args.Length > 0 && args[0].ToInt() > 0)
                    {
                        tag = (HelpTag)Mathf.Min(args[0].ToInt(), all.Length - 1);
                    }
                    else
                    {
                        try
                        {
                            // Otherwise the words are joined with underscores and upper-cased, so
                            // 'help shelf empty' would look up SHELF_EMPTY. With no words,
                            // Aggregate throws on the empty array; like an unknown name, this
                            // leaves NONE and nothing is shown.
                            tag = (HelpTag)Enum.Parse(typeof(HelpTag), args.Aggregate((c, n) => c + "_" + n).ToUpper());
                        }
                        catch
                        {
                            tag = HelpTag.NONE;
                        }
                    }
                    if (tag != HelpTag.NONE)
                    {
                        // The chosen tag is first activated and then validated, passing this
                        // manager and 0.5f.
                        Help.GetInstance().SetActive(tag, true, true);
                        Help.GetInstance().Validate(this, tag, null, 0.5f);
                    }
                }
            break;
            case Cheat.TUTORIAL:
                // 'tutorial off' or 'tutorial skip' skips the tutorial. Otherwise a number N picks
                // the N-th tutorial of the current market level, counting from 1 and defaulting to
                // the first.
                bool enabled = !(args.Length > 0 && (args[0].ToLower() == "off" || args[0].ToLower() == "skip"));
                int selected = enabled && args.Length > 0 ? Mathf.Max(0, args[0].ToInt() - 1) : 0;
                if (enabled)
                {
                    int marketLevel = Singleton<GameManager>.GetInstance().Market.Level;
                    AchievableTag[] all = System.Enum.GetValues(typeof(AchievableTag)) as AchievableTag[];
                    // Tutorials are the AchievableTag members with IsTutorial that belong to the
                    // current market level. If there are none, the first tutorial in enum order
                    // with a higher level is reset instead. If N exceeds the count, the level's
                    // first tutorial is used. Example: with three level-2 tutorials at level 2,
                    // 'tutorial 2' resets the second and 'tutorial 5' the first.
                    IEnumerable<AchievableTag> tutorials = all.Where(t => t.IsTutorial() && t.GetMarketLevel() == marketLevel);
                    Tutorial.GetInstance().Reset(tutorials.NullOrEmpty() ? all.First(t => t.IsTutorial() && t.GetMarketLevel() > marketLevel) : (tutorials.Count() > selected ? tutorials.ElementAt(selected) : tutorials.First()));
                }
                else
                {
                    Tutorial.GetInstance().Skip();
                }
            break;
            case Cheat.SLIDESHOW:
                // selected, declared in the TUTORIAL case, becomes a 0-based index here.
                // 'slideshow 1' gives 0, the result is clamped to the member count minus one, and
                // it is cast to SlideShowTag by value.
                selected = args.Length > 0 ? Mathf.Clamp(args[0].ToInt() - 1, 0, System.Enum.GetValues(typeof(SlideShowTag)).Length - 1) : 0;
                Singleton<DialogManager>.GetInstance().CreateSlideShowDialog((SlideShowTag)selected);
            break;
            case Cheat.CAMPAIGN:
                // The campaign index is clamped to 1–4 and defaults to 1.
                selected = args.Length > 0 ? Mathf.Clamp(args[0].ToInt(), 1, 4) : 1;
                Singleton<GameManager>.GetInstance().CampaignIndex = selected;
            break;
            case Cheat.QUEST:
                // 'quest new' advances the regular quest, or calls NextQuest(1) with 'daily'.
                // 'quest trigger daily' and 'quest trigger current' increment that quest's tag and
                // sub tag by int.MaxValue.
                if (args.Length > 0 && args[0].ToLower() == "new")
                {
                    if (args.Length > 1 && (args[1].ToLower() == "daily"))
                    {
                        Singleton<AchievableManager>.GetInstance().NextQuest(1);
                    }
                    else
                    {
                        Singleton<AchievableManager>.GetInstance().NextQuest();
                    }
                }
                else if (args.Length > 1 && args[0].ToLower() == "trigger" && args[1].ToLower() == "daily")
                {
                    Singleton<AchievableManager>.GetInstance().Increment(Singleton<AchievableManager>.GetInstance().DailyQuest.Tag, int.MaxValue, true, Singleton<AchievableManager>.GetInstance().DailyQuest.SubTag);
                }
                else if (args.Length > 1 && args[0].ToLower() == "trigger" && args[1].ToLower() == "current")
                {
                    Singleton<AchievableManager>.GetInstance().Increment(Singleton<AchievableManager>.GetInstance().CurrentQuest.Tag, int.MaxValue, true, Singleton<AchievableManager>.GetInstance().CurrentQuest.SubTag);
                }
            break;
            case Cheat.TROPHY:
                if (args.Length > 0)
                {
                    // Trophies are the AchievableTag members with IsTrophy, kept in enum order. A
                    // number picks one counting from 1, and any result outside 1 to the count
                    // falls back to the first trophy.
                    AchievableTag[] all = ((AchievableTag[])System.Enum.GetValues(typeof(AchievableTag))).Where(t => t.IsTrophy()).ToArray();
                    if (args[0].ToLower() == "all")
                    {
                        Singleton<AchievableManager>.GetInstance().TriggerAchievables(all);
                    }
                    else if (args[0].ToLower() == "reset")
                    {
                        Singleton<AchievableManager>.GetInstance().ResetAchievables(all);
                    }
                    else
                    {
                        AchievableTag tag = all[0];
                        selected = args[0].ToInt();
                        if (selected > 0 && selected <= all.Length)
                        {
                            tag = all[selected - 1];
                        }
                        Singleton<AchievableManager>.GetInstance().TriggerAchievables(new AchievableTag[] { tag });
                    }
                }
            break;
            case Cheat.EVENT:
                // 'event start T' starts special event T, cast by value with a default of 1.
                if (args.Length > 0 && args[0].ToLower() == "start")
                {
                    int type = args.Length > 1 ? args[1].ToInt() : 1;
                    Singleton<SpecialEventManager>.GetInstance().StartEvent((SpecialEventTag)type);
                }
                // The end/timer chain is a separate if from start, so every EVENT call also
                // evaluates it. 'end' stops the current event only while it is running, passing
                // true as the rescue flag when the next word is 'true'.
                if (args.Length > 0 && args[0].ToLower() == "end")
                {
                    bool rescue = args.Length > 1 && args[1].ToLower() == "true";
                    SpecialEvent evt = Singleton<SpecialEventManager>.GetInstance().CurrentEvent;
                    if (evt != null && evt.IsRunning)
                        evt.OnEnd(rescue);
                }
                else if (args.Length > 0 && args[0].ToLower() == "timer")
                {
                    // 'event timer S' sets IntervalSeconds from a float that float.TryParse reads
                    // in the current culture. It defaults to 510, an unparsable value also gives
                    // 510, and the result is floored at 0.
                    float value = 510;
                    float parsed;
                    if (args.Length > 1 && float.TryParse(args[1], out parsed))
                    {
                        value = parsed;
                    }
                    value = Mathf.Max(0, value);
                    Singleton<SpecialEventManager>.GetInstance().IntervalSeconds = value;
                }
            break;
            case Cheat.SEASON:
                SeasonTag[] seasons = System.Enum.GetValues(typeof(SeasonTag)) as SeasonTag[];
                // 'summer' selects 0 and 'winter' 1. A positive number is clamped to the last
                // member, and anything else gives 0. The value is cast to SeasonTag, set on a new
                // SeasonManager, and then the MARKET scene reloads.
                if (args.Length > 0 && args[0].ToLower() == "summer")
                {
                    selected = 0;
                }
                else if (args.Length > 0 && args[0].ToLower() == "winter")
                {
                    selected = 1;
                }
                else
                {
                    selected = Mathf.Clamp(args.Length > 0 && args[0].ToInt() > 0 ? args[0].ToInt() : 0, 0, seasons.Length - 1);
                }
                new SeasonManager().CurrentSeason = (SeasonTag)selected;
                Scenes.Load(Scene.MARKET, true, false);
            break;
            case Cheat.BAKE:
            {
                // The product is clamped to 1–4, defaults to 1 and is captured by the confirm
                // delegate. That delegate shows the baking game with this product and 6, while 60
                // goes to the dialog.
                int product = Mathf.Clamp(args.Length > 0 && args[0].ToInt() > 0 ? args[0].ToInt() : 1, 1, 4);
                Singleton<DialogManager>.GetInstance().CreateBakingGameDialog(1, product, delegate (UIDialog dialog, int id)
                {
                    if (id == 1)
                    {
                        Singleton<GameManager>.GetInstance().Market.UI_ADAPTER.SetBakingGameVisibility(true, product, 6);
                    }
                }, true, 60);
            }
            break;
            case Cheat.SPEED:
                int speed = args.Length > 0 ? args[0].ToInt() : 1;
                UISpeed uiSpeed = UI.GetInstance().Find<UISpeed>();
                // When a UISpeed is found, the speed goes through it. Otherwise Time.timeScale is
                // set directly, so 'speed 0' stops scaled time and 'speed 2' doubles it.
                if (uiSpeed)
                {
                    uiSpeed.SetSpeed(speed, true);
                }
                else
                {
                    Time.timeScale = speed;
                }
            break;
            case Cheat.SAVE:
                // 'save auto N' with N above 0 sets the auto-save interval. Every other form,
                // including 'save auto 0', saves immediately.
                int interval = args.Length > 1 && args[0].ToLower() == "auto" ? args[1].ToInt() : 0;
                if (interval > 0)
                    Singleton<GameManager>.GetInstance().SetAutoSaveInterval(interval);
                else
                    Singleton<GameManager>.GetInstance().Save();
            break;
            case Cheat.LANGUAGE:
                // The first word is parsed into a Language through EnumExtensions.TryParse, with
                // Language.DE as its last argument, and the result is applied at once.
                Language language = EnumExtensions.TryParse(Language.DE, args.Length > 0 ? args[0] : string.Empty, Language.DE);
                LanguageManager.GetInstance().SetLanguage(language);
            break;
            case Cheat.EASTEREGG:
                EasterEggTag[] eggs = System.Enum.GetValues(typeof(EasterEggTag)) as EasterEggTag[];
                // The easter egg index defaults to 0 and is clamped between 0 and the member count
                // minus one before the cast by value.
                selected = args.Length > 0 ? args[0].ToInt() : 0;
                selected = Mathf.Clamp(selected, 0, eggs.Length - 1);
                EasterEggs.GetInstance().OnEasterEgg((EasterEggTag)selected);
            break;
        }
    }

    /// <summary>
    /// Handlers are removed from any previously bound console first, so repeated calls leave only
    /// one subscription per handler. The console is then fetched through UI.Hide on the SCREEN
    /// canvas, and both handlers are attached to it.
    /// </summary>
    public void RegisterConsole()
    {
        if (m_Console != null)
        {
            m_Console.OnInputChangedEvent -= OnInputChangedEvent;
            m_Console.OnInputEndEvent -= OnInputEndEvent;
        }
        m_Console = UI.GetInstance().Hide<UIConsole>(CanvasTag.SCREEN, null);
        m_Console.OnInputChangedEvent += OnInputChangedEvent;
        m_Console.OnInputEndEvent += OnInputEndEvent;
    }
    #endregion
    /// <summary>
    /// Runs the layout rebuild as a coroutine, so the wait between deletion and creation can span
    /// frames.
    /// </summary>
    private void CreateDemoMarkt()
    {
        StartCoroutine(CreateDemoMarktRoutine());
    }

    /// <summary>
    /// Rebuilds a fixed demo layout for the current market level. The local factory delegates fetch
    /// entity templates from EntityLoader, set their grid position and flip, and collect them in a
    /// list. Levels 1 to 5 each have a hard-coded layout; any other level creates nothing. The
    /// entities then become elements, the map is invalidated and the shelves are refilled.
    /// </summary>
    private IEnumerator CreateDemoMarktRoutine()
    {
        Market market = Singleton<GameManager>.GetInstance().Market;
        // Every element is deleted from a copied list, passing 0. The routine then waits 0.25
        // seconds before any new element is created.
        Singleton<ElementManager>.GetInstance().GetElements<Element>().ToList().ForEach(e => Singleton<ElementManager>.GetInstance().TryDeleteElement(e, 0));
        yield return new WaitForSeconds(0.25f);

        EntityLoader loader = Singleton<EntityLoader>.GetInstance();
        List<ElementEntity> entities = new List<ElementEntity>();

        // The checkout template matches the market level and the market entity's current checkout
        // upgrade level.
        Func<Vector2, bool, ElementEntity> createCheckout = delegate (Vector2 position, bool flipped)
        {
            CheckoutEntity entity = loader.TryGetCheckout(market.Level, market.Entity.GetUpgradeLevel(typeof(CheckoutEntity)));
            entity.Position = position;
            entity.IsFlipped = flipped;

            return entity;
        };

        // Baking station templates depend only on the market level.
        Func<Vector2, bool, ElementEntity> createBakingStation = delegate (Vector2 position, bool flipped)
        {
            BakingStationEntity entity = loader.TryGetBakingStation(market.Level);
            entity.Position = position;
            entity.IsFlipped = flipped;
            return entity;
        };

        // Shelves use their product group's own upgrade level and get the product at prodIndex
        // within that group.
        Func<ProductGroup, int, Vector2, bool, ElementEntity> createShelf = delegate (ProductGroup prodGroup, int prodIndex, Vector2 position, bool flipped)
        {
            ShelfEntity entity = loader.TryGetShelf(prodGroup, market.Level, market.Entity.GetUpgradeLevel(prodGroup));
            entity.Position = position;
            entity.IsFlipped = flipped;
            entity.Product = loader.TryGetProduct(prodGroup, prodIndex);

            return entity;
        };

        // Decor templates are fetched by string ID alone, independent of market level.
        Func<string, Vector2, bool, ElementEntity> createDecor = delegate (string id, Vector2 position, bool flipped)
        {
            DecorEntity entity = loader.TryGetDecor(id);
            entity.Position = position;
            entity.IsFlipped = flipped;

            return entity;
        };

        // Level 1: one checkout, and two shelves each for four product groups, all holding product
        // 1.
        if (market.Level == 1)
        {
            entities.Add(createCheckout(new Vector2(1, 4), false));

            entities.Add(createShelf(ProductGroup.BACKERY, 1, new Vector2(1, 2), false));
            entities.Add(createShelf(ProductGroup.BACKERY, 1, new Vector2(2, 2), false));
            entities.Add(createShelf(ProductGroup.FRUITS_AND_VEGETABLES, 1, new Vector2(3, 0), true));
            entities.Add(createShelf(ProductGroup.FRUITS_AND_VEGETABLES, 1, new Vector2(4, 0), true));
            entities.Add(createShelf(ProductGroup.FLOWERS, 1, new Vector2(4, 5), true));
            entities.Add(createShelf(ProductGroup.FLOWERS, 1, new Vector2(5, 5), true));
            entities.Add(createShelf(ProductGroup.NUTRIENTS, 1, new Vector2(6, 2), false));
            entities.Add(createShelf(ProductGroup.NUTRIENTS, 1, new Vector2(6, 3), false));
        }
        else if (market.Level == 2)
        {
            // Level 2: one checkout, thirteen shelves across seven groups, and four decor pieces,
            // with Decor_m2_1 placed twice.
            entities.Add(createCheckout(new Vector2(6, 3), false));

            entities.Add(createShelf(ProductGroup.BACKERY, 1, new Vector2(8, 1), false));
            entities.Add(createShelf(ProductGroup.BACKERY, 1, new Vector2(8, 2), false));
            entities.Add(createShelf(ProductGroup.FRUITS_AND_VEGETABLES, 1, new Vector2(3, 4), true));
            entities.Add(createShelf(ProductGroup.FRUITS_AND_VEGETABLES, 2, new Vector2(4, 4), true));
            entities.Add(createShelf(ProductGroup.FLOWERS, 1, new Vector2(2, 1), true));
            entities.Add(createShelf(ProductGroup.FLOWERS, 1, new Vector2(3, 1), true));
            entities.Add(createShelf(ProductGroup.NUTRIENTS, 1, new Vector2(8, 5), false));
            entities.Add(createShelf(ProductGroup.NUTRIENTS, 2, new Vector2(8, 6), false));
            entities.Add(createShelf(ProductGroup.DRINKS, 1, new Vector2(1, 3), false));
            entities.Add(createShelf(ProductGroup.DRINKS, 2, new Vector2(1, 4), false));
            entities.Add(createShelf(ProductGroup.DAIRY, 1, new Vector2(2, 7), true));
            entities.Add(createShelf(ProductGroup.DAIRY, 2, new Vector2(3, 7), true));
            entities.Add(createShelf(ProductGroup.SNACKS, 1, new Vector2(6, 7), true));

            entities.Add(createDecor("Decor_m1_3", new Vector2(1, 7), false));
            entities.Add(createDecor("Decor_m2_1", new Vector2(5, 7), true));
            entities.Add(createDecor("Decor_m1_2", new Vector2(6, 4), true));
            entities.Add(createDecor("Decor_m2_1", new Vector2(7, 7), true));
        }
        else if (market.Level == 3)
        {
            // Level 3: two checkouts, twenty-seven shelves and six decor pieces.
            entities.Add(createCheckout(new Vector2(1, 2), false));
            entities.Add(createCheckout(new Vector2(1, 5), false));

            entities.Add(createShelf(ProductGroup.BACKERY, 1, new Vector2(12, 1), true));
            entities.Add(createShelf(ProductGroup.BACKERY, 2, new Vector2(11, 1), true));
            entities.Add(createShelf(ProductGroup.FRUITS_AND_VEGETABLES, 1, new Vector2(5, 3), true));
            entities.Add(createShelf(ProductGroup.FRUITS_AND_VEGETABLES, 2, new Vector2(6, 3), true));
            entities.Add(createShelf(ProductGroup.FRUITS_AND_VEGETABLES, 3, new Vector2(8, 4), true));
            entities.Add(createShelf(ProductGroup.FRUITS_AND_VEGETABLES, 4, new Vector2(9, 4), true));
            entities.Add(createShelf(ProductGroup.FLOWERS, 1, new Vector2(8, 1), true));
            entities.Add(createShelf(ProductGroup.FLOWERS, 1, new Vector2(7, 1), true));
            entities.Add(createShelf(ProductGroup.NUTRIENTS, 1, new Vector2(12, 10), true));
            entities.Add(createShelf(ProductGroup.NUTRIENTS, 2, new Vector2(9, 10), true));
            entities.Add(createShelf(ProductGroup.NUTRIENTS, 3, new Vector2(10, 10), true));
            entities.Add(createShelf(ProductGroup.DRINKS, 1, new Vector2(5, 7), false));
            entities.Add(createShelf(ProductGroup.DRINKS, 1, new Vector2(5, 8), false));
            entities.Add(createShelf(ProductGroup.DRINKS, 3, new Vector2(7, 8), false));
            entities.Add(createShelf(ProductGroup.DRINKS, 2, new Vector2(7, 9), false));
            entities.Add(createShelf(ProductGroup.DAIRY, 1, new Vector2(14, 9), false));
            entities.Add(createShelf(ProductGroup.DAIRY, 2, new Vector2(14, 8), false));
            entities.Add(createShelf(ProductGroup.DAIRY, 3, new Vector2(14, 7), false));
            entities.Add(createShelf(ProductGroup.SNACKS, 1, new Vector2(1, 9), false));
            entities.Add(createShelf(ProductGroup.SNACKS, 2, new Vector2(1, 8), false));
            entities.Add(createShelf(ProductGroup.CANDIES, 1, new Vector2(2, 10), true));
            entities.Add(createShelf(ProductGroup.CANDIES, 2, new Vector2(3, 10), true));
            entities.Add(createShelf(ProductGroup.FROZEN, 1, new Vector2(11, 6), false));
            entities.Add(createShelf(ProductGroup.FROZEN, 1, new Vector2(11, 7), false));
            entities.Add(createShelf(ProductGroup.MEAT_AND_FISH, 1, new Vector2(14, 3), false));
            entities.Add(createShelf(ProductGroup.MEAT_AND_FISH, 1, new Vector2(14, 4), false));
            entities.Add(createShelf(ProductGroup.CANNED, 1, new Vector2(11, 10), true));

            entities.Add(createDecor("Decor_m1_2", new Vector2(1, 4), true));
            entities.Add(createDecor("Decor_m2_1", new Vector2(4, 10), true));
            entities.Add(createDecor("Decor_m1_3", new Vector2(6, 10), false));
            entities.Add(createDecor("Decor_m3_1", new Vector2(9, 7), false));
            entities.Add(createDecor("Decor_m1_1", new Vector2(10, 4), false));
            entities.Add(createDecor("Decor_m1_3", new Vector2(14, 6), false));
        }
        else if (market.Level == 4)
        {
            // Level 4: three checkouts, one baking station, forty-three shelves and six decor
            // pieces.
            entities.Add(createCheckout(new Vector2(2, 2), false));
            entities.Add(createCheckout(new Vector2(2, 5), false));
            entities.Add(createCheckout(new Vector2(2, 8), false));
            entities.Add(createBakingStation(new Vector2(11, 3), true));

            entities.Add(createShelf(ProductGroup.BACKERY, 1, new Vector2(11, 6), false));
            entities.Add(createShelf(ProductGroup.BACKERY, 2, new Vector2(11, 7), false));
            entities.Add(createShelf(ProductGroup.BACKERY, 3, new Vector2(13, 7), false));
            entities.Add(createShelf(ProductGroup.FRUITS_AND_VEGETABLES, 1, new Vector2(6, 6), true));
            entities.Add(createShelf(ProductGroup.FRUITS_AND_VEGETABLES, 2, new Vector2(7, 6), true));
            entities.Add(createShelf(ProductGroup.FRUITS_AND_VEGETABLES, 3, new Vector2(8, 6), true));
            entities.Add(createShelf(ProductGroup.FRUITS_AND_VEGETABLES, 4, new Vector2(6, 3), true));
            entities.Add(createShelf(ProductGroup.FRUITS_AND_VEGETABLES, 5, new Vector2(7, 3), true));
            entities.Add(createShelf(ProductGroup.FRUITS_AND_VEGETABLES, 6, new Vector2(8, 3), true));
            entities.Add(createShelf(ProductGroup.FLOWERS, 1, new Vector2(8, 0), true));
            entities.Add(createShelf(ProductGroup.FLOWERS, 2, new Vector2(9, 0), true));
            entities.Add(createShelf(ProductGroup.NUTRIENTS, 1, new Vector2(13, 10), true));
            entities.Add(createShelf(ProductGroup.NUTRIENTS, 2, new Vector2(14, 10), true));
            entities.Add(createShelf(ProductGroup.NUTRIENTS, 3, new Vector2(15, 10), true));
            entities.Add(createShelf(ProductGroup.NUTRIENTS, 4, new Vector2(16, 10), true));
            entities.Add(createShelf(ProductGroup.DRINKS, 1, new Vector2(12, 0), true));
            entities.Add(createShelf(ProductGroup.DRINKS, 2, new Vector2(13, 0), true));
            entities.Add(createShelf(ProductGroup.DRINKS, 3, new Vector2(15, 0), true));
            entities.Add(createShelf(ProductGroup.DRINKS, 4, new Vector2(16, 0), true));
            entities.Add(createShelf(ProductGroup.DAIRY, 1, new Vector2(4, 11), true));
            entities.Add(createShelf(ProductGroup.DAIRY, 2, new Vector2(5, 11), true));
            entities.Add(createShelf(ProductGroup.DAIRY, 2, new Vector2(6, 11), true));
            entities.Add(createShelf(ProductGroup.DAIRY, 3, new Vector2(7, 11), true));
            entities.Add(createShelf(ProductGroup.DAIRY, 4, new Vector2(8, 11), true));
            entities.Add(createShelf(ProductGroup.SNACKS, 1, new Vector2(17, 5), false));
            entities.Add(createShelf(ProductGroup.SNACKS, 2, new Vector2(17, 4), false));
            entities.Add(createShelf(ProductGroup.SNACKS, 3, new Vector2(17, 3), false));
            entities.Add(createShelf(ProductGroup.CANDIES, 1, new Vector2(15, 6), false));
            entities.Add(createShelf(ProductGroup.CANDIES, 2, new Vector2(15, 5), false));
            entities.Add(createShelf(ProductGroup.CANDIES, 3, new Vector2(15, 4), false));
            entities.Add(createShelf(ProductGroup.CANDIES, 4, new Vector2(15, 3), false));
            entities.Add(createShelf(ProductGroup.FROZEN, 1, new Vector2(5, 9), true));
            entities.Add(createShelf(ProductGroup.FROZEN, 2, new Vector2(6, 9), true));
            entities.Add(createShelf(ProductGroup.FROZEN, 3, new Vector2(7, 9), true));
            entities.Add(createShelf(ProductGroup.MEAT_AND_FISH, 1, new Vector2(10, 11), true));
            entities.Add(createShelf(ProductGroup.MEAT_AND_FISH, 2, new Vector2(11, 11), true));
            entities.Add(createShelf(ProductGroup.CANNED, 1, new Vector2(18, 9), false));
            entities.Add(createShelf(ProductGroup.CANNED, 2, new Vector2(18, 8), false));
            entities.Add(createShelf(ProductGroup.COSMETICS, 1, new Vector2(1, 11), true));
            entities.Add(createShelf(ProductGroup.COSMETICS, 2, new Vector2(2, 11), true));
            entities.Add(createShelf(ProductGroup.BABY, 1, new Vector2(19, 6), false));
            entities.Add(createShelf(ProductGroup.PET, 1, new Vector2(19, 4), false));
            entities.Add(createShelf(ProductGroup.HOUSEHOLD, 1, new Vector2(19, 2), false));

            entities.Add(createDecor("Decor_m1_3", new Vector2(6, 3), false));
            entities.Add(createDecor("Decor_m1_3", new Vector2(18, 10), false));
            entities.Add(createDecor("Decor_m1_4", new Vector2(8, 9), false));
            entities.Add(createDecor("Decor_m2_1", new Vector2(17, 6), false));
            entities.Add(createDecor("Decor_m3_1", new Vector2(11, 8), true));
            entities.Add(createDecor("Decor_m4_1", new Vector2(11, 0), false));
        }
        else if (market.Level == 5)
        {
            // Level 5: three checkouts, one baking station, sixty-four shelves and nine decor
            // pieces.
            entities.Add(createCheckout(new Vector2(7, 6), false));
            entities.Add(createCheckout(new Vector2(10, 6), false));
            entities.Add(createCheckout(new Vector2(13, 6), false));
            entities.Add(createBakingStation(new Vector2(4, 15), false));

            entities.Add(createShelf(ProductGroup.BACKERY, 1, new Vector2(1, 12), false));
            entities.Add(createShelf(ProductGroup.BACKERY, 2, new Vector2(1, 13), false));
            entities.Add(createShelf(ProductGroup.BACKERY, 3, new Vector2(1, 15), false));
            entities.Add(createShelf(ProductGroup.BACKERY, 4, new Vector2(1, 16), false));
            entities.Add(createShelf(ProductGroup.FRUITS_AND_VEGETABLES, 1, new Vector2(14, 2), false));
            entities.Add(createShelf(ProductGroup.FRUITS_AND_VEGETABLES, 2, new Vector2(14, 1), false));
            entities.Add(createShelf(ProductGroup.FRUITS_AND_VEGETABLES, 3, new Vector2(14, 0), false));
            entities.Add(createShelf(ProductGroup.FRUITS_AND_VEGETABLES, 4, new Vector2(11, 2), false));
            entities.Add(createShelf(ProductGroup.FRUITS_AND_VEGETABLES, 5, new Vector2(11, 1), false));
            entities.Add(createShelf(ProductGroup.FRUITS_AND_VEGETABLES, 6, new Vector2(11, 0), false));
            entities.Add(createShelf(ProductGroup.FRUITS_AND_VEGETABLES, 7, new Vector2(8, 2), false));
            entities.Add(createShelf(ProductGroup.FRUITS_AND_VEGETABLES, 8, new Vector2(8, 1), false));
            entities.Add(createShelf(ProductGroup.FRUITS_AND_VEGETABLES, 9, new Vector2(8, 0), false));
            entities.Add(createShelf(ProductGroup.FRUITS_AND_VEGETABLES, 10, new Vector2(5, 1), false));
            entities.Add(createShelf(ProductGroup.FRUITS_AND_VEGETABLES, 11, new Vector2(5, 0), false));
            entities.Add(createShelf(ProductGroup.NUTRIENTS, 1, new Vector2(10, 10), false));
            entities.Add(createShelf(ProductGroup.NUTRIENTS, 2, new Vector2(10, 11), false));
            entities.Add(createShelf(ProductGroup.NUTRIENTS, 3, new Vector2(10, 13), false));
            entities.Add(createShelf(ProductGroup.NUTRIENTS, 4, new Vector2(10, 14), false));
            entities.Add(createShelf(ProductGroup.NUTRIENTS, 5, new Vector2(8, 14), false));
            entities.Add(createShelf(ProductGroup.DRINKS, 1, new Vector2(16, 6), false));
            entities.Add(createShelf(ProductGroup.DRINKS, 2, new Vector2(16, 7), false));
            entities.Add(createShelf(ProductGroup.DRINKS, 3, new Vector2(16, 8), false));
            entities.Add(createShelf(ProductGroup.DRINKS, 4, new Vector2(16, 9), false));
            entities.Add(createShelf(ProductGroup.DRINKS, 5, new Vector2(16, 10), false));
            entities.Add(createShelf(ProductGroup.FLOWERS, 1, new Vector2(6, 8), false));
            entities.Add(createShelf(ProductGroup.FLOWERS, 2, new Vector2(8, 9), false));
            entities.Add(createShelf(ProductGroup.DAIRY, 1, new Vector2(1, 5), false));
            entities.Add(createShelf(ProductGroup.DAIRY, 2, new Vector2(1, 6), false));
            entities.Add(createShelf(ProductGroup.DAIRY, 3, new Vector2(1, 7), false));
            entities.Add(createShelf(ProductGroup.DAIRY, 4, new Vector2(1, 8), false));
            entities.Add(createShelf(ProductGroup.DAIRY, 5, new Vector2(1, 9), false));
            entities.Add(createShelf(ProductGroup.DAIRY, 6, new Vector2(1, 10), false));
            entities.Add(createShelf(ProductGroup.SNACKS, 1, new Vector2(8, 11), false));
            entities.Add(createShelf(ProductGroup.SNACKS, 2, new Vector2(8, 12), false));
            entities.Add(createShelf(ProductGroup.SNACKS, 3, new Vector2(8, 13), false));
            entities.Add(createShelf(ProductGroup.CANDIES, 1, new Vector2(12, 13), false));
            entities.Add(createShelf(ProductGroup.CANDIES, 2, new Vector2(12, 14), false));
            entities.Add(createShelf(ProductGroup.CANDIES, 3, new Vector2(14, 11), false));
            entities.Add(createShelf(ProductGroup.CANDIES, 4, new Vector2(14, 12), false));
            entities.Add(createShelf(ProductGroup.CANDIES, 5, new Vector2(14, 13), false));
            entities.Add(createShelf(ProductGroup.CANDIES, 6, new Vector2(14, 14), false));
            entities.Add(createShelf(ProductGroup.MEAT_AND_FISH, 1, new Vector2(1, 1), false));
            entities.Add(createShelf(ProductGroup.MEAT_AND_FISH, 2, new Vector2(1, 2), false));
            entities.Add(createShelf(ProductGroup.MEAT_AND_FISH, 3, new Vector2(1, 3), false));
            entities.Add(createShelf(ProductGroup.MEAT_AND_FISH, 4, new Vector2(1, 4), false));
            entities.Add(createShelf(ProductGroup.FROZEN, 1, new Vector2(3, 3), true));
            entities.Add(createShelf(ProductGroup.FROZEN, 2, new Vector2(3, 5), true));
            entities.Add(createShelf(ProductGroup.FROZEN, 3, new Vector2(3, 7), true));
            entities.Add(createShelf(ProductGroup.FROZEN, 4, new Vector2(3, 9), true));
            entities.Add(createShelf(ProductGroup.FROZEN, 5, new Vector2(3, 11), true));
            entities.Add(createShelf(ProductGroup.CANNED, 1, new Vector2(6, 10), false));
            entities.Add(createShelf(ProductGroup.CANNED, 2, new Vector2(6, 11), false));
            entities.Add(createShelf(ProductGroup.CANNED, 3, new Vector2(6, 12), false));
            entities.Add(createShelf(ProductGroup.CANNED, 4, new Vector2(6, 13), false));
            entities.Add(createShelf(ProductGroup.COSMETICS, 1, new Vector2(10, 17), true));
            entities.Add(createShelf(ProductGroup.COSMETICS, 2, new Vector2(11, 17), true));
            entities.Add(createShelf(ProductGroup.COSMETICS, 3, new Vector2(12, 17), true));
            entities.Add(createShelf(ProductGroup.PET, 1, new Vector2(14, 17), true));
            entities.Add(createShelf(ProductGroup.PET, 2, new Vector2(15, 17), true));
            entities.Add(createShelf(ProductGroup.BABY, 1, new Vector2(16, 12), false));
            entities.Add(createShelf(ProductGroup.BABY, 2, new Vector2(16, 13), false));
            entities.Add(createShelf(ProductGroup.HOUSEHOLD, 1, new Vector2(12, 10), false));
            entities.Add(createShelf(ProductGroup.HOUSEHOLD, 2, new Vector2(12, 11), false));

            entities.Add(createDecor("Decor_m1_3", new Vector2(16, 0), false));
            entities.Add(createDecor("Decor_m1_3", new Vector2(16, 17), false));
            entities.Add(createDecor("Decor_m1_4", new Vector2(7, 17), false));
            entities.Add(createDecor("Decor_m3_1", new Vector2(3, 13), false));
            entities.Add(createDecor("Decor_m2_1", new Vector2(14, 10), true));
            entities.Add(createDecor("Decor_m4_1", new Vector2(16, 5), false));
            entities.Add(createDecor("Decor_m5_1", new Vector2(16, 16), false));
            entities.Add(createDecor("Decor_m5_2", new Vector2(10, 9), false));
            entities.Add(createDecor("Decor_m5_3", new Vector2(12, 9), false));
        }

        // Elements are created in list order: checkouts and baking stations first, then shelves,
        // then decor. The map is invalidated once, after all of them are placed.
        entities.ForEach(e => Singleton<ElementManager>.GetInstance().CreateElement(e));
        Singleton<ElementManager>.GetInstance().Map.Invalidate();

        // refill all shelfs after creation (for sticking items correctly)
        Singleton<ElementManager>.GetInstance().GetElements<Shelf>().ToList().ForEach(s => s.FillUp(null));
    }
}
