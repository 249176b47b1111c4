using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using BestHTTP;


/// <summary>
/// One component per request: it lives on its own GameObject and destroys that object once the
/// reply is handled.
/// </summary>
public class ServerRequest : MonoBehaviour {
	
	public static readonly string HOST_MELRIRIA = "game-server.example";
	
	public delegate void OnCompletion(ServerResponse completedRequest);
	public delegate void OnFailure(ServerResponse completedRequest);

	OnCompletion onCompletion;
	OnFailure onFailure;
	
	
	/// <summary>
	/// The form is filled alongside m_Fields; sendRequest posts m_Fields while sendSessionRequest
	/// posts the form.
	/// </summary>
	WWWForm form;
	
	 List<KeyValuePair<string,string>> m_Fields = new List<KeyValuePair<string, string>>();
	
	public ServerRequest(){
	}
	
	void Awake()
	{
		// The form must exist before any addField call, which holds because AddComponent runs
		// Awake immediately.
		form = new WWWForm();	
	}
	
	void OnDestroy()
	{
		// Dropping the callbacks keeps a destroyed request from calling back into its owner.
		onCompletion = null;
		onFailure = null;
	}
	/// <summary>
	/// Only way to instanciate a ServerRequest. It instanciates a new GameObject on which ot attaches a Server Request component and returns it.
	/// </summary>
	/// <returns>The GameObject with attached ServerRequest.</returns>
    public static ServerRequest createRequest()
    {
		GameObject newRequestObject = new GameObject("ServerRequest");
        return newRequestObject.AddComponent<ServerRequest>();
    }
	/// <summary>
	/// Adds a field to the server request like a post parameternumeric value.
	/// </summary>
	/// <param name="fieldName">Field name number.</param>
	/// <param name="val">Value.</param>
	public void addField(string fieldName, int val)
	{
		this.form.AddField(fieldName, val);
		// The int is stored as its decimal string, so both overloads post text values.
		this.m_Fields.Add(new KeyValuePair<string, string>(fieldName, val.ToString()));
	}
	
	/// <summary>
	/// Adds a field to the server request like a post parameter, string value.
	/// </summary>
	/// <param name="fieldName">Field name.</param>
	/// <param name="val">Value.</param>
	public void addField(string fieldName, string val)
	{
		// Null keys or values are skipped with a warning instead of being added to the form.
		if(fieldName == null || val == null) 
		{
			MelriRia.LogManager.sharedManager.LogWarnning(string.Format("ServerRequest field key or value is null key:{0} value:{1}",fieldName,val));
			return;
		}
		this.m_Fields.Add(new KeyValuePair<string,string>(fieldName,val));
		this.form.AddField(fieldName, val);
		
	}
	
	public void addFields(Dictionary<string, string> parameters)
	{
		foreach(KeyValuePair<string, string> item in parameters)
		{
			this.addField(item.Key, item.Value);
		}
	}
	
	/// <summary>
	/// Sends the request to slotnetwork server, SSL encrypted
	/// </summary>
	/// <param name="requestUrl">Specific server url</param>
	public void sendRequest(string requestUrl)
	{
		sendRequest(requestUrl, null, null);
	}
	
	/// <summary>
	/// Sends the request to slotnetwork server, SSL encrypted
	/// </summary>
	/// <param name="requestUrl">Specific server url</param>
	public void sendRequest(string requestUrl, OnCompletion onCompletion)
	{
		sendRequest(requestUrl, onCompletion, null);
	}
	
	public void sendRequest(string requestUrl, OnCompletion onCompletion, OnFailure onFailure)
	{
		
		string serverUrl = string.Format("https://{0}/{1}", HOST_MELRIRIA, requestUrl);

        HTTPRequest www = new HTTPRequest(new System.Uri(serverUrl), HTTPMethods.Post);

        foreach (KeyValuePair<string, string> kvp in this.m_Fields)
        {
            www.AddField(kvp.Key, kvp.Value, Encoding.UTF8);
        }
		www.Send ();
		
		// Callbacks are stored after Send but before the coroutine starts, so they are set before
		// the result is read.
		this.onCompletion = onCompletion;
		this.onFailure = onFailure;
		
		StartCoroutine(getResult(www));
		
	}
	public void sendSessionRequest(string requestUrl, string sessionId, OnCompletion onCompletion)
	{
		
		// The session id goes in the query string as PHPSESSID, not in the posted fields.
		string serverUrl = string.Format("https://{0}/{1}?PHPSESSID={2}", HOST_MELRIRIA, requestUrl,sessionId);
		
        HTTPRequest www = new HTTPRequest(new System.Uri(serverUrl), HTTPMethods.Post);
        www.SetFields(this.form);
		www.Send ();
		
		// onFailure is not set here, so a failed session request only logs.
		this.onCompletion = onCompletion;

		
		StartCoroutine(getResult(www));
		
	}
	
	IEnumerator getResult(HTTPRequest www)
	{
        // Any state other than Finished counts as failure, including a server error reply that
        // still finished.
        yield return StartCoroutine(www);

        if (www.State == HTTPRequestStates.Finished)
		{
			if(this.onCompletion != null)
			{
				this.onCompletion(new ServerResponse(www));
			}
		}
		else
		{
			if(this.onFailure != null)
			{
				this.onFailure(new ServerResponse(www));
			}
			if (www.State == HTTPRequestStates.TimedOut)
			{
				Debug.LogError("error www: Processing the request Timed Out --- " + www.Uri);
			}
			else if (www.State == HTTPRequestStates.ConnectionTimedOut)
			{
				Debug.LogError("error www: Connection Timed Out --- " + www.Uri);
			}
			else
			{
				Debug.LogError("error www: " + www.Uri);
			}			
		}
          
		// Waits one frame so callbacks that touch this object complete before it is destroyed.
		yield return null; 
        
		Destroy(this.gameObject);
	}

    IEnumerator getResult(WWW www)
    {
        yield return www;
        // Only a null or empty WWW error counts as success.
        if (www.error == null || www.error == string.Empty)
        {
            if (this.onCompletion != null)
            {
                this.onCompletion(new ServerResponse(www));
            }
        }
        else
        {
            if (this.onFailure != null)
            {
                this.onFailure(new ServerResponse(www));
            }
            Debug.LogError("error www: " + www.error + " --- " + www.url);
        }
     
        yield return null;
         
        Destroy(this.gameObject);
    }
	
}
