// Garderen web service stand-in: the EAN lists per country (the same products, with EAN-13 codes under the
// country's GS1 prefix) and their icons (a small PNG in each product's colour).
using System;
using System.Collections.Generic;
using System.Linq;

namespace GarderenServer
{
    public static class EanCatalogue
    {
        // NOTE: The lists' last-modified date (unix seconds): a client that sends it gets "304 Not Modified".
        public const int LAST_MOD_DATE = 1514764800;
        public const string COMPANY = "1234";
        public const int ICON_SIZE = 16;

        private static readonly Dictionary<string, string> s_Prefixes = new Dictionary<string, string>
        {
            { "BG", "380" }, { "CZ", "859" }, { "DK", "570" }, { "AT", "900" }, { "CH", "760" }, { "DE", "400" },
            { "GR", "520" }, { "GB", "500" }, { "ES", "840" }, { "FI", "640" }, { "FR", "300" }, { "IE", "539" },
            { "HR", "385" }, { "HU", "599" }, { "IT", "800" }, { "LU", "540" }, { "LT", "477" }, { "MT", "535" },
            { "NL", "871" }, { "PL", "590" }, { "PT", "560" }, { "RO", "594" }, { "SK", "858" }, { "SI", "383" },
            { "SE", "730" }
        };

        private static readonly Product[] s_Products =
        {
            new Product("Apple juice", false, 0xE8B23A),
            new Product("Whole milk", false, 0xF2F2F2),
            new Product("Rye bread", false, 0x8B5A2B),
            new Product("Bananas", true, 0xF5D90A),
            new Product("Coffee beans", true, 0x5B3A1E),
            new Product("Dark chocolate", true, 0x3B2214),
            new Product("Spaghetti", false, 0xE9C97A),
            new Product("Tomatoes", false, 0xD9331F),
            new Product("Cheese", false, 0xF7C948),
            new Product("Muesli", true, 0xC7A46A),
            new Product("Mineral water", false, 0x6EC1E4),
            new Product("Honey", true, 0xD98E04)
        };

        public static bool IsKnownCountry(string countryCode)
        {
            return countryCode != null && s_Prefixes.ContainsKey(countryCode.ToUpperInvariant());
        }

        // NOTE: The list as the game's JsonEANList reads it; icon URLs under iconBase ("http://host:port").
        public static object GetList(string countryCode, string iconBase)
        {
            string prefix = s_Prefixes[countryCode.ToUpperInvariant()];
            return new
            {
                eans = s_Products.Select((p, i) =>
                {
                    string code = GetCode(prefix, i);
                    return new { id = (i + 1).ToString(), ean = code, name = p.Name, iconUrl = iconBase + "/icons/" + code + ".png", fairBio = p.IsFairBio };
                }).ToArray()
            };
        }

        public static string GetCode(string prefix, int productIndex)
        {
            string digits = prefix + COMPANY + (productIndex + 1).ToString("D5");
            return digits + CheckDigit(digits);
        }

        // NOTE: The icon of an EAN that one of the lists names, or null.
        public static byte[] GetIcon(string code)
        {
            if (code == null || code.Length != 13 || !code.All(char.IsDigit) || CheckDigit(code.Substring(0, 12)) != code[12]
                || !s_Prefixes.ContainsValue(code.Substring(0, 3)) || code.Substring(3, 4) != COMPANY)
            {
                return null;
            }
            int index = int.Parse(code.Substring(7, 5)) - 1;
            if (index < 0 || index >= s_Products.Length)
            {
                return null;
            }
            int color = s_Products[index].Color;
            var rgb = new byte[ICON_SIZE * ICON_SIZE * 3];
            for (int y = 0; y < ICON_SIZE; y++)
            {
                for (int x = 0; x < ICON_SIZE; x++)
                {
                    bool edge = x == 0 || y == 0 || x == ICON_SIZE - 1 || y == ICON_SIZE - 1;
                    int p = (y * ICON_SIZE + x) * 3;
                    rgb[p] = (byte)(edge ? 0 : color >> 16);
                    rgb[p + 1] = (byte)(edge ? 0 : color >> 8);
                    rgb[p + 2] = (byte)(edge ? 0 : color);
                }
            }
            return Png.Encode(ICON_SIZE, ICON_SIZE, rgb);
        }

        private static char CheckDigit(string twelveDigits)
        {
            int sum = 0;
            for (int i = 0; i < 12; i++)
            {
                sum += (twelveDigits[i] - '0') * (i % 2 == 0 ? 1 : 3);
            }
            return (char)('0' + (10 - sum % 10) % 10);
        }

        private class Product
        {
            public readonly string Name;
            public readonly bool IsFairBio;
            public readonly int Color;

            public Product(string name, bool isFairBio, int color)
            {
                Name = name;
                IsFairBio = isFairBio;
                Color = color;
            }
        }
    }
}
