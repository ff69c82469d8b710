/*
 * Sends bug reports to a report server as a fire-and-forget HTTP GET, and only outside the Unity
 * editor. The query string carries the description, optional extra text and fixed user, project
 * and area fields, with ForceNewBug set to 0. ParseResult pulls the message text out of a Success
 * or Error element in a reply page.
 */
using UnityEngine;

using System.Net;
using System.Text.RegularExpressions;

//@cond Doxygen_Suppress
public static class AutoReport {
	public static void SubmitBug(string errorDescription)
	{
		SubmitBug(errorDescription, "");
	}

	public static void SubmitBug(string errorDescription, string extraInfo)
	{
		if (!Application.isEditor) {
			WebClient wc = new WebClient();
			wc.QueryString.Add("Description", errorDescription);
			// The Extra field is only sent when extraInfo is non-empty.
			if(extraInfo != "") wc.QueryString.Add("Extra", extraInfo);
			wc.QueryString.Add("ScoutUserName", "Scout");
			wc.QueryString.Add("ScoutProject", "AutoReports");
			wc.QueryString.Add("ScoutArea", "Misc");
			wc.QueryString.Add("ForceNewBug", "0");
			// The target comes from the AutoReport_URL player preference, with the built-in
			// address as fallback; no completion handler is attached, so the reply is not read
			// here.
			wc.DownloadDataAsync(new System.Uri(PlayerPrefs.GetString("AutoReport_URL", "http://203.0.113.10/fogbugz/scoutSubmit.asp")));
		}
	}

	private static string ParseResult(string result)
	{
		// Success is tested before Error, so a page holding both yields the Success text; neither
		// gives a fixed fallback string.
		if(Regex.Match(result, "<Success>(?<message>.*)</Success>", RegexOptions.IgnoreCase).Success) {
			return Regex.Match(result, "<Success>(?<message>.*)</Success>", RegexOptions.IgnoreCase).Groups["message"].Value;
		} else if(Regex.Match(result, "<Error>(?<message>.*)</Error>", RegexOptions.IgnoreCase).Success) {
			return Regex.Match(result, "<Error>(?<message>.*)</Error>", RegexOptions.IgnoreCase).Groups["message"].Value;
		} else {
			return "Unknown page format";
		}
	} 
}
//@endcond
