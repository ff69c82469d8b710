/*
 * These tests check the CameraController in the Credits level, or in VulcDwelling for trigger
 * areas. They cover cuts, primary and secondary behaviours, effects layered on the drawn pose,
 * fades, aspect modes, saving and loading, and move actions. Effects change only what is drawn, so
 * the Seen effect, added after the others, reads the drawn pose while cam.position keeps the pose
 * the behaviour computed. A player object is made by hand when a behaviour needs something to
 * follow.
 */
using UnityEngine;
using Xunit;

public class CameraTests
{
	/// <summary>Sees the camera as it is drawn: after the effects added before it.</summary>
	class Seen : CameraEffect { public Vector3 position; public override void Apply(CameraController c) { base.Apply(c); position = c.position; } }

	static CameraController Level()
	{
		// Credits is loaded and run for 0.1 s so CameraController.get is set before the test uses
		// it.
		GameHost.Start("Credits");
		GameHost.Run(0.1f);
		return CameraController.get;
	}

	static Player MakePlayer(Vector3 at)
	{
		GameObject go = new GameObject("Player");
		go.layer = Globals.PlayerLayer;
		// A collider on the player layer is enough for the camera code to find it as a player.
		go.AddComponent(typeof(BoxCollider));
		Player p = (Player)go.AddComponent(typeof(Player));
		p.enabled = false; // only its position is needed here
		Walk(p, at);
		return p;
	}

	/// <summary>
	/// Sets both the transform and the Player's own position, then runs a frame's worth of time so
	/// the camera can follow.
	/// </summary>
	static void Walk(Player p, Vector3 to)
	{
		p.transform.position = to;
		p.position = to;
		GameHost.Run(0.1f);
	}

	/// <summary>
	/// Allows for a 0.01 error in distance, since these positions come from trigonometry and
	/// easing.
	/// </summary>
	static void Near(Vector3 expected, Vector3 actual) { Assert.True(Vector3.Distance(expected, actual) < 0.01f, expected + " != " + actual); }

	[Fact]
	public void CutsSetThePoseAndSphericalCutsClampTheirAngles()
	{
		CameraController cam = Level();
		cam.CutTo(new Vector3(1, 2, 3), Quaternion.Euler(0, 90, 0), 30f);
		GameHost.Run(0.1f);
		Near(new Vector3(1, 2, 3), cam.position);
		Near(Vector3.right, cam.forward);
		Assert.Equal(30f, cam.farCamera.fieldOfView);

		cam.distance = 100f;
		// The distance of 100 is out of range and is clamped to maxDistance. The checks below show
		// the camera sits at the target plus (0, d·cos zenith, d·sin zenith), with the zenith in
		// radians.
		cam.CutToSpherical(Vector3.one);
		Assert.Equal(cam.maxDistance, cam.distance);
		Near(Vector3.one + new Vector3(0, cam.maxDistance * Mathf.Cos(cam.zenith), cam.maxDistance * Mathf.Sin(cam.zenith)), cam.position);
		Near((Vector3.one - cam.position).normalized, cam.forward);
	}

	[Fact]
	public void ShowSphereFramesTheSphereAndAShakeMovesItThenSettles()
	{
		CameraController cam = Level();
		Vector3 center = new Vector3(5, 0, 5);
		cam.SetPrimaryBehaviour(new ShowSphere(() => new Sphere(center, 3f)));
		Seen seen = new Seen();
		// The shake lasts 0.5 s. The Seen effect added after it therefore observes the shaken pose
		// while the shake runs.
		cam.AddEffect(new ShakeCamera(Vector3.one * 5f, 2f), 0.5f);
		cam.AddEffect(seen, float.PositiveInfinity);
		GameHost.Run(0.3f);
		// The sphere just fills the view: with a 45° field of view, 3 / sin 22.5° ≈ 7.84.
		float distance = 3f / Mathf.Sin(cam.fieldOfView * Mathf.Deg2Rad / 2f);
		Vector3 pose = center + new Vector3(0, distance * Mathf.Cos(cam.zenith), distance * Mathf.Sin(cam.zenith));
		Assert.Equal(distance, cam.distance, 3);
		Near(pose, cam.position);
		Assert.True(Vector3.Distance(pose, seen.position) > 0.01f);

		// By 0.8 s the shake has expired, so the drawn pose and the computed pose agree again.
		GameHost.Run(0.5f);
		Near(pose, seen.position);
		Near(pose, cam.position);
		Assert.DoesNotContain(GameHost.Output, l => l.StartsWith("error:") && l.Contains("Camera"));
	}

