// Stands in for the database service DatabaseStorageEngine posts its forms to (dbquery.php): listens on 127.0.0.1 at the
// port given on the command line and takes the form fields command, profile_name, profile_password, profile_email,
// profile_data, login, savegame_id, savegame_info and savegame_data. The hash field must be the MD5 of every other field's
// name and value, in the order sent, followed by the shared secret (the engine's, unless a second argument names another).
// It keeps the profiles and saved games it is sent, in memory, and answers in lines: BOOL 1 for a statement run,
// ARRAY 1 followed by one row a line for a query, BOOL 1 / BOOL 0 for a change made or not, ERROR and a message when the
// hash, the name and password or the command do not hold. RetrievePassword sends no mail: it answers whether the login
// (a profile name) exists.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

public class DbServer
{
	public class Savegame { public string id, info, data; }
	public class Profile { public string name, password, email, data = ""; public List<Savegame> savegames = new List<Savegame>(); }

	public readonly Dictionary<string, Profile> Profiles = new Dictionary<string, Profile>();
	readonly HttpListener listener = new HttpListener();
	readonly string secret;

	public DbServer(int port, string secret = "YOUR_SECRET_KEY")
	{
		Url = "http://127.0.0.1:" + port + "/temp/dbtest/dbquery.php";
		this.secret = secret;
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
	}

	public string Url { get; private set; }

	public void Start()
	{
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	public void Stop() { listener.Close(); }

	void Serve()
	{
		while (true)
		{
			HttpListenerContext c;
			try { c = listener.GetContext(); } catch (Exception) { return; }
			List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
			foreach (string pair in new StreamReader(c.Request.InputStream, Encoding.UTF8).ReadToEnd().Split('&'))
			{
				if (pair == "") continue;
				string[] kv = pair.Split('=', 2);
				fields.Add(new KeyValuePair<string, string>(Unescape(kv[0]), kv.Length > 1 ? Unescape(kv[1]) : ""));
			}
			string answer;
			lock (Profiles) answer = Answer(fields);
			Console.WriteLine(Field(fields, "command") + " " + (Field(fields, "profile_name") ?? Field(fields, "login")) + ": " + answer.Replace("\n", " ").Substring(0, Math.Min(60, answer.Length)));
			byte[] body = Encoding.UTF8.GetBytes(answer);
			c.Response.ContentType = "text/plain";
			c.Response.OutputStream.Write(body, 0, body.Length);
			c.Response.Close();
		}
	}

	static string Unescape(string s) { return Uri.UnescapeDataString(s.Replace("+", " ")); }

	static string Field(List<KeyValuePair<string, string>> fields, string name)
	{
		foreach (var f in fields) if (f.Key == name) return f.Value;
		return null;
	}

	string Answer(List<KeyValuePair<string, string>> fields)
	{
		StringBuilder signed = new StringBuilder();
		foreach (var f in fields) if (f.Key != "hash") signed.Append(f.Key).Append(f.Value);
		byte[] md5 = MD5.HashData(Encoding.UTF8.GetBytes(signed.ToString() + secret));
		if (Field(fields, "hash") != string.Concat(md5.Select(b => b.ToString("x2")))) return Error("Bad hash");

		string command = Field(fields, "command"), name = Field(fields, "profile_name") ?? "", password = Field(fields, "profile_password");
		Profile p;
		Profiles.TryGetValue(name, out p);
		switch (command)
		{
			case "ProfileIsUnique": return "BOOL\n1\nARRAY 1\n" + (p == null ? "1" : "0");
			case "ProfileLogin": return "BOOL\n1\nARRAY 1\n" + (p != null && p.password == password ? "1" : "0");
			case "RetrievePassword":
				Profile known;
				Profiles.TryGetValue(Field(fields, "login") ?? "", out known);
				if (known != null) Console.WriteLine("(the password of " + known.name + " would be sent to " + known.email + ")");
				return "BOOL\n" + (known != null ? "1" : "0");
			case "CreateProfile":
				if (name == "" || password == null) return Error("Name and password required");
				if (p != null) return Error("Profile exists: " + name);
				Profiles[name] = new Profile { name = name, password = password, email = Field(fields, "profile_email") ?? "" };
				return "BOOL\n1\nBOOL\n1";
		}
		if (p == null || p.password != password) return Error("Wrong name or password");
		string id = Field(fields, "savegame_id") ?? "";
		Savegame s = p.savegames.Find(g => g.id == id);
		switch (command)
		{
			case "UploadProfileData":
				p.email = Field(fields, "profile_email") ?? p.email;
				p.data = Field(fields, "profile_data") ?? "";
				return "BOOL\n1\nBOOL\n1";
			case "GetProfileData": return p.data == "" ? Error("No profile data") : "BOOL\n1\nARRAY 1\n" + p.data;
			case "GetSavegameNames": return "BOOL\n1\nARRAY 1" + string.Concat(p.savegames.Select(g => "\n" + g.id));
			case "GetSavegameInfos": return "BOOL\n1\nARRAY 1" + string.Concat(p.savegames.Select(g => "\n" + g.info));
			case "UploadSavegame":
				if (s == null) p.savegames.Add(s = new Savegame { id = id });
				s.info = Field(fields, "savegame_info") ?? "";
				s.data = Field(fields, "savegame_data") ?? "";
				return "BOOL\n1\nBOOL\n1";
			case "GetSavegameData": return s == null ? Error("No saved game " + id) : "BOOL\n1\nARRAY 1\n" + s.data;
			case "DeleteSavegame": return "BOOL\n1\nBOOL\n" + (p.savegames.Remove(s) ? "1" : "0");
		}
		return Error("Unknown command: " + command);
	}

	static string Error(string message) { return "ERROR\n" + message; }

	static void Main(string[] args)
	{
		DbServer s = args.Length > 1 ? new DbServer(int.Parse(args[0]), args[1]) : new DbServer(int.Parse(args[0]));
		s.Start();
		Console.WriteLine("Database service on " + s.Url);
		Thread.Sleep(Timeout.Infinite);
	}
}
