/*
 * Drives the Main scene through the Play helpers. It covers background and weather choice, swipes
 * and Escape between panels, throwing the spear into Game, store links, mute settings that
 * persist, stats, game services buttons and the +Edition purchase. Tests that need saved values
 * before the scene starts call Start, set PlayerPrefs or ObscuredPrefs, then Splash; the others
 * begin with ToMain. Printed() with its result unused drops earlier output, so the next call holds
 * only what followed.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class MainTests : Play
{
	[Fact]
	public void MainScreenPicksBackgroundAndWeatherAndShowsTheMenu()
	{
		ToMain();
		// The default of −1 makes a missing key fail the check. Only backgrounds 0 and 3 appear
		// here, and both layers index their sprites by that id.
		int id = PlayerPrefs.GetInt("BackgroundID", -1);
		Assert.Contains(id, new[] { 0, 3 });
		Assert.Same(Get<BackgroundParent>("BackgroundParent").sprites[id], Get<SpriteRenderer>("BackgroundParent").sprite);
		Assert.Same(Get<BackgroundChild>("BackgroundChild").sprites[id], Get<SpriteRenderer>("BackgroundChild").sprite);
		bool rain = Get<CameraFilterPack_Atmosphere_Rain>("Main Camera") != null;
		Assert.Equal(rain ? 1 : 0, PlayerPrefs.GetInt("WeatherID"));

		string printed = Printed();
		// The rain sound is printed exactly when the rain filter, and WeatherID 1, are present.
		Assert.Equal(rain, printed.Contains("Sound: rain"));
		Assert.Contains("Game services: signed in", printed);
		Assert.Contains("Ad: bottom banner shown", printed);
		Assert.True(Active("buttonMenu") && Active("buttonExit") && Active("instructionLabel1") && Active("instructionArrow"));
		Assert.False(Active("popup"));
	}

	[Fact]
	public void SwipesMoveBetweenPanelsAndEscapeQuits()
	{
		ToMain();
		ToMenu();
		// The menu panel sits at camera y 8 and the main panel at 0.
		Assert.Equal(8f, Camera.main.transform.position.y, 3);
		Assert.True(Active("panelMenu"));
		Assert.False(Active("panelMain"));

		// A drag from screen y 300 to 500 brings the camera back to the main panel over 60 frames.
		// The music click before it saves the mute flag as 1.
		Run("click panelMenu onMusicClick", "press 640 300", "move 640 500", "release", "frames 60");
		Assert.Equal(0f, Camera.main.transform.position.y, 3);
		Assert.True(Active("panelMain"));
		Assert.False(Active("panelMenu"));
		Assert.Equal(1, PlayerPrefs.GetInt(MyStringKey.save_isMusicMute));

		ToMenu();
		// In the menu, Escape only returns to the main panel. A second Escape on main quits and
		// saves trySignInGPGS as 1.
		Run("key Escape", "frames 60");
		Assert.True(Active("panelMain"));
		Assert.False(Engine.quitRequested);

		Run("key Escape");
		Assert.True(Engine.quitRequested);
		Assert.Equal(1, PlayerPrefs.GetInt(MyStringKey.save_trySignInGPGS));

		ToMain();
		Run("click panelMain onExitClick");
		Assert.True(Engine.quitRequested);
	}

	[Fact]
	public void BackBackForwardThrowsTheSpearIntoTheGame()
	{
		ToMain();
		Printed();
		ThrowSpear();
		// Each throw raises the saved count and reports it as a score, 1 for the first.
		Assert.Equal(1, ObscuredPrefs.GetInt(MyStringKey.save_numThrownSpears));
		Assert.Contains("Game services: score 1 to SpearsThrown", Printed());

		Run("frames 30");
		Assert.Contains("Sound: getOverHere", Printed());
		Assert.True(Active("spear_n_rope"));
		Color rope = Get<Renderer>("rope").material.color;
		// The rope's red equals the saved RopeColorR and its green is at least 100/255. The same
		// colour carries into the Game scene.
		Assert.Equal(PlayerPrefs.GetFloat("RopeColorR"), rope.r);
		Assert.InRange(rope.g, 100 / 255f, 1f);

		Run("frames 100");
		Assert.Equal("Game", Engine.sceneName);
		Assert.Equal(rope, Get<Renderer>("RopeScript").material.color);
	}

	[Fact]
	public void MoreAndRateOpenTheStorePages()
	{
		Start();
		// A rate counter of 5 at start brings up the rate popup. Answering yes opens the store
		// page and sets the counter to −1.
		PlayerPrefs.SetInt(MyStringKey.save_rateMeCount, 5);
		Splash();
		Run("click panelMain onMoreClick");
		Assert.Contains("OpenURL: http://play.google.com/store/apps/developer", Printed());

		Assert.True(Active("popup"));
		Run("click panelMain onPopupRateYesClick");
		Assert.Contains("OpenURL: https://play.google.com/store/apps/details", Printed());
		Assert.False(Active("popup"));
		Assert.Equal(-1, PlayerPrefs.GetInt(MyStringKey.save_rateMeCount));
	}

	[Fact]
	public void MuteButtonsSilenceAndAreRestoredAtTheNextStart()
	{
		ToMain();
		ToMenu();
		Run("click panelMenu onSoundClick", "click panelMenu onMusicClick");
		Assert.Equal(Color.gray, Get<UIButton>("buttonSound").defaultColor);
		Assert.Equal(Color.gray, Get<UIButton>("buttonMusic").defaultColor);
		Assert.True(SuperManagerAudio.instance.xIsSFXmute);
		Printed();
		Run("click panelMenu onStatClick", "click panelMenu onCloseStat");
		// With music muted, asking for the main music prints nothing.
		SuperManagerAudio.instance.playMainMusic(0f);
		Assert.DoesNotContain("Sound:", Printed());

		Run("key Escape", "frames 60");
		// Reloading Main reads the saved mute flags, so both buttons come back gray.
		UnityEngine.SceneManagement.SceneManager.LoadScene("Main");
		Run("frames 2");
		Assert.Equal(Color.gray, Get<UIButton>("buttonSound").defaultColor);
		Assert.Equal(Color.gray, Get<UIButton>("buttonMusic").defaultColor);
	}

	[Fact]
	public void SavedMusicMuteSilencesTheMusicFromTheStart()
	{
		Start();
		PlayerPrefs.SetInt(MyStringKey.save_isMusicMute, 1);
		Splash();
		Assert.DoesNotContain("Sound: mainMusic", Printed());
	}

	[Fact]
	public void StatsShowTheNineSavedStats()
	{
		Start();
		string[] keys = { MyStringKey.save_bestScore, MyStringKey.save_highestHeadshots, MyStringKey.save_totalHeadshots, MyStringKey.save_totalKills,
			MyStringKey.save_totalFD, MyStringKey.save_mostFD, MyStringKey.save_totalSawGrinds, MyStringKey.save_totalSawsDestroyed, MyStringKey.save_numThrownSpears };
		// The nine stats are saved as 11 to 19. The panel must show them in this order, each line
		// ending in two spaces and its value.
		for (int i = 0; i < keys.Length; i++) ObscuredPrefs.SetInt(keys[i], 11 + i);
		Splash();
		ToMenu();
		Run("click panelMenu onStatClick");
		Assert.True(Active("stat"));
		string[] lines = Text("statContents").Split('\n');
		Assert.Equal(9, lines.Length);
		for (int i = 0; i < 9; i++) Assert.EndsWith("  " + (11 + i), lines[i]);
		Assert.Contains("achievement ACHIEVEMENT_ID_HOW_AM_I_DOING", Printed());

		Run("click panelMenu onCloseStat");
		Assert.False(Active("stat"));
	}

	[Fact]
	public void GoogleButtonsSignInAndOutShowListsAndSync()
	{
		Start();
		// A best score of 160 unlocks Dominating, Excellent and Krazy but not Badass on sync.
		ObscuredPrefs.SetInt(MyStringKey.save_bestScore, 160);
		Splash();
		ToMenu();
		Assert.True(Active("buttonGoogleIn"));
		Run("click panelMenu onGoogleInClick", "frames 40");
		// Positions are relative to the menu's camera y of 8. After sign-in the buttons slide to 8
		// + 339 and 8 − 783, and after logout buttonAchieve returns to 8 + 900.
		Assert.Equal(8 + 339f, Commands.Find("buttonAchieve", false).transform.position.y, 2);
		Assert.Equal(8 - 783f, Commands.Find("buttonLogout", false).transform.position.y, 2);

		Printed();
		Run("click panelMenu onSync", "click panelMenu onAchieveClick", "click panelMenu onLeaderboardClick");
		string printed = Printed();
		Assert.Contains("score 0 to SpearsThrown", printed);
		Assert.Contains("Achievements unlocked: BecomeDominating, BecomeExcellent, BecomeKrazy", printed);
		Assert.DoesNotContain("BecomeBadass", printed);
		Assert.Contains("Leaderboard SpearsThrown: 1. Local Player 0", printed);

		Run("click panelMenu onLogoutClick", "frames 40");
		Assert.Equal(8 + 900f, Commands.Find("buttonAchieve", false).transform.position.y, 2);
		Assert.True(Active("buttonGoogleOut"));
		Assert.False(Active("buttonGoogleIn"));
		Assert.False(Get<UIButton>("buttonSync").enabled);

		Run("click panelMenu onGoogleOutClick");
		Assert.True(Active("buttonGoogleIn"));
		Assert.True(Get<UIButton>("buttonSync").enabled);
		// Clicking the signed-out button shows sign-in again, re-enables sync and saves
		// isGoogleSignedIn as 1.
		Assert.Equal(1, PlayerPrefs.GetInt(MyStringKey.save_isGoogleSignedIn));
	}

	[Fact]
	public void PlusEditionPanelAsksBillingAndAValidPurchaseUnlocksIt()
	{
		ToMain();
		ToMenu();
		Printed();
		Run("click panelMenu onPlusGameClick");
		Assert.True(Active("panelIAP"));
		Assert.Contains("achievement ACHIEVEMENT_ID_GIVE_ME_MORE", Printed());

		Run("click panelMenu onBuyClick");
		// The first buy fails with an alert. Consume prints no consume call, and cancel closes the
		// panel.
		Assert.Contains("showAlertOk(Purchase failed", Printed());
		Run("click panelMenu onConsumeClick", "click panelMenu onCancelBuyClick");
		Assert.DoesNotContain("OpenIAB: consume", Printed());
		Assert.False(Active("panelIAP"));

		Run("click panelMenu onPlusGameClick", "click panelMenu onBuyClick");
		// Completing the purchase with the payload kept under save_payloadPlusEdition unlocks the
		// edition. It hides the banner, and later interstitials print nothing.
		Purchases.Succeed(ObscuredPrefs.GetString(MyStringKey.save_payloadPlusEdition));
		Assert.True(Active("popupIAP"));
		Assert.Equal("You have successfully purchased +Edition. Thank you <3", Text("labelIAP"));
		Assert.Contains("Ad: bottom banner hidden", Printed());
		SuperManagerAds.instance.showInterstitial(100);
		Assert.DoesNotContain("Ad:", Printed());

		Run("click panelMenu onCloseIAP_Popup");
		Assert.False(Active("popupIAP"));
	}
}