	[Fact]
	public void SmoothCameraEasesAJumpByItsFactor()
	{
		CameraController cam = Level();
		Seen seen = new Seen();
		cam.CutTo(Vector3.zero, Quaternion.identity, 45f);
		// A factor of 0.5 closes half the remaining gap each frame: 0 → 4 → 6 toward 8.
		cam.AddEffect(new SmoothCamera(0.5f), float.PositiveInfinity);
		cam.AddEffect(seen, float.PositiveInfinity);
		GameHost.Run(0.1f);
		cam.CutTo(new Vector3(8, 0, 0), Quaternion.identity, 45f);
		GameHost.Run(0.02f);
		Near(new Vector3(4, 0, 0), seen.position);
		GameHost.Run(0.02f);
		Near(new Vector3(6, 0, 0), seen.position);
		// The controller has already cut to 8, because the smoothing applies only to what is
		// drawn.
		Near(new Vector3(8, 0, 0), cam.position);
	}

	[Fact]
	public void FadesReachTheirColourInTheirTime()
	{
		CameraController cam = Level();
		cam.FadeOut(0.5f, Color.red);
		GameHost.Run(0.26f);
		Assert.True(cam.drawFade);
		// At 0.26 s into a 0.5 s fade the alpha should be about half.
		Assert.InRange(cam.fadeColor.a, 0.4f, 0.6f);
		GameHost.Run(0.3f);
		Assert.Equal(new Color(1, 0, 0, 1), cam.fadeColor);

		cam.FadeIn(0.5f);
		GameHost.Run(0.6f);
		Assert.Equal(0f, cam.fadeColor.a);
		// Once the fade-in completes, the fade is no longer drawn.
		Assert.False(cam.drawFade);
		Assert.DoesNotContain(GameHost.Output, l => l.StartsWith("error:") && l.Contains("Camera"));
	}

	[Fact]
	public void AspectModesGiveTheirScreenRectangles()
	{
		CameraController cam = Level();
		try
		{
			cam.aspectMode = AspectMode.NORMAL;
			// A 4:3 view inside 1280 × 720 is 720 × 4 / 3 = 960 wide, leaving (1280 − 960) / 2 =
			// 160 on each side.
			cam.SetResolution(new Resolution { width = 1280, height = 720 }, false);
			Assert.Equal(new Rect(160, 0, 960, 720), cam.screenRect);
			cam.aspectMode = AspectMode.THREE_TWO;
			cam.SetResolution(new Resolution { width = 1024, height = 768 }, false);
			// The 3:2 mode letterboxes 1024 × 768 with bars of 42 pixels above and below.
			Assert.Equal(new Rect(0, 42, 1024, 684), cam.screenRect);
			Assert.Equal(1.5f, cam.aspect);
			cam.aspectMode = AspectMode.FREE;
			cam.SetResolution(new Resolution { width = 1024, height = 768 }, false);
			Assert.Equal(new Rect(0, 0, 1024, 768), cam.screenRect);
		}
		finally { Screen.SetResolution(1024, 768, false); }
	}

