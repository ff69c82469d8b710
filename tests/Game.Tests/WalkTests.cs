/*
 * Checks point-and-click walking in VulcDwelling and the path finding under it. In this level the
 * ground rises along x as Height gives, the player starts at (4, -3) and a rock at (-3, -3) is an
 * obstacle. Tests click the screen point where a world point is drawn and then follow the player's
 * position over frames. The last two tests build a small NavMesh by hand with Ring to check path
 * costs and unreachable cases without a level.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WalkTests
{
	static Transform PlayerPuppet { get { return Player.get.puppet; } }

	static void StartDwelling()
	{
		GameHost.Start("VulcDwelling");
		Options.softwareCursor = true; // the cursor kinds are drawn (an earlier test may have loaded options without)
		GameHost.Run(0.5f);
	}

	/// <summary>The host's `mouse X Y` at the screen point where the world point is seen.</summary>
	internal static void MouseOn(Vector3 world)
	{
		// Projects through the main camera so the click lands where the world point is drawn; 0.2
		// seconds lets the click take effect.
		Vector3 screen = CameraController.main.WorldToScreenPoint(world);
		Input.Click(screen.x, screen.y);
		GameHost.Run(0.2f);
	}

	/// <summary>
	/// Height rises 0.1 per unit of x and is 0 at x = -6; for example (4, -3) gives 1.0.
	/// </summary>
	static float Height(float x, float z) { return 0.1f * (x + 6f); }

	/// <summary>Outside the rock's outline grown by the agent radius (0.5 + 0.35 each way)</summary>
	static bool ClearOfRock(Vector3 p) { return Mathf.Max(Mathf.Abs(p.x + 3f), Mathf.Abs(p.z + 3f)) > 0.849f; }

	/// <summary>
	/// Positions closer than 0.01 count as equal, and the message shows both.
	/// </summary>
	static void Near(Vector3 expected, Vector3 actual) { Assert.True(Vector3.Distance(expected, actual) < 0.01f, expected + " != " + actual); }

	[Fact]
	public void AClickOnTheGroundWalksThePlayerAroundTheCornerAndATriggerOnTheWayFiresOnce()
	{
		StartDwelling();
		Near(new Vector3(4, Height(4, -3), -3), PlayerPuppet.position);
		MouseOn(new Vector3(-3, Height(-3, 4), 4));
		NavMesh mesh = PathFinder.get.GetMesh();
		bool passedCorner = false;
		// 80 steps of 0.1 s is 8 s. On every step the puppet must stay on the walk mesh and at
		// ground height to 3 decimals, and at some step it must pass within 0.1 of (-1, -1) in x
		// and z.
		for (int i = 0; i < 80; i++)
		{
			GameHost.Run(0.1f);
			Vector3 p = PlayerPuppet.position;
			Assert.False(mesh.IsPointOutside(p), p + " is off the walk mesh");
			Assert.Equal(Height(p.x, p.z), p.y, 3);
			passedCorner |= Vector2.Distance(new Vector2(p.x, p.z), new Vector2(-1, -1)) < 0.1f;
		}
		Assert.True(passedCorner);
		Near(new Vector3(-3, Height(-3, 4), 4), PlayerPuppet.position);
		// The trigger's label shows on arrival; after OK and the walk back it does not show again,
		// so it fired once.
		Assert.Contains("  label: You enter the camp.", GUI.Screen);

		Assert.True(GameHost.Click("OK"));
		MouseOn(new Vector3(4, Height(4, -3), -3));
		GameHost.Run(8f);
		Near(new Vector3(4, Height(4, -3), -3), PlayerPuppet.position);
		Assert.DoesNotContain("  label: You enter the camp.", GUI.Screen);
	}

	[Fact]
	public void AClickOffTheWalkMeshDoesNotMoveThePlayer()
	{
		StartDwelling();
		MouseOn(new Vector3(3, Height(3, 3), 3));
		GameHost.Run(1f);
		// Player.get.position keeps y at 0 while the puppet stands at ground height; the click off
		// the mesh shows the Unavailable cursor kind.
		Assert.Equal(new Vector3(4, 0, -3), Player.get.position);
		Assert.Contains("[texture] Unavailable", GameHost.Output);
	}

	[Fact]
	public void AClickOnATalkerWalksToItsTalkPositionAndOpensItsConversationAndAClickTriggerFires()
	{
		StartDwelling();
		Agent berix = GameObject.Find("Berix").GetComponent<Agent>();
		MouseOn(berix.puppet.position + Vector3.up * 2f);
		// Pointing above the talker shows the Talk cursor; seven seconds lets the player reach
		// GetTalkPosition and the conversation open with no error lines.
		Assert.Contains("[texture] Talk", GameHost.Output);
		GameHost.Run(7f);
		Assert.Equal(((ConversationAgent)berix).GetTalkPosition(), Player.get.position);
		Assert.Contains(GUI.Screen, l => l.Trim() == "label: Welcome to the camp, traveller. I am Berix.");
		Assert.DoesNotContain(GameHost.Output, l => l.StartsWith("error:"));
		Assert.True(GameHost.Click("Cross"));

		// This point is a click trigger: it shows the ChangeScene cursor and loads Entrance.
		MouseOn(new Vector3(-3, 2, 5.5f));
		Assert.Contains("[texture] ChangeScene", GameHost.Output);
		GameHost.Run(2f);
		Assert.Contains("== Level Entrance ==", GameHost.Output);
	}

	[Fact]
	public void AWalkWithoutAPlayerInTheLevelMovesADummyPlayer()
	{
		StartDwelling();
		// With the Player object destroyed, Player.get gives a "Dummy Player" that still walks to
		// the target.
		Object.Destroy(GameObject.Find("Player"));
		GameHost.Run(0.1f);
		MouseOn(new Vector3(-3, Height(-3, 4), 4));
		GameHost.Run(8f);
		Assert.Equal("Dummy Player", Player.get.name);
		Assert.Equal(new Vector3(-3, 0, 4), Player.get.position);
	}

	[Fact]
	public void ATargetInsideAnObstacleMovesToASafePointOnTheWayThere()
	{
		StartDwelling();
		MouseOn(new Vector3(-3, Height(-3, -1.5f), -1.5f));
		GameHost.Run(9f);
		Vector3 target = new Vector3(-3, 0, -3);
		// The rock centre reports UNREACHABLE, and the target moves to the same x just outside the
		// grown outline on the side of larger z, where the player stands; a later click there ends
		// at that point.
		Assert.Equal(ObstacleController.Avoidance.UNREACHABLE, ObstacleController.get.GetSafeTargetPosition(Player.get, 0f, ref target));
		Assert.True(ClearOfRock(target) && target.z > -3f && Mathf.Abs(target.x + 3f) < 0.01f, target.ToString());

		MouseOn(new Vector3(-3, Height(-3, -3), -3));
		GameHost.Run(3f);
		Near(target, Player.get.position);
	}

	[Fact]
	public void AWalkThroughAnObstacleGoesAroundIt()
	{
		StartDwelling();
		// From (-3, -4.5) to (-3, -1.5) the straight line crosses the rock; on each of 40 steps of
		// 0.1 s the player must stay clear of it and still end at the target.
		MouseOn(new Vector3(-3, Height(-3, -4.5f), -4.5f));
		GameHost.Run(9f);
		MouseOn(new Vector3(-3, Height(-3, -1.5f), -1.5f));
		for (int i = 0; i < 40; i++)
		{
			GameHost.Run(0.1f);
			Assert.True(ClearOfRock(Player.get.position), Player.get.position.ToString());
		}
		Assert.Equal(new Vector3(-3, 0, -1.5f), Player.get.position);
	}

	[Fact]
	public void AnObstacleOutlineSitsOnItsCollider()
	{
		StartDwelling();
		BoxCollider box = new GameObject("Crate").AddComponent<BoxCollider>();
		// A new BoxCollider has size 1, so centred at x = 2 its outline spans x 1.5 to 2.5: (2, 0)
		// is inside, while (0, 0) and (4, 0) are outside.
		box.center = new Vector3(2, 0.5f, 0);
		Obstacle crate = new Obstacle(box);
		Assert.True(crate.IsPointInside(new Vector2(2, 0)));
		Assert.False(crate.IsPointInside(new Vector2(0, 0)));
		Assert.False(crate.IsPointInside(new Vector2(4, 0)));

		// an agent's object away from the origin: its puppet's collider still stands on the puppet
		Agent berix = GameObject.Find("Berix").GetComponent<Agent>();
		// Moving the agent away from the origin before SpawnPuppet checks that the collider's
		// bounds contain a point one unit above the puppet.
		berix.transform.position = new Vector3(5, 0, 5);
		berix.SpawnPuppet();
		Assert.True(berix.puppetCollider.bounds.Contains(berix.puppet.position + Vector3.up));
	}

	[Fact]
	public void HeightsFollowTheGroundBetweenItsVertices()
	{
		StartDwelling();
		HeightMesh ground = HeightFinder.get.GetMesh();
		// Points between vertices must match Height to 4 decimals, so heights are interpolated
		// across each triangle.
		foreach (Vector3 p in new[] { new Vector3(0, 0, 0), new Vector3(3, 0, -3), new Vector3(-4.5f, 0, 2) })
			Assert.Equal(Height(p.x, p.z), ground.GetNodeFromPosition(p).GetHeight(p), 4);
	}

	/// <summary>A ring of unit squares around a hole at (1..2, 1..2), each split in two triangles; the bottom row is the second submesh.</summary>
	static NavMesh Ring(params int[][] cells)
	{
		GameObject g = new GameObject("Ring");
		Mesh mesh = new Mesh();
		// A 4 × 4 grid of vertices at integer x and z from 0 to 3, with index z * 4 + x.
		mesh.vertices = Enumerable.Range(0, 16).Select(i => new Vector3(i % 4, 0, i / 4)).ToArray();
		mesh.subMeshCount = 2;
		int[][] tris = { new int[0], new int[0] };
		foreach (int[] c in cells)
		{
			// Cell (x, z) starts at vertex v = z * 4 + x and is split into triangles v, v+1, v+5
			// and v, v+5, v+4; for cell (2, 1), v = 6 gives 6, 7, 11 and 6, 11, 10.
			int v = c[1] * 4 + c[0];
			tris[c[1] == 0 ? 1 : 0] = tris[c[1] == 0 ? 1 : 0].Concat(new[] { v, v + 1, v + 5, v, v + 5, v + 4 }).ToArray();
		}
		mesh.SetTriangles(tris[0], 0);
		mesh.SetTriangles(tris[1], 1);
		g.AddComponent<MeshCollider>().sharedMesh = mesh;
		NavMesh nav = g.AddComponent<NavMesh>();
		nav.Init();
		return nav;
	}

	/// <summary>
	/// Eight cells leave (1, 1) out as the hole.
	/// </summary>
	static readonly int[][] ring = { new[] { 0, 0 }, new[] { 1, 0 }, new[] { 2, 0 }, new[] { 0, 1 }, new[] { 2, 1 }, new[] { 0, 2 }, new[] { 1, 2 }, new[] { 2, 2 } };

	[Fact]
	public void FindPathTakesTheCheaperWayAroundTheHoleAsTheCostFactorsSay()
	{
		NavMesh nav = Ring(ring);
		Vector3 from = new Vector3(0.5f, 0, 1.2f), to = new Vector3(2.5f, 0, 1.2f);

		// With default costs the path passes below the hole through the bottom row, staying at z ≤
		// 1.2. A factor of 20 in the second component makes that row dear, so every point but the
		// last lies at z ≥ 2, over the top.
		NavPath cheap = nav.FindPath(from, to);
		Assert.All(cheap.Cast<Vector3>(), p => Assert.True(p.z <= 1.2f, p.ToString()));
		Assert.Equal(to, cheap[cheap.Count - 1]);

		NavPath green = nav.FindPath(from, to, new Vector4(0, 20, 0, 0));
		Assert.All(green.Cast<Vector3>().Take(green.Count - 1), p => Assert.True(p.z >= 2f, p.ToString()));
		Assert.Equal(to, green[green.Count - 1]);
	}

	[Fact]
	public void PointsOffTheMeshAndUnreachableTargetsHaveNoPath()
	{
		// Without the middle column the left and right columns share no cell, so the hole point is
		// off the mesh, left to right has no path, and a path within the left column exists.
		NavMesh nav = Ring(new[] { 0, 0 }, new[] { 0, 1 }, new[] { 0, 2 }, new[] { 2, 0 }, new[] { 2, 1 }, new[] { 2, 2 });
		Assert.True(nav.IsPointOutside(new Vector3(1.5f, 0, 1.5f)));
		Assert.False(nav.IsPointOutside(new Vector3(0.5f, 0, 1.5f)));
		Assert.Null(nav.GetNodeFromPosition(new Vector3(1.5f, 0, 1.5f), true));
		Assert.Null(nav.FindPath(new Vector3(0.5f, 0, 1.5f), new Vector3(2.5f, 0, 1.5f)));
		Assert.NotNull(nav.FindPath(new Vector3(0.5f, 0, 0.5f), new Vector3(0.5f, 0, 2.5f)));
	}
}
