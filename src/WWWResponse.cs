/*
 * Wraps one server reply: body text, error message, an optional texture and an HttpStatus parsed
 * from the raw status line. Callers gate on IsResponseValid, and DeserializeResponse reads the
 * body through JsonUtility.
 */
using System;
using UnityEngine;

public class WWWResponse
{
    public enum HttpStatus { _200_OK = 200, _400_BadRequest = 400, _401_Unauthorized = 401, _403_Forbidden = 403,
        _404_NotFound = 404, _500_InternalServerError = 500, _503_ServiceUnavailable = 503, _000_NotHandled = 0
    };

    public WWWResponse(string text, string message, string status) {
        this.text = text;
        this.error = message;
        this.httpStatus = parseHttpStatus(status);
    }

    public string text { get; set; }

    public string error { get; set; }

    public Texture2D Texture { get; set; }

    public HttpStatus httpStatus { get; set; }

    /// <summary>
    /// Checks the codes in the listed order and returns the first substring match, so 'HTTP/1.1 404
    /// Not Found' gives _404_NotFound. An empty or unknown status falls back to
    /// _503_ServiceUnavailable, never _000_NotHandled.
    /// </summary>
    private HttpStatus parseHttpStatus(string status) {
        status = status.ToLower();
        if (status.Contains("200"))
        {
            return HttpStatus._200_OK;
        }
        else if (status.Contains("400"))
        {
            return HttpStatus._400_BadRequest;
        }
        else if (status.Contains("401"))
        {
            return HttpStatus._401_Unauthorized;
        }
        else if (status.Contains("403"))
        {
            return HttpStatus._403_Forbidden;
        }
        else if (status.Contains("404"))
        {
            return HttpStatus._404_NotFound;
        }
        else if (status.Contains("500"))
        {
            return HttpStatus._500_InternalServerError;
        }
        else if (status.Contains("503"))
        {
            return HttpStatus._503_ServiceUnavailable;
        }

        return HttpStatus._503_ServiceUnavailable;
    }

    public bool IsResponseValid() {
        // Among the values parseHttpStatus returns, only _200_OK lies in this range.
        return httpStatus >= HttpStatus._200_OK && httpStatus < HttpStatus._400_BadRequest;
    }

    public static T DeserializeResponse<T>(string json)
    {
        // The JSON must be an object whose keys match T's public fields.
        return JsonUtility.FromJson<T>(json);
    }
}
