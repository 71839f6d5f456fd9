/*
 * Holds one player's leaderboard data: id, name, avatar, market level, country, score and rank
 * position. Properties are set only through chained setters that return the same instance, and
 * ToJson serializes through the JsonPlayer type.
 */
using UnityEngine;

public class PlayerEntity
{
    public string Id { get; private set; }

    public string Name { get; private set; }

    public int AvatarId { get; private set; }

    public int MarketLevel { get; private set; }

    public string CountryCode { get; private set; }

    public int Score { get; private set; }

    public int Position { get; private set; }

    /// <summary>
    /// Each setter returns this, so a player is built in one chain such as new
    /// PlayerEntity().SetId(id).SetScore(120).
    /// </summary>
    public PlayerEntity SetId(string id)
    {
        Id = id;
        return this;
    }

    public PlayerEntity SetName(string name)
    {
        Name = name;
        return this;
    }

    public PlayerEntity SetAvatarId(int avatarId)
    {
        AvatarId = avatarId;
        return this;
    }

    public PlayerEntity SetMarketLevel(int marketLevel)
    {
        MarketLevel = marketLevel;
        return this;
    }

    public PlayerEntity SetCountryCode(string countryCode)
    {
        CountryCode = countryCode;
        return this;
    }

    public PlayerEntity SetScore(int score)
    {
        Score = score;
        return this;
    }

    public PlayerEntity SetPosition(int position)
    {
        Position = position;
        return this;
    }

    public string ToJson()
    {
        // JsonUtility ignores properties, so the player is serialized through a JsonPlayer built
        // from it.
        return JsonUtility.ToJson(new JsonPlayer(this));
    }

    public override string ToString()
    {
        return string.Format("PlayerEntity[Id={0}, Name={1}, Score={2}, Position={3}]", Id, Name, Score, Position);
    }
}
