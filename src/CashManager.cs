/*
 * Holds the balance for every Currency in memory and reports each change to subscribers. The
 * constructor fills the balances from Options, using each currency's default where Options has
 * nothing stored. Changes happen in memory only through DoTransaction and Clear, and they reach
 * Options only when Commit is called. Restore discards the in-memory values and reloads them.
 * Balance changes go through SetValue, which raises OnValueChangedEvent.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class CashManager {

  /// <summary>
  /// Subscribers receive the new value before the old one.
  /// </summary>
  public delegate void OnValueChangeListener (Currency currency, int newValue, int oldValue);

  private static CashManager s_Instance;

  public event OnValueChangeListener OnValueChangedEvent;

  private Dictionary<Currency, int> m_Values;

  public CashManager () {
    // Restore adds every enum value as a key, so later SetValue calls always find their currency.
    Restore ();
  }

  public static CashManager GetInstance () {
    if (s_Instance == null) {
      s_Instance = new CashManager ();
    }
    return s_Instance;
  }

  /// <summary>
  /// Only MONEY and GARDEREN_POINTS have special rates; every other pair, including same-currency
  /// pairs, uses 1.
  /// </summary>
  public static float GetExchangeRate (Currency from, Currency to) {
    float rate = 1f;
    switch (from) {
      case Currency.MONEY:
        rate = to == Currency.GARDEREN_POINTS ? 0.25f : rate;
        break;
      case Currency.GARDEREN_POINTS:
        rate = to == Currency.MONEY ? 4f : rate;
        break;
    }
    return rate;
  }

  public static int GetExchangeValue (Currency from, Currency to, int value) {
    // The product is truncated toward zero, so 10 MONEY gives 2.5 and then 2 GARDEREN_POINTS,
    // while 3 gives 0.
    return (int)(GetExchangeRate (from, to) * value);
  }

  private void OnValueChanged (Currency currency, int newValue, int oldValue) {
    if (OnValueChangedEvent != null) {
      OnValueChangedEvent (currency, newValue, oldValue);
    }
  }

  public void Commit () {
    var keys = m_Values.Keys;
    // Writes every in-memory balance, whether or not it changed.
    foreach (Currency key in keys) {
      Options.GetInstance ().SetInt (key.GetKey (), m_Values[key]);
    }
  }

  public void Restore () {
    m_Values = new Dictionary<Currency, int> ();
    var currencies = Enum.GetValues (typeof (Currency)) as Currency[];
    foreach (Currency currency in currencies) {
      m_Values.Add (currency, Options.GetInstance ().GetInt (currency.GetKey (), currency.GetDefaultValue ()));
    }
  }

  public void Clear () {
    var currencies = Enum.GetValues (typeof (Currency)) as Currency[];
    // Each currency gets its default in memory, which raises the change event, and its stored key
    // is cleared.
    currencies.ToList ().ForEach (c => {
      SetValue (c, c.GetDefaultValue ());
      Options.GetInstance ().Clear (c.GetKey ());
    });
  }

  public int GetValue (Currency currency) {
    // A currency with no entry yields 0.
    m_Values.TryGetValue (currency, out int res);
    return res;
  }

  private void SetValue (Currency currency, int value) {
    // The old value is read first so the event can report both values; an unknown currency is
    // ignored without an event.
    if (m_Values.TryGetValue (currency, out int res)) {
      m_Values[currency] = value;
      OnValueChanged (currency, value, res);
    }
  }

  private void SetValue (Quantity quantity) {
    SetValue (quantity.Currency, quantity.Amount);
  }

  private void AddValue (Currency currency, int value) {
    SetValue (currency, GetValue (currency) + value);
  }

  private void AddValue (Quantity quantity) {
    AddValue (quantity.Currency, quantity.Amount);
  }

  public bool Validate (Currency currency, int amount, bool subtract = false) {
    // The check passes when the balance after the change is not negative: with a balance of 10,
    // subtracting 15 gives -5 and fails, while subtracting 10 gives 0 and passes.
    return GetValue (currency) + (amount * (subtract ? -1 : 1)) >= 0;
  }

  public bool Validate (Currency currency, float amount, bool subtract = false) {
    // The float is truncated, so 2.9 is checked as 2.
    return Validate (currency, (int) amount, subtract);
  }

  public bool Validate (Quantity quantity, bool subtract = false) {
    return Validate (quantity.Currency, quantity.Amount, subtract);
  }

  public bool Validate (IEnumerable<Quantity> quantities, bool subtract = false) {
    return quantities.All (q => Validate (q, subtract));
  }

  public bool DoTransaction (Currency currency, int amount, bool subtract = false) {
    // The sign is applied here, so the Validate call below must not pass subtract again.
    amount *= subtract ? -1 : 1;
    // HAPPINESS has no balance check and is not stored; it goes straight to the customers.
    if (currency == Currency.HAPPINESS) {
      ApplyHappiness (amount);
      return true;
    }
    if (Validate (currency, amount)) {
      AddValue (currency, amount);
      return true;
    }
    return false;
  }

  public bool DoTransaction (Currency currency, float amount, bool subtract = false) {
    return DoTransaction (currency, (int) amount, subtract);
  }

  public void DoTransaction (IEnumerable<Quantity> quantities, bool subtract = false) {
    // Each quantity is validated and applied on its own, so ones that pass still take effect when
    // another fails.
    quantities.ToList ().ForEach (q => DoTransaction (q, subtract));
  }

  public void DoTransaction (Quantity quantity, bool subtract = false) {
    DoTransaction (quantity.Currency, quantity.Amount, subtract);
  }

  public int GetPremiumCount () {
    var currencies = (Enum.GetValues (typeof (Currency)) as Currency[])
      .Where (CurrrencyExtensions.IsPremium);
    // Adds up the balances of the currencies for which IsPremium returns true.
    return currencies.Select (c => GetValue (c)).Sum ();
  }

  public int GetPremiumMax () {
    var currencies = (Enum.GetValues (typeof (Currency)) as Currency[])
      .Where (CurrrencyExtensions.IsPremium);
    return currencies.Select (c => GetValue (c)).Max ();
  }

  private void ApplyHappiness (int amount) {
    Singleton<ActorManager>.GetInstance ().Customers.ForEach (c => {
      // The amount is scaled by 0.01, so 100 adds 1 to each customer's happiness.
      c.AddHappiness (amount * 0.01f);
    });
  }
}
