/*
 * These tests send bug reports through AutoReport to a local Tracker on a free port, which the
 * AutoReport_URL preference points at. Each test deletes that key in a finally block so later code
 * does not report to a port that has closed.
 */
using UnityEngine;
using Xunit;

public class AutoReportTests
{
	static void PointAt(int port) { PlayerPrefs.SetString("AutoReport_URL", "http://127.0.0.1:" + port + "/fogbugz/scoutSubmit.asp"); }

	[Fact]
	public void SubmittedReportsReachTheTracker()
	{
		int port = GameHost.FreePort();
		Tracker tracker = new Tracker(port);
		tracker.Start();
		try
		{
			PointAt(port);
			AutoReport.SubmitBug("DatabaseStorageEngine: www is null", "Platform: OSXPlayer");
			AutoReport.SubmitBug("no extra");
			// Waits up to 100 × 50 ms = 5 s of real time for both reports.
			for (int i = 0; i < 100 && tracker.Reports.Count < 2; i++) System.Threading.Thread.Sleep(50);  // reports are sent in the background
			Assert.Equal(2, tracker.Reports.Count);
			Tracker.Report report = tracker.Reports.Find(r => r.description == "DatabaseStorageEngine: www is null");
			Assert.Equal("Platform: OSXPlayer", report.extra);
			Assert.Equal("AutoReports", report.project);
			// A report sent without extra text arrives with extra set to null.
			Assert.Null(tracker.Reports.Find(r => r.description == "no extra").extra);
		}
		finally { tracker.Stop(); PlayerPrefs.DeleteKey("AutoReport_URL"); }
	}

	[Fact]
	public void AReportToAnUnreachableTrackerDoesNotThrowIntoItsCaller()
	{
		PointAt(GameHost.FreePort());
		try { AutoReport.SubmitBug("DatabaseStorageEngine: www is null"); }
		finally { PlayerPrefs.DeleteKey("AutoReport_URL"); }
	}
}
