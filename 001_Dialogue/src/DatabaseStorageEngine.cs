/*
 * Turns each storage operation into an HTTP form post to a web script and reads the plain-text
 * reply back into the operation. ExecuteOperation picks the Query subclass that matches the
 * operation's type, and that subclass's constructor fills the form fields. ExecuteQuery posts the
 * fields with an MD5 hash of the fields plus a key, polls the request every frame while updating
 * the shared status text, and then calls ParseResponse. Each ParseResponse splits the reply into
 * lines and checks a fixed header pattern; some also collect payload lines into data. The outcome
 * is copied into currentOperation, and AbortOperation stops the running ExecuteQuery coroutine by
 * name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Security.Cryptography;
using System.Text;

public class DatabaseStorageEngine : StorageEngine
{
    /// <summary>
    /// Endpoint that every query is posted to; being a public field, it can be set per instance.
    /// </summary>
    public string URL = "http://203.0.113.10/temp/dbtest/dbquery.php";

    /// <summary>
    /// Rolling text log, newest entry first, capped by DebugLog.
    /// </summary>
    string log = "";
    /// <summary>
    /// Appended to the concatenated field text before hashing, so the hash sent with each request
    /// depends on it.
    /// </summary>
    string secretKey = "YOUR_SECRET_KEY";

    /// <summary>
    /// Holds the form fields for one command and the parsed outcome of the server's reply; each
    /// subclass supplies the fields and its own reply check.
    /// </summary>
    abstract class Query
    {
        /// <summary>
        /// False when any reply line is exactly "ERROR".
        /// </summary>
        protected bool _success;
        /// <summary>
        /// The command's answer, forced to false whenever _success is false.
        /// </summary>
        protected bool _result;

        public abstract void ParseResponse(string response);

        #region get/set

        /// <summary>
        /// Each key/value pair becomes one posted form field and also feeds the request hash.
        /// </summary>
        protected Dictionary<string, string> _variables = new Dictionary<string,string>();
        public Dictionary<string, string> variables { get { return _variables; } }

        protected string _statusText = "";
        public string statusText { get { return _statusText; } }

        public bool success { get { return _success; } }
        public bool result { get { return _result; } }

        /// <summary>
        /// Payload taken from reply lines after the header; stays empty unless the header check
        /// passed.
        /// </summary>
        protected string _data = "";
        public string data { get { return _data; } }

        #endregion

        protected Query() { }

        /// <summary>
        /// Subclasses pass their own header check as result; this only adds the rule that a server
        /// "ERROR" line overrides it.
        /// </summary>
        protected void SetParseResult(string[] lines, bool result) 
        {
            int error = -1;
            // Only the first "ERROR" line matters, since finding one is enough to mark failure.
            for(int i=0; i<lines.Length; ++i) if(lines[i] == "ERROR") {
                error = i;
                break;
            }

            _success = (error == -1);
            _result = !_success? false : result;
        }
    }

    class ProfileIsUnique : Query
    {
        public ProfileIsUnique(StorageOperation.ProfileIsUnique o)
        {
            _variables["command"] = "ProfileIsUnique";
            _variables["profile_name"] = o.profileName;
        }

        public override void ParseResponse(string response)
        {
            string[] lines = response.Split('\n');
            // Example: the trimmed reply "BOOL\n1\nARRAY 1\n1" splits into exactly four lines
            // matching the pattern, so result is true; any other line count gives false.
            SetParseResult(lines, (lines.Length == 4) && (lines[0] == "BOOL") && (lines[1] == "1") && 
                    (lines[2] == "ARRAY 1") && (lines[3] == "1"));
        }
    }

    class CreateProfile : Query
    {
        public CreateProfile(StorageOperation.CreateProfile o)
         {
            _variables["command"] = "CreateProfile";
            _variables["profile_name"] = o.p.name;
            _variables["profile_password"] = o.p.password;
            _variables["profile_email"] = o.p.email;
        }

        public override void ParseResponse(string response)
        {
            string[] lines = response.Split('\n');
            // Both BOOL lines must read "1"; a reply whose second BOOL is "0" gives a false result
            // even though success stays true.
            SetParseResult(lines, (lines.Length == 4) && (lines[0] == "BOOL") && (lines[1] == "1") && 
                    (lines[2] == "BOOL") && (lines[3] == "1"));
        }
    }

    class ProfileLogin : Query
    {
        public ProfileLogin(StorageOperation.ProfileLogin o)
        {
            _variables["command"] = "ProfileLogin";
            _variables["profile_name"] = o.p.name;
            _variables["profile_password"] = o.p.password;
        }

        public override void ParseResponse(string response)
        {
            string[] lines = response.Split('\n');
            SetParseResult(lines, (lines.Length == 4) && (lines[0] == "BOOL") && (lines[1] == "1") && 
                    (lines[2] == "ARRAY 1") && (lines[3] == "1"));
        }
    }

    class RetrievePassword : Query
    {
        public RetrievePassword(StorageOperation.RetrievePassword o)
        {
            _variables["command"] = "RetrievePassword";
            _variables["login"] = o.login;
        }

        public override void ParseResponse(string response)
        {
            string[] lines = response.Split('\n');
            // Only a single BOOL line is expected here, so the reply must split into exactly two
            // lines.
            SetParseResult(lines, (lines.Length == 2) && (lines[0] == "BOOL") && (lines[1] == "1"));
        }
    }

    class UploadProfileData : Query
    {
        public UploadProfileData(StorageOperation.SaveProfile o)
        {
            _variables["command"] = "UploadProfileData";
            _variables["profile_name"] = o.p.name;
            _variables["profile_password"] = o.p.password;
            _variables["profile_email"] = o.p.email;
            // Profile data is compressed before posting, and GetProfileData decompresses it on the
            // way back.
            _variables["profile_data"] = Zip.Compress(o.profileData);
        }

        public override void ParseResponse(string response)
        {
            string[] lines = response.Split('\n');
            SetParseResult(lines, (lines.Length == 4) && (lines[0] == "BOOL") && (lines[1] == "1") && 
                    (lines[2] == "BOOL") && (lines[3] == "1"));
        }
    }

    class GetProfileData : Query
    {
        public GetProfileData(StorageOperation.LoadProfile o)
        {
            _variables["command"] = "GetProfileData";
            _variables["profile_name"] = o.p.name;
            _variables["profile_password"] = o.p.password;
        }

        public override void ParseResponse(string response)
        {
            string[] lines = response.Split('\n');
            // At least three lines are needed because lines from index 3 onward carry the payload;
            // a reply with only the header still passes and leaves data empty.
            SetParseResult(lines, (lines.Length >= 3) && (lines[0] == "BOOL") && (lines[1] == "1")
                && (lines[2] == "ARRAY 1"));
            if(_success && _result)
            {
                // The payload lines are joined without separators before decompressing, so any
                // line breaks inside the reply payload are dropped.
                for (int i = 3; i < lines.Length; ++i) _data += lines[i];
                _data = Zip.Decompress(_data);
            }
        }
    }

    class GetSavegameNames : Query
    {
        public GetSavegameNames(StorageOperation.GetSavegameNames o)
        {
            _variables["command"] = "GetSavegameNames";
            _variables["profile_name"] = o.p.name;
            _variables["profile_password"] = o.p.password;
        }

        public override void ParseResponse(string response)
        {
            string[] lines = response.Split('\n');
            SetParseResult(lines, (lines.Length >= 3) && (lines[0] == "BOOL") && (lines[1] == "1")
                && (lines[2] == "ARRAY 1"));
            if (_success && _result)
            {
                for (int i = 3; i < lines.Length; ++i)
                {
                    // Names are rejoined with "\n" between them but not after the last, e.g. lines
                    // "a" and "b" give "a\nb".
                    if(i > 3) _data += "\n";
                    _data += lines[i];
                }
            }
        }
    }

    class GetSavegameInfos : Query
    {
        public GetSavegameInfos(StorageOperation.GetSavegameInfos o)
        {
            _variables["command"] = "GetSavegameInfos";
            _variables["profile_name"] = o.p.name;
            _variables["profile_password"] = o.p.password;
        }

        public override void ParseResponse(string response)
        {
            string[] lines = response.Split('\n');
            SetParseResult(lines, (lines.Length >= 3) && (lines[0] == "BOOL") && (lines[1] == "1")
                && (lines[2] == "ARRAY 1"));
            if (_success && _result)
            {
                // Each line is decompressed separately and the results are concatenated, so every
                // line must be a complete compressed info block.
                for (int i = 3; i < lines.Length; ++i) _data += Zip.Decompress(lines[i]);
            }
        }
    }

    class UploadSavegame : Query
    {
        public UploadSavegame(StorageOperation.SaveGame o)
        {
            _variables["command"] = "UploadSavegame";
            _variables["profile_name"] = o.p.name;
            _variables["profile_password"] = o.p.password;
            _variables["savegame_id"] = o.info.name;
            // Info and game data are compressed separately and sent as two fields.
            _variables["savegame_info"] = Zip.Compress(o.infoData);
            _variables["savegame_data"] = Zip.Compress(o.gameData);
        }
        public override void ParseResponse(string response)
        {
            string[] lines = response.Split('\n');
            SetParseResult(lines, (lines.Length == 4) && (lines[0] == "BOOL") && (lines[1] == "1") && 
                    (lines[2] == "BOOL") && (lines[3] == "1"));
        }
    }

    class GetSavegameData : Query
    {
        public GetSavegameData(StorageOperation.LoadGame o)
        {
            _variables["command"] = "GetSavegameData";
            _variables["profile_name"] = o.p.name;
            _variables["profile_password"] = o.p.password;
            _variables["savegame_id"] = o.savegameName;
        }

        public override void ParseResponse(string response)
        {
            string[] lines = response.Split('\n');
            SetParseResult(lines, (lines.Length >= 3) && (lines[0] == "BOOL") && (lines[1] == "1")
                && (lines[2] == "ARRAY 1"));
            if (_success && _result)
            {
                // Same joining and decompression as GetProfileData.
                for (int i = 3; i < lines.Length; ++i) _data += lines[i];
                _data = Zip.Decompress(_data);
            }
        }
    }

    class DeleteSavegame : Query
    {
        public DeleteSavegame(StorageOperation.DeleteGame o)
        {
            _variables["command"] = "DeleteSavegame";
            _variables["profile_name"] = o.p.name;
            _variables["profile_password"] = o.p.password;
            _variables["savegame_id"] = o.savegameName;
        }

        public override void ParseResponse(string response)
        {
            string[] lines = response.Split('\n');
            SetParseResult(lines, (lines.Length == 4) && (lines[0] == "BOOL") && (lines[1] == "1") && 
                    (lines[2] == "BOOL") && (lines[3] == "1"));
        }
    }

    /// <summary>
    /// Maps the operation's runtime type to a Query; the first matching type test wins.
    /// </summary>
    protected override IEnumerator ExecuteOperation(StorageOperation.Operation o)
    {
        Query query;
        if (o is StorageOperation.ProfileIsUnique) query = new ProfileIsUnique(o as StorageOperation.ProfileIsUnique);
        else if(o is StorageOperation.CreateProfile) query = new CreateProfile(o as StorageOperation.CreateProfile);
        else if(o is StorageOperation.ProfileLogin) query = new ProfileLogin(o as StorageOperation.ProfileLogin);
        else if(o is StorageOperation.RetrievePassword) query = new RetrievePassword(o as StorageOperation.RetrievePassword);
        else if(o is StorageOperation.SaveProfile) query = new UploadProfileData(o as StorageOperation.SaveProfile);
        
        else if(o is StorageOperation.LoadProfile) query = new GetProfileData(o as StorageOperation.LoadProfile);
        else if(o is StorageOperation.GetSavegameNames) query = new GetSavegameNames(o as StorageOperation.GetSavegameNames);
        else if(o is StorageOperation.GetSavegameInfos) query = new GetSavegameInfos(o as StorageOperation.GetSavegameInfos);
        else if(o is StorageOperation.SaveGame) query = new UploadSavegame(o as StorageOperation.SaveGame);
        else if(o is StorageOperation.LoadGame) query = new GetSavegameData(o as StorageOperation.LoadGame);
        else if(o is StorageOperation.DeleteGame) query = new DeleteSavegame(o as StorageOperation.DeleteGame);
        else { query = null; Debug.LogError("Unsupported operation: "+o.GetType().ToString()); 
            // No request is made for an unsupported operation; only the error status is set.
            status.SetStatus(ProcessState.ERROR, "Unsupported operation: "+o.GetType().ToString()); }

        // Started by string name so that StopCoroutine("ExecuteQuery") in AbortOperation can stop
        // it.
        if(query != null) yield return StartCoroutine("ExecuteQuery", query);
    }

    IEnumerator ExecuteQuery(Query query)
    {
        status.SetStatus(ProcessState.BUSY, "Preparing connection");

        WWWForm form = new WWWForm();
        string query_str = "";
        foreach (KeyValuePair<string, string> pair in query.variables)
        {
            form.AddField(pair.Key, pair.Value);
            // Key and value are concatenated in dictionary enumeration order; for
            // command=ProfileIsUnique and profile_name=abc this yields
            // "commandProfileIsUniqueprofile_nameabc".
            query_str += pair.Key + pair.Value;
        }

        // The key is appended last, and the resulting hex digest is posted as the extra "hash"
        // field.
        string hash = DatabaseStorageEngine.GetMD5Sum(query_str + secretKey);
        form.AddField("hash", hash);
        WWW www = new WWW(URL, form);

        UpdateProgress(www);

        // Polls once per frame, refreshing the progress text until the request finishes.
        while ((www != null) && !www.isDone)
        {
            UpdateProgress(www);
            yield return 0;
        }

        if (www != null)
        {
            if (www.error != null)
            {
                // A transport error sets ERROR status and skips parsing entirely.
                status.SetStatus(ProcessState.ERROR, Local.STR["ConnectionFailed"]+": \n"+www.error);
                DebugLog(status.description);
            }
            else
            {            
                // Logs the last progress text reached before the reply arrived.
                DebugLog(status.description);

                if (www.data != null)
                {
                    // Trimming matters because the parsers count lines: "BOOL\n1\n" would
                    // otherwise split into three lines and fail an exact two-line check.
                    string response = www.data.Trim();
                    DebugLog("Server response:\n" + response);
                    
                    query.ParseResponse(response);

                    // success mirrors the query result, so a server "ERROR" line or a header
                    // mismatch both end as false here.
                    currentOperation.data = query.data;
                    currentOperation.success = query.result;
                    // The engine's status is replaced by the operation's own status after a parsed
                    // reply.
                    status = currentOperation.status;
                }
                else
                {
                    DebugLog("No data received from server");
                    // Counts as a failure even though the transport reported no error.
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

    protected override void AbortOperation()
    {
        base.AbortOperation();
        // Stops the running query by the name it was started with; the request object itself is
        // just no longer polled.
        StopCoroutine("ExecuteQuery");
    }

    void UpdateProgress(WWW www)
    {
        if (www != null)
        {
            string progressText;
            float progress;

            // Until the upload finishes, upload progress is shown; after that, download progress
            // is shown.
            if (www.uploadProgress < 1) { progressText = Local.STR["Sending"]; progress = www.uploadProgress; }
            else { progressText = Local.STR["Receiving"]; progress = www.progress; }

            string currentStatus;
            // Example: a progress of 0.456 gives RoundToInt(45.6) = 46, so the text reads as the
            // sending or receiving label, then the data label, then "46%".
            if (progress == 0) currentStatus = Local.STR["ConnectingToServer"] + "...";
            else currentStatus = progressText + " " + Local.STR["data"] + " " + Mathf.RoundToInt(progress * 100) + "%";

            // The status is set and logged only when the text changes, so an unchanged percentage
            // does not add a log line every frame.
            if (currentStatus != status.description)
            {
                status.SetStatus(ProcessState.BUSY, currentStatus);
                DebugLog(status.description);
            }
        }
        else AutoReport.SubmitBug("DatabaseStorageEngine: www is null", "Platform: " + Application.platform);
    }

    void DebugLog(string s)
    {
        Debug.Log(s);

        // New entries are prepended with a timestamp, so the newest is at the start.
        log = "[" + System.DateTime.Now.ToLongTimeString() + "] " + s + '\n' + log;
        // Keeping the first 5000 characters drops the oldest entries at the end.
        log = log.Substring(0, Mathf.Min(5000, log.Length));
    }

	protected void OnGUI()
    {
        // Only forwards to the base GUI drawing.
        base.OnGUI();
    }

    #region Web Security

    private static string GetMD5Sum(string text)
    {
        string hash = "";
        // The text is turned into bytes with the runtime's default encoding before hashing.
        byte[] encodedPassword = Encoding.Default.GetBytes(text);

        try
        {
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            byte[] hashEncodedPassword = md5.ComputeHash(encodedPassword);
            // Each digest byte becomes two lowercase hex digits, so the 16-byte MD5 digest gives a
            // 32-character string.
            foreach (byte b in hashEncodedPassword)
                hash += System.String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:x2}", b);
        }
        catch (System.Exception ex)
        {
            Debug.LogError("Unable to calculate MD5 sum. Exception:\n" + ex.ToString());
        }
        // Returns an empty string if creating the provider or hashing throws.
        return hash;
    }

    #endregion
}
