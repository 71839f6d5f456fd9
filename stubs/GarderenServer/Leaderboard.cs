// Garderen web service stand-in: the players in memory, ranked by points within a market stage (and a country).
using System;
using System.Collections.Generic;
using System.Linq;

namespace GarderenServer
{
    public class Leaderboard
    {
        public const int TOP_COUNT = 100;
        public const int NEIGHBOURS = 5;

        private readonly List<Player> m_Players = new List<Player>();
        private int m_NextId = 1;

        public Player Create(Player sent)
        {
            var player = new Player { id = (m_NextId++).ToString() };
            Assign(player, sent);
            m_Players.Add(player);
            return player.Copy(Rank(player, false));
        }

        public Player Update(string id, Player sent)
        {
            var player = Find(id);
            if (player == null)
            {
                return null;
            }
            Assign(player, sent);
            return player.Copy(Rank(player, false));
        }

        public Player Find(string id)
        {
            return m_Players.FirstOrDefault(p => p.id == id);
        }

        public List<Player> Top(int marketStage, string countryCode)
        {
            return Ranked(marketStage, countryCode).Take(TOP_COUNT).Select((p, i) => p.Copy(i + 1)).ToList();
        }

        // NOTE: The player with up to NEIGHBOURS players above and below, in their market stage (and country).
        public List<Player> Around(Player player, bool allCountries)
        {
            var ranked = Ranked(player.marketStage, allCountries ? null : player.countryCode);
            int index = ranked.IndexOf(player);
            int first = Math.Max(0, index - NEIGHBOURS);
            int last = Math.Min(ranked.Count - 1, index + NEIGHBOURS);
            return Enumerable.Range(first, last - first + 1).Select(i => ranked[i].Copy(i + 1)).ToList();
        }

        private int Rank(Player player, bool allCountries)
        {
            return Ranked(player.marketStage, allCountries ? null : player.countryCode).IndexOf(player) + 1;
        }

        private List<Player> Ranked(int marketStage, string countryCode)
        {
            return m_Players
                .Where(p => p.marketStage == marketStage)
                .Where(p => string.IsNullOrEmpty(countryCode) || string.Equals(p.countryCode, countryCode, StringComparison.OrdinalIgnoreCase))
                .OrderByDescending(p => p.points)
                .ToList();
        }

        private static void Assign(Player player, Player sent)
        {
            player.name = sent.name ?? string.Empty;
            player.avatarId = sent.avatarId;
            player.marketStage = sent.marketStage;
            player.countryCode = sent.countryCode ?? string.Empty;
            player.points = sent.points;
        }
    }
}
