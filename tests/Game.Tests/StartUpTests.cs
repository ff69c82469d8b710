/*
 * Covers the start chain from Initialize through License, LanguageSelect, Intro and SplashScreen
 * to ProfileSelection, with the license key checks and the string lookups. Level changes are read
 * from "== Level X ==" lines in GameHost.Output and windows from GUI.Screen.
 * LocalizationController is shared and its choice is kept in PlayerPrefs, so the language tests
 * set English back at the end.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartUpTests
{
	[Fact]
	public void InitializeLoadsTheNextLevelThroughLevelLoader()
	{
		GameHost.Start("Initialize");
		GameHost.Run(3f);
		Assert.Contains("== Level License ==", GameHost.Output);
	}

	[Fact]
	public void ABadKeyShowsTheErrorWindowAndOkReturnsToThePrompt()
	{
		GameHost.Start("License");
		GameHost.Run(0.2f);
		// A key of the expected shape is refused; OK on the error window returns to the prompt
		// with the typed text kept.
		GUI.Type(1, "ABCDE-FGHJK-LMNP");
		GameHost.Run(0.2f);
		Assert.True(GameHost.Click("OK"));
		Assert.Contains("  label: " + Local.STR["LicenseInvalid"] + ".", GUI.Screen);
		Assert.True(GameHost.Click("OK"));
		Assert.Contains("  [field 1] ABCDE-FGHJK-LMNP", GUI.Screen);
		// checksum and product pass, the date cannot be read
		GUI.Type(1, "ZZZZZ-ZZZZZ-ZZZZ");
		GameHost.Run(0.2f);
		Assert.True(GameHost.Click("OK"));
		Assert.Contains("  label: " + Local.STR["LicenseInvalid"] + ".", GUI.Screen);
		// LanguageSelect never loads after a refused key.
		Assert.DoesNotContain("== Level LanguageSelect ==", GameHost.Output);
	}

	[Fact]
	public void KeyDecodingRefusesAWrongLength()
	{
		// A five-character key is refused already at decoding.
		LicenseInformation.get.SetKey("ABCDE");
		Assert.Equal(ProcessState.ERROR, KeyValidator.DecodeKey(LicenseInformation.get).state);
	}

	[Fact]
	public void ValidationRefusesAWrongProductAndAnExpiredLicence()
	{
		LicenseInformation license = LicenseInformation.get;
		// With a wrong product the answer is LicenseInvalid; once the product is correct, the
		// other expiration value gives LicenseExpired.
		license.SetProduct("999");
		license.SetExpiration("311299");
		Assert.Equal(Local.STR["LicenseInvalid"], KeyValidator.Validate(license).description);
		license.SetProduct(license.correctProductID);
		license.SetExpiration("010100");
		Assert.Equal(Local.STR["LicenseExpired"], KeyValidator.Validate(license).description);
	}

	[Fact]
	public void ALanguageClickSwitchesTheStringsAndIsRememberedAtTheNextStart()
	{
		LocalizationController.get.ChangeLanguage("English");
		GameHost.Start("LanguageSelect");
		GameHost.Run(0.2f);
		// The button with the empty label is clicked; the asserts show it picks German, and the
		// change already applies to Local.STR.
		GameHost.Click("");
		GameHost.Run(3f);
		Assert.Equal("German", LocalizationController.currentLanguage);
		Assert.Equal("Lädt", Local.STR["Loading"]);
		Assert.Contains("== Level Intro ==", GameHost.Output);
		// Reload reads the stored prefs again, so the check sees what was written out and not only
		// the value in memory.
		PlayerPrefs.Reload();
		Assert.Equal("German", PlayerPrefs.GetString("CurrentLanguage"));
		LocalizationController.get.ChangeLanguage("English");
	}

	[Fact]
	public void AnUnknownLanguageIsRefusedAndAMissingKeyIsMarked()
	{
		LocalizationController.get.ChangeLanguage("English");
		// An unknown language leaves the current one in place, and a missing key comes back marked
		// with its name.
		LocalizationController.get.ChangeLanguage("Klingon");
		Assert.Equal("English", LocalizationController.currentLanguage);
		Assert.Equal("_MISSING (NoSuchKey)_", Local.STR["NoSuchKey"]);
	}

	[Fact]
	public void AStringFileNoLanguageHasIsLoadedAsItIs()
	{
		LocalizationController controller = LocalizationController.get;
		TextAsset[] files = controller.stringFiles;
		TextAsset extra = new TextAsset();
		extra.name = "Extra";
		extra.text = "ExtraKey: Extra";
		// Only the first file plus one extra file: after switching to German, the first file's
		// German text and the extra file's key both resolve. finally restores the list and
		// English.
		controller.stringFiles = new TextAsset[] { files[0], extra };
		try
		{
			controller.ChangeLanguage("German");
			Assert.Equal("Lädt", Local.STR["Loading"]);
			Assert.Equal("Extra", Local.STR["ExtraKey"]);
		}
		finally
		{
			controller.stringFiles = files;
			controller.ChangeLanguage("English");
		}
	}

	[Fact]
	public void TheIntroRunsItsTracksAndEscapeEndsIt()
	{
		GameHost.Start("Intro");
		GameHost.Run(1.5f);
		Assert.Contains("[texture] Intro", GUI.Screen);
		// Escape stays held for the whole 3-second run and is released after.
		Input.KeyDown("escape");
		GameHost.Run(3f);
		Input.KeyUp("escape");
		Assert.Contains("== Level SplashScreen ==", GameHost.Output);
	}

	[Fact]
	public void TheSplashScreenGoesOnAtAKey()
	{
		GameHost.Start("SplashScreen");
		GameHost.Run(0.5f);
		Assert.Contains("label: " + Local.STR["ClickToStart"], GUI.Screen);
		Input.KeyDown("space");
		GameHost.Run(3f);
		Input.KeyUp("space");
		Assert.Contains("== Level ProfileSelection ==", GameHost.Output);
	}

	[Fact]
	public void ASecondKeyWhileTheSplashScreenLoadsLoadsOnceAndTheVolumeComesBack()
	{
		GameHost.Start("SplashScreen");
		GameHost.Run(0.5f);
		Input.KeyDown("space");
		// The second key comes while the first one's load is running; only one ProfileSelection
		// header may appear, and the volume faded for the load is back at 1.
		GameHost.Run(0.3f);
		Input.KeyUp("space");
		Input.KeyDown("a");
		GameHost.Run(3f);
		Input.KeyUp("a");
		Assert.Single(GameHost.Output, l => l == "== Level ProfileSelection ==");
		Assert.Equal(1f, AudioController.get.masterVolume);
	}
}
