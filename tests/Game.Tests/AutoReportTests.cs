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
			Assert.Equal(2, tracker.Reports.Count);
			Assert.Equal("DatabaseStorageEngine: www is null", tracker.Reports[0].description);
			Assert.Equal("Platform: OSXPlayer", tracker.Reports[0].extra);
			Assert.Equal("AutoReports", tracker.Reports[0].project);
			Assert.Null(tracker.Reports[1].extra);
		}
		finally { tracker.Stop(); PlayerPrefs.DeleteKey("AutoReport_URL"); }
	}
}
