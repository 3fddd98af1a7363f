/*
 * Builds a signed HTTP request to the game server and sends it either synchronously or through a
 * coroutine on RESTBehaviour. Callers set Method, endpoint, Payload and handlers, then call Send
 * or SendAsync, and each of these runs materialize first. materialize adds a random salt under
 * "s", appends it to GET query strings, creates the WebRequest and writes a POST body as JSON.
 * Before writing that body it calls addMeta, which signs the method, original endpoint, content
 * type, expiry and data with a key built from the secret and the salt.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Net;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using System.Threading;
using LitJson;

public class REST {
    private const string secret_key = "YOUR_SECRET_KEY";
    /// <summary>
    /// Read once per process; falls back to a fixed default when the GAME_SERVER environment
    /// variable is unset, and endpoint is appended to it with no separator.
    /// </summary>
    public static readonly string host = Environment.GetEnvironmentVariable ("GAME_SERVER") ?? "http://api.game-server.example";

    /// <summary>
    /// Milliseconds, copied to WebRequest.Timeout in materialize.
    /// </summary>
    public int Timeout = 5000;

    public WebRequest webRequest;
	public string errorMessage;

	public HTTPMethod Method;
	public string endpoint;
	public Hashtable Payload;
	public string Response;
	public int StatusCode;
	public int Salt;
	private string _payloaddata;
	private string _originalendpoint;
	public string status;

	public delegate void CompletedEventHandler (int statusCode, string response, object args = null);
    public event CompletedEventHandler OnCompleted;

    public delegate void ErrorEventHandler (int statusCode, string response, object args = null);
    public event ErrorEventHandler OnError;

    public delegate void FailedEventHandler (ConnectionFailedType type, string errorMessage);
    public event FailedEventHandler OnFailed;

    public object Args;

    private bool isFailedEventFired;

    /// <summary>
    /// Payload starts with an empty "data" entry, so after materialize adds "s" a GET with no
    /// parameters has a count of 2.
    /// </summary>
    public REST () {
        webRequest = null;
        errorMessage = null;
        Payload = new Hashtable();
        Payload["data"] = "";
	}

	/// <summary>
	/// Trims trailing slashes from endpoint itself, not only from the returned URL.
	/// </summary>
	private string URI {
		get {
	        if (this.endpoint.EndsWith ("/")) {
	            endpoint = endpoint.TrimEnd (new char[1] { '/' });
            }
            return host + endpoint;
        }
	}

    public void AsyncComplete (int statusCode, string response) {
	 if (this.OnCompleted != null) {
		 OnCompleted (statusCode, response, this.Args);
        }
	}

    public void AsyncError (int statusCode, string response) {
	 if (this.OnError != null) {
        	this.OnError (statusCode, response, this.Args);
        }
        Debug.LogWarning (response);
	}

    /// <summary>
    /// OnFailed fires at most once per instance, but the flag is only set when a handler is
    /// attached, so a failure with no handler does not block a later one.
    /// </summary>
    public void AsyncFailed (ConnectionFailedType type, string errorMessage) {
        

        if (this.OnFailed != null) {

            if(this.isFailedEventFired)
                return;

            this.isFailedEventFired = true;
            this.OnFailed(type, errorMessage);
        }
    }

	public void materialize () {

		// Captured before the salt query is appended and before URI trims slashes, so the
		// signature covers the endpoint exactly as the caller set it.
		_originalendpoint = endpoint;

		if (this.Payload == null) {
			this.Payload = new Hashtable ();
        }
		
        // Hashtable.Add throws on an existing key, so materialize can run only once per REST
        // instance.
        this.Payload.Add("s", System.Convert.ToBase64String(HMAC.getRandomSecretKey(16)));
        
		if (this.Method == HTTPMethod.GET) {
			// A count of 2 means only "data" and "s", so the salt opens the query string, while
			// more entries expect endpoint to carry a query already. If Payload was null the count
			// is 1 and no salt is appended.
			if (this.Payload.Count == 2) {
				endpoint += "?s=" + System.Uri.EscapeDataString((string)this.Payload["s"]);
            } else if (this.Payload.Count > 2) {
                endpoint += "&s=" + System.Uri.EscapeDataString((string)this.Payload["s"]);
            }
		}

		this.webRequest = WebRequest.Create (URI);
		this.webRequest.Method = this.Method.ToString();
		this.webRequest.Timeout = Timeout;

		this.webRequest.Credentials = CredentialCache.DefaultCredentials;

		if (this.Method == HTTPMethod.POST) {
			
			this._payloaddata = JsonMapper.ToJson (this.Payload);

			this.webRequest.ContentLength = this._payloaddata.Length;
			this.webRequest.ContentType = "application/json";
		}

		addMeta();
		
		if (this.Method == HTTPMethod.POST) {

			// Errors while writing the body are caught and ignored here.
			try {
				System.IO.StreamWriter _payloadstream = new System.IO.StreamWriter (this.webRequest.GetRequestStream ());
				_payloadstream.Write (_payloaddata);
				_payloadstream.Close ();
			} catch { }
		}
	}
    
    public void addMeta() {


		// getTimeStamp returns whole Unix seconds, so a clock 1000 seconds past the epoch gives
		// 1300.
		string _timestamp = REST.getTimeStamp (new TimeSpan(0, 5, 0)).ToString (); // Current UTC time + 5 minutes
		
		string _data = string.Empty; 

		if (this.Method == HTTPMethod.POST) {

			// Data is serialized to JSON first; if that throws it is read as a string, then as an
			// int.
			try {
				_data = JsonMapper.ToJson(this.Payload["data"]);
			} catch {
				try {
					_data = (string)this.Payload["data"];
				} catch {
					_data = ((int)(this.Payload["data"])).ToString();
				}
			}
            // Replace forward-slash because API does this
            _data = _data.Replace("/", "\\/");
		} 

		// For GET, materialize sets no ContentType, so it adds nothing to the signed string.
		string _otp = this.Method.ToString ()
					+ _originalendpoint
					+ webRequest.ContentType
					+ _timestamp
					+ _data;

		// The key is the secret followed by the base64 salt, so each request is signed with a
		// different key.
		string _signature = HMAC.SignFile
						(UTF8Encoding.UTF8.GetBytes (REST.secret_key + (string)this.Payload["s"]),
						_otp);

		webRequest.Headers.Add (HttpRequestHeader.Authorization, _signature);
		webRequest.Headers.Add (HttpRequestHeader.Expires, _timestamp);
	}

	public static int getTimeStamp (TimeSpan time) {
		return (int)((TimeSpan)(DateTime.UtcNow.Add (time)
				- new DateTime (1970, 1, 1))).TotalSeconds;
	}
    
    public void SendAsync() {
		this.materialize();
        // The coroutine is started by name, so RESTBehaviour.Instance must exist and define
        // doAsync taking this REST.
        RESTBehaviour.Instance.StartCoroutine(
            "doAsync", this
        );
	}

	/// <summary>
	/// Blocks until the response arrives, and OnCompleted gets no Args here. OnError and OnFailed
	/// are not raised, so exceptions from GetResponse reach the caller.
	/// </summary>
	public void Send () {

		this.materialize();
		HttpWebResponse _httpres = (HttpWebResponse)this.webRequest.GetResponse ();
		this.StatusCode = (int)_httpres.StatusCode;
		Stream _streamresponse =_httpres. GetResponseStream ();
		StreamReader _sr = new StreamReader (_streamresponse);
		this.Response = _sr.ReadToEnd();
        
        if(this.OnCompleted != null)
            this.OnCompleted((int)StatusCode, this.Response);

		_sr.Close (); 
		_httpres.Close ();
	}
}
