/*
 * Callback signature for a finished BestHTTP request and its outcome code.
 */
using BestHTTP;

public delegate void OnResponseListener(ResponseCode code, HTTPRequest request, HTTPResponse response, int lastModDate);
