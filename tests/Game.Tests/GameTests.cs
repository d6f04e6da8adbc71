/*
 * Drives the Game scene through the Play helpers and checks it end to end: the first tap,
 * flapping, dude spawning and states, impaling, score titles, fatal drive, saws, game over, pause,
 * and share and back. Every test starts with ToGame. It then feeds frames, presses, triggers,
 * contacts, clicks and keys through Run or Commands, and reads object state, saved prefs and the
 * lines Printed returns. Printed() called with its result unused drops earlier output, so the next
 * call holds only what the steps in between printed. Random.InitState and fixed frame counts keep
 * rolls and timings repeatable.
 */
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class GameTests : Play
{
	[Fact]
	public void ATapStartsTheRun()
	{
		ToGame(false);
		Assert.Equal(new Vector3(-3.5f, 0, 0), Spear.transform.position);
		Assert.Equal("Tap to fly", Text("labelInstruction"));
		// The saved BackgroundID indexes the sprite arrays of both the background and the trees,
		// and the rain filter sits on the camera only when WeatherID is 1.
		int id = PlayerPrefs.GetInt("BackgroundID");
		Assert.Same(Get<BackgroundGame>("BackgroundGame").sprites[id], Get<SpriteRenderer>("BackgroundGame").sprite);
		Assert.Equal(PlayerPrefs.GetInt("WeatherID") == 1, Get<CameraFilterPack_Atmosphere_Rain>("Main Camera") != null);
		Printed();

		// Press and release make one tap. Starting the run gives the spear a gravity scale of 1
		// and hides the bottom banner.
		Run("press 400 300", "release");
		ManagerGame game = ManagerGame.instance;
		Assert.True(game.isGameStarted && !game.isGamePaused && !game.isGameOver);
		Assert.Equal(1f, Spear.GetComponent<Rigidbody2D>().gravityScale);
		Assert.False(Active("labelInstruction"));
		Assert.Contains("Ad: bottom banner hidden", Printed());

		// Trees appear once the run scrolls and move left, so their x velocity is below zero.
		WaitFor(() => ActiveCount("zTree") > 0);
		Assert.True(ActiveCount("dude") + ActiveCount("subdude") > 0);
		GameObject tree = Engine.Objects.First(g => g.name == "zTree" && g.activeSelf);
		Assert.Same(tree.GetComponent<TreeScript>().sprites[id], tree.GetComponent<SpriteRenderer>().sprite);
		Assert.True(tree.GetComponent<Rigidbody2D>().velocity.x < 0);
	}

	[Fact]
	public void TouchesFlapAndChargeTheSpear()
	{
		ToGame();
		Rigidbody2D body = Spear.GetComponent<Rigidbody2D>();
		// After 30 frames of falling, a press sets the upward speed to 2.75. Each further held
		// frame adds 0.2, so three frames give 3.35.
		Run("frames 30", "press 400 300");
		Assert.Equal(2.75f, body.velocity.y, 3);
		Run("frames 3");
		Assert.Equal(3.35f, body.velocity.y, 3);
		// The tilt is checked against 100 times the previous frame's speed of 3.15, less one 1/60
		// s step of 9.81 gravity: (3.15 − 0.1635) × 100 ≈ 298.65.
		Assert.Equal((3.15f - 9.81f / 60) * 100, Spear.transform.eulerAngles.x, 1);
		Run("frames 20");
		// Holding 20 more frames stays under 5.5, but a fresh press after that hold sets exactly
		// 5.5.
		Assert.True(body.velocity.y < 5.5f);
		Run("release", "press 400 300");
		Assert.Equal(5.5f, body.velocity.y, 3);

		// A press at 1260, 700, near the top-right corner of the 1280 by 720 screen, does not lift
		// the spear after 60 frames of falling.
		Run("release", "frames 60", "press 1260 700");
		Assert.True(body.velocity.y < 0);
		Run("release");

		// Touching the ceiling puts the spear back at y 3.5 and gives it a downward speed of 1.
		Run("trigger Spear Ceiling");
		Assert.Equal(3.5f, Spear.transform.position.y, 3);
		Assert.Equal(-1f, body.velocity.y, 3);
	}

	[Fact]
	public void DudesSpawnAndChangeStates()
	{
		ToGame();
		int spawned = 0, subdudes = 0;
		GameObject[] before = new GameObject[0];
		// A dude counts as new when it is active now but was not in the previous frame's array.
		// Except compares by reference, so one object that is hidden and shown again counts twice.
		for (int i = 0; i < 360; i++)
		{
			Run("frames 1");
			GameObject[] now = Engine.Objects.Where(g => g.tag == "Dude" && g.activeInHierarchy).ToArray();
			foreach (GameObject dude in now.Except(before))
			{
				spawned++;
				if (dude.name.StartsWith("sub")) subdudes++;
				Assert.InRange(dude.transform.position.x, 11f, 12.5f);
			}
			before = now;
		}
		Assert.InRange(spawned, 6, 15);
		// At least one subdude and at least one plain dude must appear.
		Assert.InRange(subdudes, 1, spawned - 1);

		DudeScript idle = WaitForDude(DUDE_STATE.IDLE);
		Assert.Equal(new Vector2(1f, 3.1f), idle.GetComponent<BoxCollider2D>().size);
		Assert.True(idle.transform.localScale.x > 0);
		Assert.Equal(0, idle.GetComponent<Animator>().GetInteger("state"));
		DudeScript duck = WaitForDude(DUDE_STATE.DUCK);
		// A ducking dude's collider drops to 1.8 high, and a jumping one uses a 2 by 2 box.
		Assert.Equal(new Vector2(1f, 1.8f), duck.GetComponent<BoxCollider2D>().size);
		DudeScript walk = WaitForDude(DUDE_STATE.WALK);
		Assert.Equal(new Vector2(1f, 3.1f), walk.GetComponent<BoxCollider2D>().size);
		DudeScript jump = WaitForDude(DUDE_STATE.JUMP);
		Assert.Equal(new Vector2(2f, 2f), jump.GetComponent<BoxCollider2D>().size);
		Assert.True(jump.GetComponent<Rigidbody2D>().velocity.y >= 5f);

		// Landing on the ground rolls a new state.
		Animator animator = jump.GetComponent<Animator>();
		// Setting -1 and waiting for any other value catches the next roll, and the y check shows
		// the dude has come down.
		animator.SetInteger("state", -1);
		WaitFor(() => animator.GetInteger("state") != -1);
		Assert.True(jump.transform.position.y < -1.4f);
	}

	[Fact]
	public void ImpalingADudeScoresBleedsAndHooksItsRagdoll()
	{
		ToGame();
		DudeScript dude = WaitForDude(DUDE_STATE.IDLE);
		// With the spear 1 unit above the dude's origin, the hit counts as a headshot worth 2
		// points.
		Spear.transform.position = new Vector3(-3.5f, dude.transform.position.y + 1f, 0);
		Printed();
		Impale(dude);
		Assert.Equal(4, dude.GetComponent<Animator>().GetInteger("state")); // KNOCK
		ManagerGame game = ManagerGame.instance;
		Assert.Equal(2, (int)game.score);
		Assert.Equal(1, (int)game.headshots);
		Assert.Equal(1, game.kills);
		Assert.Equal("2", Text("labelScore"));
		Assert.Equal(5, ActiveCount("bloodSpurt"));
		Assert.Equal(2, ActiveCount("bloodTrail"));
		string printed = Printed();
		Assert.Contains("Sound: impaleHard", printed);
		Assert.Matches("Sound: scream[12]", printed);

		// The camera shakes within 2 frames. Time stands still by frame 6 and runs again by frame
		// 14, when the dude has been swapped for a ragdoll clone hung from anchor0's spring joint
		// by its body part.
		Run("frames 2");
		Assert.NotEqual(0f, Camera.main.transform.position.x);
		Run("frames 4");
		Assert.Equal(0f, Time.timeScale);
		Run("frames 8");
		Assert.Equal(1f, Time.timeScale);
		Assert.False(dude.gameObject.activeSelf);
		GameObject ragdoll = Get<RopeAnchorScript>("anchor0").anchoredDude;
		Assert.Equal("ragdoll(Clone)", ragdoll.name);
		Rigidbody2D body = Get<SpringJoint2D>("anchor0").connectedBody;
		Assert.Equal("body", body.name);
		Assert.Same(ragdoll.transform, body.transform.parent);

		Run("frames 30");
		Assert.InRange(Get<UI2DSprite>("gaugeBar").fillAmount, 0.03f, 0.06f);
	}

	[Fact]
	public void AScoreTitleZoomsIntoTheKillInSlowMotion()
	{
		ToGame();
		DudeScript dude = WaitForDude(DUDE_STATE.IDLE);
		ManagerGame.instance.score = 49;
		Printed();
		// The score is set to 49, so this kill gives the Excellent title.
		Random.InitState(2); // this kill's roll gives a toasty (1 in 5)
		Impale(dude);
		Assert.True(Active("labelScoreTitle"));
		Assert.Equal("Excellent", Text("labelScoreTitle"));
		string printed = Printed();
		Assert.Contains("achievement BecomeExcellent", printed);
		Assert.Contains("achievement ACHIEVEMENT_ID_TOASTY", printed);
		Assert.True(CameraScript.isZoomMode);
		// The title sets time to 0.05 and zooms the camera. The second AudioSource, the music,
		// drops its pitch along with it.
		Assert.Equal(0.05f, Time.timeScale);

		AudioSource music = SuperManagerAudio.instance.gameObject.GetComponents<AudioSource>()[1];
		Run("frames 30");
		Assert.True(Camera.main.orthographicSize < 3f);
		Assert.True(music.pitch < 0.5f);
		Run("frames 30");
		Assert.Contains("Sound: toasty", Printed());

		// After 230 frames in all, time, zoom and pitch are back to normal, the title is gone, and
		// the score label is left-aligned again.
		Run("frames 170");
		Assert.False(CameraScript.isZoomMode);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(4f, Camera.main.orthographicSize);
		Assert.Equal(1f, music.pitch);
		Assert.False(Active("labelScoreTitle"));
		Assert.Equal(NGUIText.Alignment.Left, Get<UILabel>("labelScore").alignment);
		Assert.True(Active("labelRankContext"));
	}

	[Fact]
	public void AFullGaugeStartsAFatalDrive()
	{
		ToGame();
		Impale(WaitForDude(DUDE_STATE.IDLE));
		Run("frames 10");
		GameObject ragdoll = Get<RopeAnchorScript>("anchor0").anchoredDude;
		Assert.NotNull(ragdoll);
		Printed();

		// A 0.98 gauge plus one increase fills it and starts the drive. The drive also marks the
		// tutorial as done and switches the instruction to dragging.
		Get<UI2DSprite>("gaugeBar").fillAmount = 0.98f;
		ManagerUI_Game.instance.increaseGaugeBar();
		ManagerGame game = ManagerGame.instance;
		Assert.True(game.isFatalDriving);
		Assert.Equal(1, (int)game.numFD);
		Assert.Contains("Sound: engageFatalDrive", Printed());
		Assert.Equal("Drag up/down to move", Text("labelInstruction"));
		Assert.Equal(1, PlayerPrefs.GetInt(MyStringKey.save_isTutorialDone));
		Run("frames 40");
		// Within 40 frames the hanging ragdoll is removed, scrolling is at least 4.5, the first
		// background layer is darkened and wind appears.
		Assert.True(ragdoll == null);
		Assert.True(game.gameScrollSpeed >= 4.5f);
		Assert.True(Get<Renderer>("BackgroundLayer1_0").material.color.r < 0.3f);
		Assert.True(ActiveCount("zWind") > 0);

		float y = Spear.transform.position.y;
		// Holding a press at screen y 600 for 10 frames drags the spear more than 1 unit up.
		Run("press 400 600", "frames 10", "release");
		Assert.True(Spear.transform.position.y > y + 1f);

		WaitFor(() => ActiveCount("saw(Clone)") > 0);
		int score = game.score;
		// During the drive, hitting a saw destroys it for 3 points.
		Run("trigger Spear saw");
		Assert.Equal(1, game.numSawsDestroyed);
		Assert.Equal(score + 3, (int)game.score);
		Assert.Contains("Sound: sawDestroyed", Printed());

		// Once the drive ends, scroll speed, gravity and background colour return to 2, 1 and
		// white, and no saw stays active.
		WaitFor(() => !game.isFatalDriving);
		Assert.Equal(2f, game.gameScrollSpeed);
		Assert.Equal(1f, Spear.GetComponent<Rigidbody2D>().gravityScale);
		Assert.Equal(Color.white, Get<Renderer>("BackgroundLayer1_0").material.color);
		Assert.Equal(0, ActiveCount("saw(Clone)"));
	}

	[Fact]
	public void SawsAreWarnedFlyAlongRowsAndHitTheSpear()
	{
		ToGame();
		float start = Time.time;
		Impale(WaitForDude(DUDE_STATE.IDLE));
		WaitFor(() => ActiveCount("warning") > 0);
		// The first warning appears between 5 and 10 seconds after the kill, and it grows past
		// half scale within 60 frames.
		Assert.InRange(Time.time - start, 5f, 10f);
		Transform warning = Engine.Objects.First(g => g.name.StartsWith("warning") && g.activeSelf).transform;
		Run("frames 60");
		Assert.True(warning.localScale.x > 0.5f);

		WaitFor(() => ActiveCount("saw(Clone)") > 0);
		Assert.False(warning.gameObject.activeSelf);
		Transform saw = Engine.Objects.First(g => g.name.StartsWith("saw(Clone)") && g.activeSelf).transform;
		// Saws start at x 7.5 on rows y = 3.3 − 1.3k. For example, y 0.7 gives k = 2 exactly.
		float row = (3.3f - saw.position.y) / 1.3f;
		Assert.Equal(System.Math.Round(row), row, 3);
		Assert.Equal(7.5f, saw.position.x);
		Assert.True(saw.GetComponent<Rigidbody2D>().velocity.x < 0);

		GameObject body = Get<SpringJoint2D>("anchor0").connectedBody.gameObject;
		// A saw touching the hooked body part grinds it: numGrinds becomes 1 and the part is
		// destroyed.
		Commands.Contact(true, body, saw.gameObject);
		Run("frames 1");
		Assert.Equal(1, ManagerGame.instance.numGrinds);
		Assert.True(body == null);

		Printed();
		// Outside a drive, a saw kills the spear. Controls lock, time stops for 30 frames, and the
		// flash overlay rises from 0.444 alpha past 0.6, then clears 60 frames later.
		Run("trigger Spear saw");
		Assert.True(SpearScript.isControlDisabled);
		Assert.Equal(0f, Time.timeScale);
		Assert.Contains("Sound: spearDead", Printed());
		Assert.Equal(0.444f, Get<SpriteRenderer>("FlashScreen").color.a, 3);
		Run("frames 30");
		Assert.Equal(1f, Time.timeScale);
		Assert.True(Get<SpriteRenderer>("FlashScreen").color.a > 0.6f);
		Run("frames 60");
		Assert.Equal(0f, Get<SpriteRenderer>("FlashScreen").color.a);

		// A saw moved to x −11.5 is deactivated on the next frame.
		saw.position = new Vector3(-11.5f, saw.position.y, 0);
		Run("frames 1");
		Assert.False(saw.gameObject.activeSelf);
	}

	[Fact]
	public void HittingTheGroundEndsTheRunAndShowsTheResult()
	{
		ToGame();
		Impale(WaitForDude(DUDE_STATE.IDLE));
		Run("frames 20");
		Printed();
		// Touching the ground ends the run. Scrolling stops, kills and best score are saved, and
		// game-over music, the top banner and an interstitial follow.
		Run("trigger Spear Ground");
		ManagerGame game = ManagerGame.instance;
		Assert.True(game.isGameOver);
		Assert.Equal(0f, game.gameScrollSpeed);
		Assert.Equal(1, ObscuredPrefs.GetInt(MyStringKey.save_totalKills));
		Assert.Equal((int)game.score, ObscuredPrefs.GetInt(MyStringKey.save_bestScore));
		string printed = Printed();
		Assert.Contains("Sound: gameOverMusic after 1 s", printed);
		Assert.Contains("Ad: top banner shown", printed);
		Assert.Contains("Ad: interstitial shown", printed);

		// The result panel shows after 50 frames as "New Best!". This is the first saved best, so
		// it equals this score.
		Run("frames 50");
		Assert.True(Active("resultPanel"));
		Assert.Equal("New Best!", Text("labelGameOver"));
		Run("frames 40");
		printed = Printed();
		Assert.Contains("Sound: stoneDrop", printed);
		Assert.Contains("score " + game.score + " to BestScore", printed);
		Assert.Contains("score " + game.headshots + " to MostHeadshots", printed);
		// The rate counter reaches 1, and sharing stays off until the screenshot is taken, about
		// 240 frames after game over.
		Assert.Equal(1, PlayerPrefs.GetInt(MyStringKey.save_rateMeCount));
		Assert.False(Get<UIButton>("buttonShare").enabled);

		Run("frames 150");
		Assert.Contains("Score:         " + game.score + "[-]", Text("labelResultContents"));
		Assert.Contains("Screenshot: goh_share.png", Printed());
		Assert.True(Get<UIButton>("buttonShare").enabled);

		GameObject pit = GameObject.Find("PitfallScript");
		GameObject dude = Engine.Objects.First(g => g.tag == "Dude" && g.activeInHierarchy);
		GameObject part = Get<SpringJoint2D>("anchor0").connectedBody.gameObject;
		// Once the game is over, the pitfall hides dudes and destroys ragdoll parts that touch it,
		// and the spear's own trigger resets it to −3.5, −3.5.
		Commands.Contact(true, dude, pit);
		Commands.Contact(true, part, pit);
		Run("trigger Spear PitfallScript", "frames 1");
		Assert.False(dude.activeSelf);
		Assert.True(part == null);
		Assert.Equal(new Vector3(-3.5f, -3.5f, 0), Spear.transform.position);
	}

	[Fact]
	public void PauseStopsTimeAndResumesAfterTheTogglesSlideBack()
	{
		ToGame();
		Run("frames 30");
		Printed();
		// Pausing stops time, darkens the screen to 0.4 alpha and swaps the pause button for
		// resume. Within 40 frames the toggles slide to y 808.
		Run("click ManagerUI_Game onPauseButtonClick");
		Assert.True(ManagerGame.instance.isGamePaused);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(new Color(0, 0, 0, 0.4f), Get<SpriteRenderer>("FlashScreen").color);
		Assert.True(Active("buttonResume"));
		Assert.False(Active("buttonPause"));
		Run("frames 40");
		Assert.Equal(808f, Get<UI2DSprite>("buttonMusic").transform.localPosition.y, 2);
		Vector3 spear = Spear.transform.position;

		// Resuming waits for the toggles to slide back: 10 frames on, the game is still paused and
		// the spear has not moved, and by 40 frames it runs again.
		Run("click ManagerUI_Game onPauseButtonClick", "frames 10");
		Assert.True(ManagerGame.instance.isGamePaused);
		Assert.Equal(spear, Spear.transform.position);
		Run("frames 30");
		Assert.False(ManagerGame.instance.isGamePaused);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(1169.059f, Get<UI2DSprite>("buttonSound").transform.localPosition.y, 2);
		Assert.True(Active("buttonPause"));
		// Right after resuming, the pause button is disabled, so a click does nothing. After 300
		// frames it works again, and Escape pauses.
		Assert.False(Get<UIButton>("buttonPause").isEnabled);

		Run("click ManagerUI_Game onPauseButtonClick");
		Assert.False(ManagerGame.instance.isGamePaused);
		Run("frames 300", "key Escape");
		Assert.True(Get<UIButton>("buttonPause").isEnabled);
		Assert.True(ManagerGame.instance.isGamePaused);

		// The "pause" command leaves a paused game paused, with time still at 0.
		Run("click ManagerUI_Game onPauseButtonClick", "frames 40", "pause");
		Assert.True(ManagerGame.instance.isGamePaused);
		Assert.Equal(0f, Time.timeScale);
	}

	[Fact]
	public void AfterTheRunShareAndBackWork()
	{
		ToGame();
		Run("frames 20", "trigger Spear Ground", "frames 300");
		Printed();
		Run("click ManagerUI_Game onShareButtonClick");
		string printed = Printed();
		// The share text carries the score, 0 here, and the image path under persistentDataPath.
		Assert.Contains("openSharePopup(Check this out!, Hey, I just got 0 from this krazy game,", printed);
		Assert.Contains(Application.persistentDataPath + "/goh_share.png)", printed);

		// Escape on the result screen loads Main, restarts the menu music after 0.5 s and hides
		// the top banner.
		Run("key Escape", "frames 1");
		printed = Printed();
		Assert.Contains("Sound: mainMusic (loop) after 0.5 s", printed);
		Assert.Contains("Ad: top banner hidden", printed);
		Assert.Equal("Main", Engine.sceneName);
	}
}
