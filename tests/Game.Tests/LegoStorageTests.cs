/*
 * Runs the web-service storage engine against a local WebService on a free loopback port. Login
 * must take the service's user as the profile name, and a saved state must go up to the service
 * and come back. An empty user becomes a guest whose state never reaches the service. Execute
 * pumps game frames until the operation's callback arrives.
 */
using System.Diagnostics;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

public class LegoStorageTests
{
	// The web-service engine, selected as LegoLogin does on a web player, its configuration URL set as in the inspector.
	static void SelectLego(string configUrl)
	{
		GameHost.Start("SplashScreen");
		Storage.location = StorageLocation.FILE;	// the setter makes a new engine only on a change
		Storage.location = StorageLocation.LEGO;
		// The configuration URL is set on the new engine's component right after selection, before
		// any operation runs.
		Storage.engineGameObject.GetComponent<LegoStorageEngine>().configUrl = configUrl;
	}

	internal static StorageOperation.Operation Execute(StorageOperation.Operation o, System.Func<bool> until = null)
	{
		StorageOperation.Operation done = null;
		Storage.Execute(o, x => done = x);
		Stopwatch watch = Stopwatch.StartNew();
		// Stops on the callback, on the optional until check, or after 10 s of wall-clock time,
		// returning null in the last case. Sleep(1) gives the service's threads time to answer.
		while (done == null && (until == null || !until()) && watch.Elapsed.TotalSeconds < 10) { GameHost.Run(0.02f); Thread.Sleep(1); }
		return done;
	}

	[Fact]
	public void TheLoginGivesTheServiceUserAndSavedStateGoesUpAndComesBack()
	{
		WebService service = new WebService(GameHost.FreePort(), "Ann", "t0k3n");
		service.Start();
		try
		{
			SelectLego(service.ConfigUrl);
			StorageOperation.Operation login = Execute(new StorageOperation.SimpleLoadGame());
			Assert.Equal("Ann", PlayerProfileController.get.currentProfile.name);
			Assert.Equal(ProcessState.ERROR, login.status.state);	// nothing saved yet: the service's error reply
			PlayerProfileController.get.currentProfile.mostFightLightHits = 7;
			Assert.True(Execute(new StorageOperation.SimpleSaveGame()).success);
			// The service keeps the state under the user's name.
			Assert.True(service.States.ContainsKey("Ann"));
			PlayerProfileController.get.currentProfile.mostFightLightHits = 0;
			Assert.True(Execute(new StorageOperation.SimpleLoadGame()).success);
			Assert.Equal(7, PlayerProfileController.get.currentProfile.mostFightLightHits);
		}
		finally { service.Stop(); }
	}

	[Fact]
	public void AnEmptyUserIsTheGuestWhoseStateStaysHome()
	{
		WebService service = new WebService(GameHost.FreePort(), "", "t0k3n");
		service.Start();
		try
		{
			SelectLego(service.ConfigUrl);
			Assert.True(Execute(new StorageOperation.SimpleSaveGame()).success);
			Assert.Equal(PlayerProfile.Type.GUEST, PlayerProfileController.get.currentProfile.type);
			// The guest's save is not sent to the service.
			Assert.Empty(service.States);
		}
		finally { service.Stop(); }
	}
}
