/*
 * These tests check the game's sound and visual effects by running real levels through GameHost.
 * They cover the soundtrack and the fade of the master volume on a level change, GUI sound
 * effects, ambient zone volumes, mouse-over sounds, particle effects and their tint, texture
 * animation, crystal colours, combined meshes, movie audio and banner visibility. Audio sources
 * are found by clip name, searching either a chosen object or the AudioController's own object.
 * Time is advanced in small steps so a test can catch values midway, such as a volume that is
 * still fading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class AudioEffectsTests
{
	static AudioSource Source(GameObject g, string clip)
	{
		// Returns null when no source carries the clip, which the movie test uses to show that a
		// sound has not started.
		return g.GetComponentsInChildren<AudioSource>().FirstOrDefault(s => s.clip != null && s.clip.name == clip);
	}

	[Fact]
	public void SoundtrackPlaysIntroThenLoopAndTheLevelLoaderWaitsForTheOutroAndFadesTheMasterVolume()
	{
		GameHost.Start("MainMenu");
		GameHost.Run(0.5f);
		Assert.True(AudioController.get.IsPlaying("SoundtrackIntro"));
		Assert.True(Source(AudioController.get.gameObject, "MainMenu intro").isPlaying);
		// At 2.1 s into the level the intro clip has ended and the loop has taken over.
		GameHost.Run(1.6f);
		Assert.False(AudioController.get.IsPlaying("SoundtrackIntro"));
		Assert.True(Source(AudioController.get.gameObject, "MainMenu loop").isPlaying);

		LevelLoader.get.Load("Credits");
		float lowest = 1f, outroEnd = -1f, start = Time.realtimeSinceStartup;
		// Steps in 0.02 s at most 200 times (4 s) and stops as soon as the Credits level header is
		// printed.
		for (int i = 0; i < 200 && !GameHost.Output.Contains("== Level Credits =="); i++)
		{
			// Records when the master volume first drops below 1. The window below expects that
			// moment to come right after the 1.5 s outro clip, not before it.
			if (outroEnd < 0f && AudioController.get.masterVolume < 1f) outroEnd = Time.realtimeSinceStartup - start;
			// The lowest volume seen must reach 0, so the fade ends in silence before the new
			// level loads.
			lowest = Mathf.Min(lowest, AudioController.get.masterVolume);
			GameHost.Run(0.02f);
		}
		Assert.Contains("== Level Credits ==", GameHost.Output);
		Assert.InRange(outroEnd, 1.5f, 1.6f);  // the outro clip is 1.5 s long
		Assert.Equal(0f, lowest);
		// After 1.2 s in Credits the master volume and the listener are both back at 1.
		GameHost.Run(1.2f);
		Assert.Equal(1f, AudioController.get.masterVolume);
		Assert.Equal(1f, AudioListener.volume);
	}

	[Fact]
	public void EveryGuiSoundEffectPlaysWithoutAnError()
	{
		GameHost.Start("Entrance");
		// Plays every value of the SoundEffect enum at once. The check below matches any line that
		// begins with "error", with or without a colon.
		foreach (SoundEffect sound in Enum.GetValues(typeof(SoundEffect))) AudioController.get.Play(sound);
		GameHost.Run(0.1f);
		Assert.DoesNotContain(GameHost.Output, l => l.StartsWith("error"));
		Assert.True(Source(AudioController.get.gameObject, "button_light_2").isPlaying);
	}

	[Fact]
	public void ZoneVolumesMultiplyByTheEnvironmentalVolumeOfTheProfileAndSourcesLeaveTheMasterVolumeToTheListener()
	{
		GameHost.Start("Entrance");
		// Assigning the defaults resets the stored audio settings, so the environmental volume
		// starts at 1.
		AudioController.get.storageData = AudioController.get.storageDataDefaults;  // a new profile
		GameHost.Run(1f);
		AudioSource ambient = Source(GameObject.Find("Lava zone"), "Lava bubbling");
		Assert.True(ambient.isPlaying);
		Assert.Equal(0.8f, ambient.volume, 3);  // clip volume 0.8, listener inside the inner radius, environmental 1
		AudioController.get.environmentalVolume = 0.5f;
		GameHost.Run(0.2f);
		// 0.8 × 0.5 = 0.4, compared to three decimal places.
		Assert.Equal(0.4f, ambient.volume, 3);

		// Moving the camera to z = 45 takes the listener out of the lava zone, and within 2 s the
		// ambient sound stops.
		GameObject.Find("CameraController").transform.position = new Vector3(0f, 0f, 45f);  // the listener leaves the zone
		GameHost.Run(2f);
		Assert.False(ambient.isPlaying);

		// The master volume goes to AudioListener.volume, while the wind source keeps its own 0.5.
		AudioController.get.masterVolume = 0.3f;
		GameHost.Run(0.1f);
		AudioSource wind = GameObject.Find("Wind").audio;
		Assert.True(wind.isPlaying);
		Assert.Equal(0.5f, wind.volume);
		Assert.Equal(0.3f, AudioListener.volume);
	}

	[Fact]
	public void MouseOverFadesASoundInAndOut()
	{
		GameHost.Start("Entrance");
		GameHost.Run(0.1f);
		Vector3 fall = CameraController.main.WorldToScreenPoint(GameObject.Find("Lavafall").transform.position);
		// Points the mouse at the lava fall's screen position so its hover sound starts on the
		// controller's object.
		Input.MoveMouse(fall.x, fall.y);
		GameHost.Run(0.3f);
		AudioSource hover = AudioController.get.GetComponents<AudioSource>().Single();
		Assert.Equal("Lava bubbling", hover.clip.name);
		// A volume strictly between silence and the clip's full volume shows the sound is still
		// fading in.
		Assert.InRange(hover.volume, 0.4f, 0.8f);
		Input.MoveMouse(0f, 0f);
		GameHost.Run(0.7f);
		// With the mouse moved away, 0.7 s is enough for the fade-out to remove the source
		// entirely.
		Assert.Empty(AudioController.get.GetComponents<AudioSource>());
	}

	[Fact]
	public void EffectsPlayTintedAndStopOrEndAndAreDestroyed()
	{
		GameHost.Start("Entrance");
		Transform left = new GameObject("Left").transform, right = new GameObject("Right").transform;
		right.position = new Vector3(3f, 0f, 0f);
		// Two copies of the same effect with different tints check that each instance gets its own
		// material colour.
		EffectController.get.PlayEffect("WeaponIdleFX", left, Color.red);
		EffectController.get.PlayEffect("WeaponIdleFX", right, Color.blue);
		// This effect is placed at the target's position but not parented to it, as the check on
		// its parent shows.
		EffectController.get.PlayEffectWithoutParenting("JumpDust", right);
		GameHost.Run(0.5f);
		Transform idle = left.Find("WeaponIdleFX");
		Assert.True(idle.particleEmitter.particleCount > 0);
		Assert.Equal(Color.red, idle.renderer.material.GetColor("_TintColor"));
		Assert.Equal(Color.blue, right.Find("WeaponIdleFX").renderer.material.GetColor("_TintColor"));
		GameObject dust = GameObject.Find("JumpDust");
		Assert.Null(dust.transform.parent);
		Assert.Equal(right.position, dust.transform.position);

		EffectController.get.StopEffect("WeaponIdleFX", left);
		GameHost.Run(3f);
		// Written as == null because Unity's overloaded equality treats a destroyed object as null
		// even though the reference is still set; Assert.Null would not see that.
		Assert.True(left.Find("WeaponIdleFX") == null);
		Assert.NotNull(right.Find("WeaponIdleFX"));
		Assert.True(dust == null);  // a one-shot effect ends by itself
	}

	[Fact]
	public void TextureAnimationStepsThroughItsTilesInOrderAndScrollingStaysFinite()
	{
		GameHost.Start("Entrance");
		GameHost.Run(0.02f);
		Material fall = GameObject.Find("Lavafall").renderer.sharedMaterial, lava = GameObject.Find("Lava").renderer.sharedMaterial;
		List<int> tiles = new List<int>();
		for (int i = 0; i < 100; i++)
		{
			GameHost.Run(0.02f);
			Vector2 o = fall.GetTextureOffset("_MainTex");  // 4 x 4 tiles: u = column / 4, v = 1 - row / 4
			// For example, offset (0.25, 0.75) gives column 1 and row (1 − 0.75) × 4 = 1, so tile
			// 1 + 4 × 1 = 5.
			int tile = Mathf.RoundToInt(o.x * 4f) + 4 * Mathf.RoundToInt((1f - o.y) * 4f);
			if (tiles.Count == 0 || tiles[tiles.Count - 1] != tile) tiles.Add(tile);
			Assert.False(float.IsNaN(lava.GetTextureOffset("_MainTex").y));
		}
		// Every change of tile is a step of one, wrapping from 15 back to 0.
		for (int i = 1; i < tiles.Count; i++) Assert.Equal((tiles[i - 1] + 1) % 16, tiles[i]);
		// At least 16 changes mean the animation has passed through the whole sheet.
		Assert.True(tiles.Count >= 16, string.Join(",", tiles));
	}

	[Fact]
	public void SceneEffectsComputeTheirNumbers()
	{
		GameHost.Start("Entrance");
		GameHost.Run(0.1f);
		// ColorRandomizer: each crystal gets one of the group's colours, none twice
		Color[] colours = GameObject.Find("Crystals").GetComponentsInChildren<Renderer>().Select(r => r.material.color).ToArray();
		// Both lists are sorted by red and then green, since the order in which crystals get their
		// colours is not fixed.
		Assert.Equal(new[] { Color.blue, Color.green, Color.red }.OrderBy(c => c.r).ThenBy(c => c.g), colours.OrderBy(c => c.r).ThenBy(c => c.g));
		// CombineChildren: the rocks become one mesh in the parent's space, their own renderers off
		GameObject rocks = GameObject.Find("Rocks");
		Mesh combined = rocks.GetComponent<MeshFilter>().sharedMesh;
		// Six vertices and two triangles, with each rock's vertices given in the Rocks object's
		// space.
		Assert.Equal(new[] { new Vector3(1, 0, 0), new Vector3(2, 0, 0), new Vector3(1, 1, 0), new Vector3(0, 0, 2), new Vector3(1, 0, 2), new Vector3(0, 1, 2) }, combined.vertices);
		Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, combined.triangles);
		Assert.False(rocks.transform.Find("Rock 1").renderer.enabled);
	}

	[Fact]
	public void AMovieIsHeardOnlyOnceItsPlayButtonIsPressed()
	{
		GameHost.Start("Video");
		GameHost.Run(0.2f);
		Assert.Null(Source(AudioController.get.gameObject, "IntroMovie"));
		// The result of the click is not checked here; the audio check that follows shows the
		// effect.
		GameHost.Click("play");
		Assert.True(GameObject.Find("Video").audio.isPlaying);
	}

	[Fact]
	public void ABannerDisabledAndEnabledAgainStillShowsForANewlySelectedGlatorian()
	{
		PlayerProfileController.get.ClearProfiles();
		PlayerProfileController.get.AddProfile(new PlayerProfile("Tester"));
		PlayerProfileController.get.SetCurrentProfile("Tester");
		// The profile is prepared before the level starts, so ShowRoom opens with Malum and
		// Gresh's banner cloth hidden.
		PlayerProfileController.get.currentProfile.SetAvatar(GlatorianID.Malum);
		GameHost.Start("ShowRoom");
		GameHost.Run(0.2f);
		GameObject banner = GameObject.Find("Banner Gresh");
		Assert.False(banner.transform.Find("Cloth").renderer.enabled);
		// Turning the banner off and on again is the case under test: the later selection must
		// still reach it.
		banner.active = false;
		banner.active = true;
		PlayerProfileController.get.currentProfile.SetAvatar(GlatorianID.Gresh);  // as a shield click does, with no window open
		GameController.get.SendSignal("GlatorianSelected");
		Assert.True(banner.transform.Find("Cloth").renderer.enabled);
	}
}
