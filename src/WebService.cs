/*
 * Builds URLs and BestHTTP requests for one endpoint from the endpoints scriptable, and turns the
 * answers into a ResponseCode for a listener. The constructor looks the endpoint up by name and
 * leaves m_Endpoint null, with an error logged, when no endpoint matches. GetUri and CreateRequest
 * prepare a request; HandleResponse is then called with the finished request and passes the code
 * and the last-modified date on.
 */
using System;
using System.Linq;
using System.Text;
using BestHTTP;
using UnityEngine;

public class WebService
{
    public const string HEADER_FIELD_LAST_MOD_DATE = "Last-Mod-Date";
    public const string HEADER_FIELD_CONTENT_TYPE = "Content-Type";
    public const string HEADER_FIELD_AUTHORIZATION = "Authorization";

    private const int HTTP_NOT_MODIFIED = 304;

    protected Endpoint m_Endpoint;

    public WebService(string endpointName)
    {
        var endpoints = ResourceManager.GetInstance().GetScriptable<EndpointsScriptable>(ResourceManager.SCRIPTABLE_ENDPOINTS);
        m_Endpoint = endpoints != null && endpoints.Data != null ? endpoints.Data.FirstOrDefault(e => e.Name == endpointName) : null;

        if (m_Endpoint == null)
        {
            Debug.LogError("WebService: no endpoint named " + endpointName + " in " + ResourceManager.SCRIPTABLE_ENDPOINTS);
        }
    }

    public Uri GetUri(string path)
    {
        return GetUri(path, new string[0]);
    }

    public Uri GetUri(string path, string[] queries)
    {
        // Slashes are trimmed at each join so that exactly one separates host, endpoint path and
        // path: host "h/", path "/v1/" and "/items" give h/v1/items.
        var uri = new StringBuilder(m_Endpoint.UseHTTPS ? "https://" : "http://").Append(m_Endpoint.Host.TrimEnd('/')).Append('/');

        if (!string.IsNullOrEmpty(m_Endpoint.Path))
        {
            uri.Append(m_Endpoint.Path.Trim('/')).Append('/');
        }
        uri.Append(path.TrimStart('/'));

        if (queries != null && queries.Length > 0)
        {
            // The queries are joined with & exactly as given, with no escaping.
            uri.Append('?').Append(string.Join("&", queries));
        }
        return new Uri(uri.ToString());
    }

    public HTTPRequest CreateRequest(Uri uri, OnRequestFinishedDelegate callback)
    {
        return new HTTPRequest(uri, callback);
    }

    public HTTPRequest CreateRequest(Uri uri, HTTPMethods method, string body, OnRequestFinishedDelegate callback)
    {
        var request = new HTTPRequest(uri, method, callback);
        // A null body leaves RawData unset; an empty string sets a zero-length array.
        if (body != null)
        {
            request.RawData = Encoding.UTF8.GetBytes(body);
        }
        return request;
    }

    // NOTE: 304 is NOT_MODIFIED, any other success SUCCESS with the server's last-modified date (if it sends one),
    // everything else (no answer, error status) FAILED.
    public void HandleResponse(HTTPRequest request, HTTPResponse response, OnResponseListener listener, int lastModDate)
    {
        ResponseCode code;

        if (response == null)
        {
            Debug.Log("WebService: " + request.Uri + " " + request.State + (request.Exception != null ? ": " + request.Exception.Message : string.Empty));
            code = ResponseCode.FAILED;
        }
        else if (response.StatusCode == HTTP_NOT_MODIFIED)
        {
            // Checked before IsSuccess, which in BestHTTP also counts 304 as a success.
            code = ResponseCode.NOT_MODIFIED;
        }
        else if (response.IsSuccess)
        {
            code = ResponseCode.SUCCESS;

            int serverDate;
            // The caller's lastModDate comes back unchanged unless a successful answer carries a
            // header that parses as an integer.
            if (int.TryParse(response.GetFirstHeaderValue(HEADER_FIELD_LAST_MOD_DATE), out serverDate))
            {
                lastModDate = serverDate;
            }
        }
        else
        {
            Debug.Log("WebService: " + request.Uri + " answered " + response.StatusCode + " " + response.Message);
            code = ResponseCode.FAILED;
        }

        // With no listener, the result is dropped and only the log lines remain.
        if (listener != null)
        {
            listener(code, request, response, lastModDate);
        }
    }
}
