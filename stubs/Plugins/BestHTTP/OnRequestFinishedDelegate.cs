// BestHTTP stand-in: the callback of a finished request (response is null when the request failed).
namespace BestHTTP
{
    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);
}
