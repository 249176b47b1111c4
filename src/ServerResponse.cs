/*
 * Turns a BestHTTP request or WWW result into an error string and body text.
 */
using UnityEngine;
using System;
using BestHTTP;

public class ServerResponse {

    string m_error;
	public string error
    {
        get { return m_error; }
        set { m_error = value; }
    }

    string m_text;
	public string text 
    {
        get { return m_text; }
        set { m_text = value; }
    }

    /// <summary>
    /// With a response, text is the body and error is null on success or the status message
    /// otherwise; without one, error takes the exception message, and with neither, both stay null.
    /// </summary>
    public ServerResponse(HTTPRequest request)
    {
        BestHTTP.HTTPResponse response = request.Response;
        if (response != null)
        {

            this.error = response.IsSuccess ? null : response.Message;
            this.text = response.DataAsText;
        }
        else if (request.Exception != null)
        {
            this.error = request.Exception.Message;
        }
    }

    public ServerResponse(WWW response)
    {
        this.error = response.error;
        this.text = response.text;
    }
}
