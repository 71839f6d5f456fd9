/*
 * Maps each Cheat value to a fixed list of keyword strings. Cheats with no case get an empty list.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public static class CheatExtensions {

  /// <summary>
  /// A new array is built on every call, so callers may change the result without affecting later
  /// calls.
  /// </summary>
  public static string[] GetKeywords (this Cheat cheat) {
    switch (cheat) {
      case Cheat.INFO:
      case Cheat.MUSIC:
      case Cheat.HELP:
      case Cheat.TUTORIAL:
        // These four cheats fall through to one shared case, so all of them return the same two
        // keywords.
        return new string[] { "on", "off" };
      case Cheat.DEMO:
        // Some entries contain a space, pairing a keyword with an argument such as a number. Any
        // caller that splits input on spaces will break these entries into several parts.
        return new string[] { "market", "market 1", "market 2", "market 3", "market 4", "market 5" };
      case Cheat.RELOAD:
        return new string[] { "all", "all true" };
      case Cheat.CASH:
        return new string[] { "all", "upgrade", "boni", "booster", "packages" };
      case Cheat.BOOSTER:
        return new string[] { "1", "2", "3" };
      case Cheat.HAPPINESS:
        return new string[] { "0", "100" };
      case Cheat.GIFT:
        return new string[] { "small", "medium", "large" };
      case Cheat.DAILY:
        // Entries here mix single words with keyword and argument pairs, such as "day 5" and
        // "claimed true".
        return new string[] { "next", "reset", "day 5", "day 10", "claimed true", "claimed false" };
      case Cheat.UPGRADE:
        return new string[] { "market", "all", "shelves", "checkout", "parking", "cartstation", "staffroom", "supplier" };
      case Cheat.PROFILE:
        return new string[] { "reset" };
      case Cheat.CHECKOUT:
        return new string[] { "clear", "fill", "capacity" };
      case Cheat.SHELF:
        return new string[] { "clear", "fill", "health", "upgrade", "downgrade" };
      case Cheat.RUBBISH:
        return new string[] { "clear" };
      case Cheat.CUSTOMER:
        return new string[] { "spawn", "remove", "assist", "happiness", "impulse" };
      case Cheat.STAFF:
        return new string[] { "spawn", "remove" };
      case Cheat.COMPACTOR:
        return new string[] { "clear", "fill 100", "fill 50" };
      case Cheat.QUEST:
        return new string[] { "new current", "new daily", "trigger current", "trigger daily" };
      case Cheat.TROPHY:
        return new string[] { "all", "reset", "1" };
      case Cheat.EVENT:
        return new string[] { "start", "end", "timer" };
      case Cheat.SEASON:
        return new string[] { "summer", "winter" };
      case Cheat.SPEED:
        return new string[] { "10", "1", "0" };
      case Cheat.SAVE:
        return new string[] { "auto" };
      case Cheat.LANGUAGE:
        return new string[] { "DE", "EN" };
      case Cheat.EASTEREGG:
        return new string[] { "0" };
      case Cheat.CAMPAIGN:
        return new string[] { "1", "2", "3", "4" };
      // Any Cheat value not listed above, including ones added to the enum later, gets an empty
      // array rather than null. Callers can therefore iterate the result without a null check.
      default:
        return new string[0];
    }
  }
}
