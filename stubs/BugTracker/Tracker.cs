// Stands in for the bug tracker AutoReport submits to (a FogBugz scoutSubmit.asp): listens on 127.0.0.1 at the port
// given on the command line, keeps each report it is sent and prints it. A report whose description is already held
// is added to that case as a new occurrence unless ForceNewBug is 1. Answers <Success>…</Success> or <Error>…</Error>.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Text;
using System.Threading;

public class Tracker
{
	public class Report { public int id; public int occurrences; public string description, extra, user, project, area; }

	public readonly List<Report> Reports = new List<Report>();
	readonly HttpListener listener = new HttpListener();

	public Tracker(int port) { listener.Prefixes.Add("http://127.0.0.1:" + port + "/"); }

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
			if (c.Request.Url.AbsolutePath != "/fogbugz/scoutSubmit.asp") { c.Response.StatusCode = 404; answer = "<Error>Not found</Error>"; }
			else answer = Submit(c.Request.QueryString);
			byte[] body = Encoding.UTF8.GetBytes(answer);
			c.Response.ContentType = "text/xml";
			c.Response.OutputStream.Write(body, 0, body.Length);
			c.Response.Close();
		}
	}

	string Submit(NameValueCollection q)
	{
		string description = q["Description"];
		if (string.IsNullOrEmpty(description)) return "<Error>Missing Description</Error>";
		lock (Reports)
		{
			Report r = q["ForceNewBug"] == "1" ? null : Reports.Find(x => x.description == description);
			if (r == null)
			{
				r = new Report { id = Reports.Count + 1, description = description, user = q["ScoutUserName"], project = q["ScoutProject"], area = q["ScoutArea"] };
				Reports.Add(r);
			}
			r.occurrences++;
			if (q["Extra"] != null) r.extra = (r.extra == null ? "" : r.extra + "\n") + q["Extra"];
			Console.WriteLine("case " + r.id + " (" + r.project + "/" + r.area + ", " + r.user + ", occurrence " + r.occurrences + "): " + description + (q["Extra"] != null ? "\n  " + q["Extra"] : ""));
			return r.occurrences == 1 ? "<Success>Case " + r.id + " opened</Success>" : "<Success>Added to case " + r.id + " (occurrence " + r.occurrences + ")</Success>";
		}
	}

	static void Main(string[] args)
	{
		Tracker t = new Tracker(int.Parse(args[0]));
		t.Start();
		Console.WriteLine("Bug tracker on http://127.0.0.1:" + args[0] + "/fogbugz/scoutSubmit.asp");
		Thread.Sleep(Timeout.Infinite);
	}
}
