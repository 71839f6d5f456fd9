using System;
using System.Security.Cryptography;
using System.Text;

// NOTE: Requests to the Garderen web service are signed: HMAC-SHA256 of the body with the app's key.
public static class Security
{
    public const string AUTH_SCHEME = "Garderen";

    private const string APP_KEY = "garderen-supermarket-app-key";

    public static string GetAuthHeader(string body)
    {
        using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(APP_KEY)))
        {
            return AUTH_SCHEME + " " + Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(body ?? string.Empty)));
        }
    }
}
