/*
 * Sends the game's HTTP requests for EAN lists, icons, leaderboard users and scores, and
 * translation files, using CreateRequest, GetUri and HandleResponse from the WebService base. Each
 * public method builds a request whose completion handler passes the reply to HandleResponse with
 * a listener. Most listeners treat SUCCESS and NOT_MODIFIED the same way and hand the result, or
 * null or false, to an optional callback. The parameterless constructor selects the GARDEREN_INT
 * endpoint.
 */
using System;
using BestHTTP;
using UnityEngine;

public class GarderenService : WebService
{
    public const string ENDPOINT_DEV = "GARDEREN_DEV";
    public const string ENDPOINT_INT = "GARDEREN_INT";
    public const string ENDPOINT_LIVE = "GARDEREN_LIVE";
    
    
    public const string API_PATH_EAN = "ean";
    public const string API_PATH_DATA = "data";
    public const string API_PATH_POINTS = "points";
    public const string API_PATH_LEADERBOARD = "highscore";
    public const string API_PATH_LEADERBOARD_USER = "highscore/user";
    public const string API_PATH_LEADERBOARD_TOP = "highscore/toplist";
    /// <summary>
    /// Query parameters end in an equals sign, so the value can be appended directly to form the
    /// full name=value pair.
    /// </summary>
    public const string QUERY_PARAMETER_COUNTRY_CODE = "countryCode=";
    public const string QUERY_PARAMETER_MARKET_LEVEL = "marketStage=";
    public const string QUERY_PARAMETER_ALL_COUNTRIES = "allCountries=";


    public GarderenService() : base(GarderenService.ENDPOINT_INT){}

    public GarderenService(string endpoint) : base(endpoint){}

    public void GetEanList(CountryCode countryCode, int lastModDate, OnResponseListener listener)
    {
        // The country code is sent as a query parameter and the cached date as a header, and the
        // same date is given to HandleResponse for the listener.
        var request = CreateRequest(GetUri(API_PATH_EAN, new string[] {QUERY_PARAMETER_COUNTRY_CODE + countryCode}), 
            (HTTPRequest req, HTTPResponse res) => 
            {
                HandleResponse(req, res, listener, lastModDate);
            }
        );
        request.AddHeader(HEADER_FIELD_LAST_MOD_DATE, lastModDate.ToString());
        request.Send();
    }

    public void GetEanIcon(EANEntity ean, OnResponseListener listener)
    {
        // Icon URLs are used as absolute URIs, so no endpoint path is applied, and 0 is passed as
        // the date.
        var request = CreateRequest(new Uri(ean.IconUrl),
            (HTTPRequest req, HTTPResponse res) => 
            {
             HandleResponse(req, res, listener, 0);
            }
        );

        request.Send();
    }

    public void CreateUser(PlayerEntity player, Action<PlayerEntity> callback)
    {
        var json = player.ToJson();
        // Posts the player JSON to highscore/user. The callback gets the parsed reply on success
        // and null otherwise.
        var request = CreateRequest(GetUri(API_PATH_LEADERBOARD_USER), HTTPMethods.Post, json,
            (req, res) => {
                HandleResponse(req, res, new OnResponseListener((code, httpRequest, httpResponse, lastModDate) => {
                    switch(code)
                    {
                        case ResponseCode.SUCCESS:
                        case ResponseCode.NOT_MODIFIED:
                            if(callback != null) callback(JsonUtility.FromJson<JsonPlayer>(httpResponse.DataAsText));
                            break;
                        default:
                            if(callback != null) callback(null);
                            break;
                    }
                }), 0);
            });

        Debug.Log("Content: " + json);
        request.AddHeader(HEADER_FIELD_CONTENT_TYPE, "application/json");
        // The authorization header is computed from the exact body string that is sent.
        request.AddHeader(HEADER_FIELD_AUTHORIZATION, Security.GetAuthHeader(json));
        request.Send();
    }

    public void UpdateUserScore(PlayerEntity player, Action<bool> callback = null)
    {
        var json = player.ToJson();
        // The player id goes into the path, giving highscore/user/{id}/points, and the JSON body
        // is sent with PUT.
        var request = CreateRequest(GetUri(API_PATH_LEADERBOARD_USER + "/" + player.Id + "/" + API_PATH_POINTS), HTTPMethods.Put, json, 
            (req, res) => 
            {    
                HandleResponse(req, res, new OnResponseListener((code, httpRequest, httpResponse, lastModDate) => {
                    switch(code)
                    {
                        case ResponseCode.SUCCESS:
                        case ResponseCode.NOT_MODIFIED:
                            if(callback != null) callback(true);
                            break;
                        default:
                            if(callback != null) callback(false);
                            break;
                    }
                }), 0);
            });

        request.AddHeader(HEADER_FIELD_CONTENT_TYPE, "application/json");
        request.AddHeader(HEADER_FIELD_AUTHORIZATION, Security.GetAuthHeader(json));
        request.Send();
    }

