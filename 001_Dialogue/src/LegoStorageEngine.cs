/*
 * Runs save and load operations against a remote web service from a Unity coroutine. On first use
 * it finds a config address, either in the page URL or in the configUrl field. It fetches a config
 * document from there, keeps its services address plus "/Info" as the endpoint, and sets the UI
 * language from the reported culture. Each operation then asks for a token, matches the current
 * player profile to the token's user, and sends one save or load query. Every query is built as
 * input XML, sent through ExecuteQuery, decoded, and parsed by its Query subclass into a result
 * and data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using System.Globalization;
using ICSharpCode.SharpZipLib.GZip;

public class LegoStorageEngine : StorageEngine 
{
	/// <summary>
	/// Session credential taken from the gettoken reply. The code must be non-empty before any save
	/// or load query is sent, and the user decides which player profile becomes current.
	/// </summary>
	private struct Token
	{
		public string code;
		public string user;
		public override string ToString()
		{
			return "(code: " + code + ", user: " + user + ")";
		}
	}
	
	Token token = new Token();

	/// <summary>
	/// Service endpoint. It stays empty until the config step succeeds and is then reused by later
	/// operations; while it is still empty, each operation tries the config step again.
	/// </summary>
	string url = "";
	/// <summary>
	/// Log kept newest first by DebugLog and capped at 5000 characters.
	/// </summary>
	string log = "";
	/// <summary>
	/// Config address used outside the web player, where GetConfigUrl puts it into a made-up query
	/// string.
	/// </summary>
	public string configUrl = "http://config.example/public/game/config.aspx";
	
	public LegoStorageEngine() : base () { }
		
	/// <summary>
	/// Maps culture prefixes to language names. GetLanguageFromCulture takes the first entry whose
	/// code starts the culture string, so both Norwegian codes give the same language.
	/// </summary>
	static Pair<string, string>[] cultureTable = new Pair<string, string>[] {
		new Pair<string, string>("cs", "Czech"),
		new Pair<string, string>("da", "Danish"),
		new Pair<string, string>("en", "English"),
		new Pair<string, string>("fi", "Finnish"),
		new Pair<string, string>("fr", "French"),
		new Pair<string, string>("de", "German"),
		new Pair<string, string>("hu", "Hungarian"),
		new Pair<string, string>("it", "Italian"),
		new Pair<string, string>("nb", "Norwegian"),
		new Pair<string, string>("nn", "Norwegian"),
		new Pair<string, string>("pl", "Polish"),
		new Pair<string, string>("ru", "Russian"),
		new Pair<string, string>("es", "Spanish"),
		new Pair<string, string>("sv", "Swedish")
	};
	
	/// <summary>
	/// Runs up to three stages in order: config, then token, then the operation's own query. Each
	/// later stage is skipped once status is ERROR, and a missing token or an ERROR status ends in
	/// the failure branch at the bottom.
	/// </summary>
	protected override IEnumerator ExecuteOperation(StorageOperation.Operation operation)
	{	
		if (this.url == "") {
			string configUrl = GetConfigUrl();
			if (configUrl != "") {
				this.url = configUrl;
				ReadConfiguration configQuery = new ReadConfiguration();
				// The config query has empty input, so ExecuteQuery sends a plain GET to url,
				// which must hold the config address at this point; url is overwritten with the
				// services address just after. It passes lastQuery false, so a successful config
				// fetch does not finish the operation's status.
				yield return StartCoroutine("ExecuteQuery", new object[] { configQuery, false });
				this.url = configQuery.url;
				// An empty servicesUrl leaves url empty, which skips the token stage. Example: a
				// servicesUrl of X becomes X/Info.
				if (this.url != "")
					this.url += "/Info";
				Debug.Log("Got service URL: " + this.url);
				LocalizationController.currentLanguage = GetLanguageFromCulture(configQuery.culture);
				Debug.Log("Got language \"" + LocalizationController.currentLanguage + "\" from culture \"" + configQuery.culture + "\"");
			}
		}
		
		if (this.url != "" && status.state != ProcessState.ERROR)
		{
			Query tokenQuery = new GetToken();
			// The token is fetched again for every operation, unlike the config, which is fetched
			// only while url is empty.
			yield return StartCoroutine("ExecuteQuery", new object[] { tokenQuery, false });
			this.token = (tokenQuery as GetToken).token;
			// An empty user name switches to the guest profile. Any other new name is added as a
			// profile and made current.
			if (token.user != PlayerProfileController.get.currentProfile.name) {
				Debug.Log("User logged in: " + token.user);
				if (token.user == "") {
					PlayerProfileController.get.UseGuestProfile();
				} else {
					PlayerProfile profile = new PlayerProfile(this.token.user);
					PlayerProfileController.get.AddProfile(profile);
					PlayerProfileController.get.SetCurrentProfile(profile.name);
				}
			}
		}
		
		// Reached with an empty token code or an ERROR status, for example after a failed config
		// or token query; the else branch then marks the operation as failed.
		if (this.token.code != "" && status.state != ProcessState.ERROR)
		{
			Query query = null;
			if (operation is StorageOperation.SimpleSaveGame) {
				// For guest profiles no query is sent, and the status is SUCCESS with an
				// explanatory message; this holds for both save and load.
				if (PlayerProfileController.get.currentProfile.type != PlayerProfile.Type.GUEST) {
					query = new UploadSavegame(operation as StorageOperation.SimpleSaveGame, this.token); 
				} else {
					status.SetStatus(ProcessState.SUCCESS, "Operation unavailable for guest users: " + operation.GetType().ToString());
				}
			} else if (operation is StorageOperation.SimpleLoadGame) {
				if (PlayerProfileController.get.currentProfile.type != PlayerProfile.Type.GUEST) {
					query = new GetSavegameData(operation as StorageOperation.SimpleLoadGame, this.token);
				} else {
					status.SetStatus(ProcessState.SUCCESS, "Operation unavailable for guest users: " + operation.GetType().ToString());
				}
			} else {
				Debug.LogError("Unsupported operation: " + operation.GetType().ToString());
				status.SetStatus(ProcessState.ERROR, "Unsupported operation: " + operation.GetType().ToString());
			}	
			if (query != null)
			{
				// Only this query passes lastQuery true, so its successful result is the one that
				// copies the operation's status onto the engine.
				yield return StartCoroutine("ExecuteQuery", new object[] { query, true });
			}
		}
		else
		{
			Debug.LogWarning("Error executing operation: " + operation.GetType().ToString());
			status.SetStatus(ProcessState.ERROR, "Error executing operation: " + operation.GetType().ToString());
		}
	}
	
	protected override void AbortOperation()
	{
		base.AbortOperation();
		// ExecuteQuery is always started by its string name, and that is what lets
		// StopCoroutine(string) halt a request that is still running.
		StopCoroutine("ExecuteQuery");
	}
	
	
	/// <summary>
	/// Coroutine that sends one query and stores its parsed outcome on currentOperation. args must
	/// be {Query, bool}; a failed cast or a short array is rethrown as a plain Exception.
	/// </summary>
	IEnumerator ExecuteQuery(params object[] args)
	{
		Query query = null;
		bool lastQuery = false;
		try
		{
			query = (Query)args[0];
			lastQuery = (bool)args[1];
		}
		catch { throw new Exception("Must have 2 arguments: Query and lastQuery!"); }
		
		Debug.Log("Executing query: " + (query.GetType().ToString()));
		status.SetStatus(ProcessState.BUSY, "Preparing connection");
		
		WWW www = null;
		// Empty input means a GET to url. Otherwise the input goes through
		// LegoUtilities.XOREncrypt and is posted as a form field named Input.
		if (query.input == "") 
		{
			www = new WWW(url);
		}
		else
		{
			string queryString = LegoUtilities.XOREncrypt(query.input);
			queryString = String.Format("Input={0}", queryString);
			// In form-urlencoded bodies a literal + decodes to a space, so it is escaped as %2B to
			// survive the server's decoding.
			queryString = queryString.Replace("+", "%2B");
			Hashtable header = new Hashtable();
			header.Add("Content-Type", "application/x-www-form-urlencoded");
			header.Add("Content-Length", queryString.Length);
			www = new WWW(url, new UTF8Encoding().GetBytes(queryString), header);
		}
		UpdateProgress(www);
		
		// Polls once per frame and refreshes the progress status until the request completes.
		while (www != null && www.isDone == false)
		{
			UpdateProgress(www);
			yield return 0;
		}
		
		if (www != null)
		{
			if (www.error != null) 
			{
				status.SetStatus(ProcessState.ERROR, Local.STR["ConnectionFailed"] + ": \n" + www.error);
				DebugLog(status.description);
			} 
			else 
			{
				DebugLog(status.description);
				if (www.data != null)
				{
					string responseSource = www.data.Trim();
					// The trimmed reply is unwrapped and decoded by DecryptResponse before the
					// query parses it.
					string responseDecrypted = DecryptResponse(responseSource);
					DebugLog("Server response (decrypted):\n" + responseDecrypted);
					query.ParseResponse(responseDecrypted);
					
					currentOperation.data = query.data;
					currentOperation.success = query.result;
					// After a successful non-final query (config or token), the engine status
					// stays as set during the transfer. A failure, or the success of the final
					// query, copies the operation's status across.
					if (query.result == false || (query.result == true && lastQuery)) {
						this.status = currentOperation.status;
					}
				}
				else
				{
					DebugLog("No data received from server");
					status.SetStatus(ProcessState.ERROR, Local.STR["NoDataReceived"]);
				}
			}
		}
		else
		{
			status.SetStatus(ProcessState.ERROR, Local.STR["ConnectionFailed"]);
			DebugLog("www object is null...");
		}
	}
	
	
	
	/// <summary>
	/// Turns transfer progress into a BUSY status message and updates it only when the text
	/// changes; on the web player platforms the message stays empty. Example: uploadProgress 1 and
	/// progress 0.456 give the Receiving text with 46%, and a progress of 0 gives the connecting
	/// text.
	/// </summary>
	void UpdateProgress(WWW www)
	{
		if (www != null)
		{
			string state = "";
			string message = "";
			float progress = 0;
			if (Application.platform != RuntimePlatform.WindowsWebPlayer && Application.platform != RuntimePlatform.OSXWebPlayer) 
			{
				//Unity player doesn't support this
				if (www.uploadProgress < 1) 
				{
					state = Local.STR["Sending"];
					progress = www.uploadProgress;
				}
				else
				{
					state = Local.STR["Receiving"];
					progress = www.progress;
				}
				if (progress == 0)
				{
					message = Local.STR["ConnectingToServer"] + "...";
				}
				else
				{
					message = string.Format("{0} " + Local.STR["data"] + " {1}%", state, Mathf.RoundToInt(progress*100));
				}
			}
	
			if (message != status.description)
			{
				status.SetStatus(ProcessState.BUSY, message);
				DebugLog(status.description);
			}
		}
		else
		{
			Debug.Log("LegoStorageEngine: www is null");
		}
	}
	
	void DebugLog(string s)
	{
		// Adds a timestamped line at the front and then truncates, so the oldest entries drop off
		// first once the log passes 5000 characters.
		log = "[" + DateTime.Now.ToLongTimeString() + "] " + s + '\n' + log;
		log = log.Substring(0, Mathf.Min (5000, log.Length));
	}
	
	protected void OnGUI() 
	{
		base.OnGUI();
	}
	
	/// <summary>
	/// Hex-encodes the MD5 digest of the text's bytes in the platform default encoding, two
	/// lowercase digits per byte. On an exception it logs and returns whatever was built so far.
	/// </summary>
	static string GetMD5Sum(string text)
	{
		string hashString = "";
		byte[] data = Encoding.Default.GetBytes (text);
		try
		{
			MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
			byte[] result = md5.ComputeHash (data);
			foreach (byte b in result)
				hashString += string.Format(CultureInfo.InvariantCulture, "{0:x2}", b);
		} 		
		catch (Exception e)
		{
			Debug.LogError("Unable to calculate MD5 sum. Exception:\n" + e.ToString());
		}
		return hashString;
	}

	/// <summary>
	/// On the web player the page URL must carry a configUrl query parameter. Elsewhere the
	/// configUrl field is put into a made-up URL, so the same regex applies. The captured value
	/// runs up to the next &amp; or whitespace. With no match it logs, sets ERROR and returns
	/// empty.
	/// </summary>
	string GetConfigUrl()
	{
		string result = "";
		string theURL;
		if (GameController.isWebPlayer) 
		{
			theURL = Application.absoluteURL;
		} 
		else 
		{
			theURL = "MyGame.unity3d?configUrl=" + configUrl;
		}
		Match test = new Regex(@".*\?.*&?configUrl=(?<url>[^&\s]*)",
				RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace | RegexOptions.Multiline).Match(theURL);
		if (test.Success && test.Groups["url"].Success)
			result = test.Groups["url"].Value;
		else
		{
			string msg = "Unable to read config file URL. Make sure the web player is embedded something like this: \"src=MyGame.unity3d?configUrl=http://blabla.example/config.aspx\"";
			Debug.LogError(msg + "\nsrc: " + theURL);
			status.SetStatus(ProcessState.ERROR, msg);
		}
		return result;
	}

	/// <summary>
	/// A reply wrapped in an XML declaration and a string element has its inner text passed to
	/// LegoUtilities.XORDecrypt. Anything else, such as a plain config document, is returned
	/// unchanged.
	/// </summary>
	string DecryptResponse(string data)
	{
		string result;		
		Match test = new Regex(@"\s*<\?xml.*\?>\s*<string.*>\s*(?<response>.*)\s*</string>",
				RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace | RegexOptions.Multiline).Match(data);
		if (test.Success && test.Groups["response"].Success)
		{
			result = LegoUtilities.XORDecrypt(test.Groups["response"].Value);
		}
		else
		{
			result = data;
		}
		return result;
	}
	
		
	/// <summary>
	/// Base for one request and reply. input is the XML sent (empty means a GET), and ParseResponse
	/// sets result and data, usually through SetParseResult.
	/// </summary>
	abstract class Query
	{
		public string input = "";
		protected Dictionary<string, string> _variables = new Dictionary<string, string>();
		protected string _statusText = "";
		public string statusText { get { return _statusText; } }
		protected bool _success = false;
		public bool success { get { return _success; } }
		protected bool _result = false;
		public bool result { get { return _result; } }
		protected string _data = "";
		public string data { get { return _data; } }
		
		public abstract void ParseResponse(string response);
		
		/// <summary>
		/// A reply whose root method is error logs its message, sets success to false and forces
		/// result to false. Any other reply keeps success true and the caller's result.
		/// </summary>
		protected void SetParseResult(string response, bool result)
		{
			Match test = new Regex(@"\s*<root\s*method\s*=\s*""error""\s*>\s*<message>(?<message>.*)</message>",
					RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace | RegexOptions.Multiline).Match(response);
			if (test.Success && test.Groups["message"].Success) {
				Debug.LogWarning("Error: " + test.Groups["message"].Value);
			}
			_success = !test.Success;
			_result = _success ? result : false;
		}

	}

	class ReadConfiguration : Query
	{
		public string url = "";
		public string culture = "";

		public ReadConfiguration()
		{
		}

		/// <summary>
		/// Needs servicesUrl followed by culture. Leading whitespace inside each element is
		/// dropped, but the greedy capture keeps trailing whitespace before the closing tag. With
		/// no match url stays empty and result is false.
		/// </summary>
		public override void ParseResponse (string response)
		{
			Match match = new Regex(@"(<\?xml.*\?>)?\s*<config>\s*<servicesUrl>\s*(?<url>.*)\s*</servicesUrl>\s*<culture>\s*(?<culture>.*)\s*</culture>",
					RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace | RegexOptions.Multiline).Match(response);
			if (match.Success && match.Groups["url"].Success)
			{
				url = match.Groups["url"].Value;
				culture = match.Groups["culture"].Value;
			}
			SetParseResult(response, url != "");
		}
	}
	
	class GetToken : Query
	{
		public Token token;
		
		/// <summary>
		/// The input is fixed. The token fields start empty, so a failed parse leaves token.code
		/// empty, and ExecuteOperation then treats the session as having no token.
		/// </summary>
		public GetToken()
		{
			input = @"<root method=""gettoken""/>";
			token.code = "";
			token.user = "";
		}
		
		
		/// <summary>
		/// Token and username must each sit on one line, but anything, newlines included, may lie
		/// between them. The result is true only for a non-empty token.
		/// </summary>
		public override void ParseResponse (string response)
		{
			Match match = new Regex(@"\s*<root\s*method\s*=\s*""gettoken""\s*>\s*<token>(?<token>.*)</token>[.\s\S]*<username>(?<username>.*)</username>",
					RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace | RegexOptions.Multiline).Match(response);
			if (match.Success && match.Groups["token"].Success)
			{
				token.code = match.Groups["token"].Value;
				token.user = match.Groups["username"].Value;
			}
			SetParseResult(response, token.code != "");
		}
	}

	class UploadSavegame : Query
	{
		public UploadSavegame(StorageOperation.SimpleSaveGame o, Token token)
		{
			// Sends the whole Storage.data blob built by Storage.Save. It is compressed with
			// Zip.Compress, URL-escaped, and then placed with the token code and user name in a
			// savestate request.
			string compress = Zip.Compress(Storage.data);
			compress = WWW.EscapeURL(compress);
				
			input = "<root method=\"savestate\">";
			input += '\n' + "\t" + "<token>" + token.code + "</token>";
			input += '\n' + "\t" + "<username>" + token.user + "</username>";
			input += '\n' + "\t" + "<data>" + compress + "</data>";
			input += '\n' + "</root>";
		}
		
		public override void ParseResponse(string response)
		{	
			// Any reply that is not an error root counts as a successful save.
			SetParseResult(response, true);
		}
	}
	
	class GetSavegameData : Query
	{
		public GetSavegameData(StorageOperation.SimpleLoadGame o, Token token)
		{
			// The getstate request carries only the token code and the user name.
			input = "<root method=\"getstate\">" +
						"\t<token>" + token.code + "</token>" +
						"\t<username>" + token.user + "</username>"+
					"</root>";
		}
		
		public override void ParseResponse(string response)
		{
			// Reverses the upload encoding: the data element's text is trimmed, URL-unescaped and
			// decompressed. A non-empty result replaces Storage.data, which Storage.Load then
			// reads sections from; an empty one leaves Storage.data as it was and makes the result
			// false.
			Match match = new Regex(@"\s*<root\s*method\s*=\s*""getstate""\s*>[.\s\S]*<data>(?<data>[.\s\S]*)</data>",
					RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace | RegexOptions.Multiline).Match(response);
			if (match.Success && match.Groups["data"].Success)
			{
	            _data = match.Groups["data"].Value.Trim();
                _data = WWW.UnEscapeURL(_data);
				_data = Zip.Decompress(_data);
			}
	        
			if (data != "")
				Storage.data = data;
            SetParseResult(response, data != "");
		}
	}

	/// <summary>
	/// Case-insensitive prefix match, so "en-GB" gives English and "nb-NO" gives Norwegian. No
	/// match, an empty culture included, logs and returns empty.
	/// </summary>
	string GetLanguageFromCulture(string culture)
	{
		foreach (Pair<string, string> pair in cultureTable)
		{
			if (culture.StartsWith(pair.x, StringComparison.InvariantCultureIgnoreCase))
			{
				return pair.y;
			}
		}
		Debug.Log("Culture could not be translated into a language: " + culture);
		return "";
	}
}
