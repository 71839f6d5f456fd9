/*
 * Parses a JSON player list into PlayerEntity objects, converting each JsonPlayer through a cast.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PlayerListEntity
{
    public List<PlayerEntity> Data { get; private set; }

    // NOTE: json is {"Data": [players as the web service sends them]}.
    public static PlayerListEntity FromJson(string json)
    {
        var list = JsonUtility.FromJson<JsonPlayerList>(json);
        return new PlayerListEntity
        {
            Data = list != null && list.Data != null ? list.Data.Select(p => (PlayerEntity)p).ToList() : new List<PlayerEntity>()
        };
    }

    [Serializable]
    private class JsonPlayerList
    {
        public List<JsonPlayer> Data;
    }
}