    #region Leaderboard

    public void GetLeaderboard(int marketLevel, string playerId, Action<PlayerListEntity> callback)
    {
        // An empty country code means the top list is not filtered by country.
        GetLeaderboard(marketLevel, playerId, string.Empty, callback);
    }

    public void GetLeaderboard(int marketLevel, string playerId, CountryCode countryCode, Action<PlayerListEntity> callback)
    {
        GetLeaderboard(marketLevel, playerId, countryCode.ToString(), callback);
    }

    public void GetLeaderboard(int marketLevel, string playerId, string countryCode, Action<PlayerListEntity> callback)
    {
        // Without a player id the top list is requested; with one, that user's leaderboard entry
        // is requested.
        var path = string.IsNullOrEmpty(playerId) ? API_PATH_LEADERBOARD_TOP : API_PATH_LEADERBOARD_USER + "/" + playerId;

        // Example: marketLevel 3 with no player and no country gives only marketStage=3, and
        // adding a country also adds countryCode. With a player id the market level is not sent,
        // and allCountries is True when the country code is empty and False otherwise.
        var queries = string.IsNullOrEmpty(playerId) ?
            (string.IsNullOrEmpty(countryCode) ?
                new string[] {QUERY_PARAMETER_MARKET_LEVEL + marketLevel} :
                new string[] {QUERY_PARAMETER_MARKET_LEVEL + marketLevel, QUERY_PARAMETER_COUNTRY_CODE + countryCode})
            :
                new string[] {QUERY_PARAMETER_ALL_COUNTRIES + string.IsNullOrEmpty(countryCode).ToString()};

        var request = CreateRequest(GetUri(path, queries),
            (req, res) => {
                HandleResponse(req, res, new OnResponseListener((code, httpRequest, httpResponse, lastModDate) => {
                    switch(code)
                    {
                        case ResponseCode.SUCCESS:
                        case ResponseCode.NOT_MODIFIED:
                            // The body is wrapped as the value of a Data field, so a bare JSON
                            // array can be read into a PlayerListEntity.
                            if(callback != null) callback(PlayerListEntity.FromJson("{\"Data\":" + httpResponse.DataAsText + "}"));
                            break;
                        default:
                            if(callback != null) callback(null);
                            break;
                    }
                }), 0);
            });

        // This request has no body, so the authorization header is computed from an empty string.
        request.AddHeader(HEADER_FIELD_AUTHORIZATION, Security.GetAuthHeader(string.Empty));
        request.Send();
    }

    #endregion

    #region Translation

    public void GetTranslationFile(Language language, Action<string> callback = null)
    {
        // Translations are kept in a translations folder under the persistent data path, with one
        // XML file per resource code.
        var xmlPath = Application.persistentDataPath + "/translations/";
        var resourceCode = LanguageExtensions.GetResourceCode(language);
        var fileName = resourceCode + ".xml";
        Uri endpoint = new Uri("https://storage.example/translations-intg/" + fileName);

        Debug.Log("https://storage.example/translations-intg/" + fileName);

        var request = CreateRequest(endpoint,
            (req, res) =>
            {
                HandleResponse(req, res, new OnResponseListener(
                    (code, httpRequest, httpResponse, lastModDate) =>
                    {
                        switch (code)
                        {
                            case ResponseCode.SUCCESS:
                            case ResponseCode.NOT_MODIFIED:
                                if (!System.IO.Directory.Exists(xmlPath))
                                {
                                    System.IO.Directory.CreateDirectory(xmlPath);   
                                }
                                Debug.Log("Success!");
                                // File.Create replaces any earlier copy. The stream is flushed and
                                // closed before the resource and language managers are reset and
                                // notified.
                                var file = System.IO.File.Create(xmlPath + fileName);
                                var stream = new System.IO.StreamWriter(file);
                                stream.Write(httpResponse.DataAsText);
                                stream.Flush();
                                stream.Close();
                                ResourceManager.GetInstance().ResetXMLDocument();
                                LanguageManager.GetInstance().TranslationFilesChanged();
                                // The callback receives the downloaded XML text, or null when the
                                // request fails.
                                if (callback != null) callback(httpResponse.DataAsText);
                                break;

                            default:
                                Debug.Log("Download failed!");
                                if (callback != null) callback(null);
                                break;
                        }
                    }
                ), 0);
            });

        request.Send();
    }

    #endregion
}