	[Fact]
	public void ThePlayerWalkingIntoTheLevelsCameraAreaMovesTheCameraBetweenItsHandles()
	{
		GameHost.Start("VulcDwelling");
		GameHost.Run(0.5f);
		CameraController cam = CameraController.get;
		Near(new Vector3(0, 20, 0), cam.position);

		Player.get.MoveTo(new Vector3(-3, 0, 0));	// short of the camp's trigger, which fires once a run
		GameHost.Run(9f);
		// the handles stand at (-3, 16, -1) and (-3, 15, 1.5) over (-3, 0, -2) and (-3, 0, 5): the player is 2/7 of the way
		Near(new Vector3(-3, 16f - 2f / 7f, -1f + 2.5f * 2f / 7f), cam.position);
		Near(Vector3.down, cam.forward);
		Assert.Equal(45f, cam.fieldOfView);
	}

	[Fact]
	public void FreeTrackingFollowsThePlayerAndShowAngleTakesOverUntilCleared()
	{
		CameraController cam = Level();
		Player player = MakePlayer(new Vector3(3, 0, 0));
		cam.SetPrimaryBehaviour(new FreeTracking(40f));
		Walk(player, new Vector3(3, 0, 4));
		// The tracking offset uses the same spherical form as a cut, measured from the player.
		Vector3 offset = new Vector3(0, cam.distance * Mathf.Cos(cam.zenith), cam.distance * Mathf.Sin(cam.zenith));
		Near(new Vector3(3, 0, 4) + offset, cam.position);
		Assert.Equal(40f, cam.fieldOfView);

		// A secondary behaviour overrides the primary until it is cleared, and then the tracked
		// pose comes back.
		cam.SetSecondaryBehaviour(new ShowAngle(new Vector3(0, 9, 0), Quaternion.identity, 20f));
		GameHost.Run(0.1f);
		Near(new Vector3(0, 9, 0), cam.position);
		cam.ClearSecondaryBehaviour();
		GameHost.Run(0.1f);
		Near(new Vector3(3, 0, 4) + offset, cam.position);
	}

	[Fact]
	public void SavedBehavioursLoadBack()
	{
		CameraController cam = Level();
		MakePlayer(Vector3.zero);
		cam.SetPrimaryBehaviour(new FreeTracking(40f));
		cam.SetSecondaryBehaviour(new ShowAngle(new Vector3(0, 9, 0), Quaternion.identity, 20f));
		// Clears the stored data so the save writes into empty storage.
		Storage.data = "";
		Assert.True(Storage.Save(cam));
		cam.Clear();
		Assert.True(Storage.Load(cam));
		// After loading, this cut is overridden by the restored secondary ShowAngle, which puts
		// the position at (0, 9, 0) and the field of view at 20.
		cam.CutTo(Vector3.zero, 47f);
		GameHost.Run(0.1f);
		Near(new Vector3(0, 9, 0), cam.position);
		Assert.Equal(20f, cam.fieldOfView);
		cam.ClearSecondaryBehaviour();
		GameHost.Run(0.1f);
		// Clearing the secondary behaviour shows that the loaded primary FreeTracking, with its
		// 40°, was restored too.
		Assert.Equal(40f, cam.fieldOfView);
	}

	[Fact]
	public void CameraMoveActionMorphsAlongItsResponseCurve()
	{
		CameraController cam = Level();
		cam.CutTo(Vector3.zero, Quaternion.identity, 45f);
		CameraMoveAction move = new CameraMoveAction(CameraMoveActionType.MORPH_TO, CurveID.EASE_IN, new Vector3(8, 0, 0), Quaternion.identity, 30f, 1f);
		// The action moves on only when Execute is called, so it is called before every step.
		// After about half its 1 s it has covered only a quarter of the 8 units (2), where a
		// linear move would be at 4.
		for (int frame = 0; frame <= 25; frame++) { move.Execute(null); GameHost.Run(0.02f); }
		Near(new Vector3(2, 0, 0), cam.position);
		while (!move.isDone) { move.Execute(null); GameHost.Run(0.02f); }
		Near(new Vector3(8, 0, 0), cam.position);
		Assert.Equal(30f, cam.fieldOfView);
	}
}
