using System;

// NOTE: A player as the web service sends and receives it.
[Serializable]
public class JsonPlayer
{
    public string id;
    public string name;
    public int avatarId;
    public int marketStage;
    public string countryCode;
    public int points;
    public int position;

    public JsonPlayer()
    {
    }

    /// <summary>
    /// Copies the entity field by field, and the JSON names differ: marketStage holds MarketLevel
    /// and points holds Score; a null player throws.
    /// </summary>
    public JsonPlayer(PlayerEntity player)
    {
        id = player.Id;
        name = player.Name;
        avatarId = player.AvatarId;
        marketStage = player.MarketLevel;
        countryCode = player.CountryCode;
        points = player.Score;
        position = player.Position;
    }

    /// <summary>
    /// Builds a new PlayerEntity through its chained setters, and a null JSON player gives a null
    /// entity, not an empty one.
    /// </summary>
    public static implicit operator PlayerEntity(JsonPlayer json)
    {
        if (json == null)
        {
            return null;
        }
        return new PlayerEntity()
            .SetId(json.id)
            .SetName(json.name)
            .SetAvatarId(json.avatarId)
            .SetMarketLevel(json.marketStage)
            .SetCountryCode(json.countryCode)
            .SetScore(json.points)
            .SetPosition(json.position);
    }
}
