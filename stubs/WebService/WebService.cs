// Stands in for the web service LegoStorageEngine talks to: listens on 127.0.0.1 at the port given on the command line
// and serves the configuration document (/public/game/config.aspx: this server's address and a culture) and the /Info
// service. /Info takes the form field Input and answers in a <string> element, both in the game's own transport
// encoding (LegoUtilities): gettoken gives the token and user name from the command line (an empty user is a guest),
// savestate keeps the data it is sent for its user, getstate gives that user's data back. A wrong token, a method it
// does not know or a user with nothing saved gets <root method="error"><message>…</message></root>.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using System.Xml.Linq;

public class WebService
{
	public readonly Dictionary<string, string> States = new Dictionary<string, string>();
	readonly HttpListener listener = new HttpListener();
	readonly string address, user, token, culture;

	public WebService(int port, string user, string token, string culture = "en-GB")
	{
		address = "http://127.0.0.1:" + port;
		this.user = user;
		this.token = token;
		this.culture = culture;
		listener.Prefixes.Add(address + "/");
	}

	public string ConfigUrl { get { return address + "/public/game/config.aspx"; } }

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
			string answer;
			if (c.Request.Url.AbsolutePath == "/public/game/config.aspx")
				answer = new XElement("config", new XElement("servicesUrl", address), new XElement("culture", culture)).ToString();
			else if (c.Request.Url.AbsolutePath == "/Info")
			{
				string input = HttpUtility.ParseQueryString(new StreamReader(c.Request.InputStream, Encoding.UTF8).ReadToEnd())["Input"];
				answer = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<string xmlns=\"http://tempuri.org/\">"
					+ LegoUtilities.XOREncrypt(Info(LegoUtilities.XORDecrypt(input ?? "")).ToString()) + "</string>";
			}
			else { c.Response.StatusCode = 404; answer = "Not found"; }
			byte[] body = Encoding.UTF8.GetBytes(answer);
			c.Response.ContentType = "text/xml";
			c.Response.OutputStream.Write(body, 0, body.Length);
			c.Response.Close();
		}
	}

	XElement Info(string request)
	{
		XElement root;
		try { root = XElement.Parse(request); } catch (Exception) { return Error("Bad request"); }
		string method = (string)root.Attribute("method");
		if (method == "gettoken")
		{
			Console.WriteLine("gettoken: " + (user == "" ? "(guest)" : user));
			return Answer(method, new XElement("token", token), new XElement("username", user));
		}
		if (method != "savestate" && method != "getstate") return Error("Unknown method: " + method);
		if ((string)root.Element("token") != token) return Error("Invalid token");
		string name = (string)root.Element("username") ?? "";
		lock (States)
		{
			if (method == "savestate")
			{
				States[name] = (string)root.Element("data") ?? "";
				Console.WriteLine("savestate: " + name + ", " + States[name].Length + " characters");
				return Answer(method);
			}
			Console.WriteLine("getstate: " + name + (States.ContainsKey(name) ? ", " + States[name].Length + " characters" : ", nothing saved"));
			if (!States.ContainsKey(name)) return Error("No saved state for " + name);
			return Answer(method, new XElement("data", States[name]));
		}
	}

	static XElement Answer(string method, params XElement[] content) { return new XElement("root", new XAttribute("method", method), content, ""); }

	static XElement Error(string message) { return Answer("error", new XElement("message", message)); }

	static void Main(string[] args)
	{
		WebService s = new WebService(int.Parse(args[0]), args.Length > 1 ? args[1] : "", args.Length > 2 ? args[2] : Guid.NewGuid().ToString("N"), args.Length > 3 ? args[3] : "en-GB");
		s.Start();
		Console.WriteLine("Web service on " + s.address + "/Info, configuration at " + s.ConfigUrl);
		Thread.Sleep(Timeout.Infinite);
	}
}
