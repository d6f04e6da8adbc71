/*
 * Runs the in-game HUD and the game-over screen for one scene. It shows the score and its title
 * tier, runs a fill gauge that starts and ends fatal-drive mode on ManagerGame, handles pausing
 * through tweened option buttons, and builds the result panel. State is shared through
 * ManagerGame.instance (score, pause and game-over flags), the static CameraScript.isZoomMode, and
 * values loaded from prefs in Start. A title change starts processScoreTitleEffect, and once zoom
 * ends that calls checkAndUpdateRankScore to race the live score against leaderboard entries
 * fetched at Start. At game over, enableResult saves stats first, then showResult fills the result
 * text, while Update flashes the new-best labels every frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class ManagerUI_Game : MonoBehaviour {
	/// <summary>
	/// Set by the first instance's Start. Any later instance destroys its own GameObject instead of
	/// replacing this one.
	/// </summary>
	private static ManagerUI_Game _instance;
	/// <summary>
	/// Native Android plugin handle, fetched in Start only on Android and otherwise left null;
	/// onShareButtonClick makes the same platform check before using it.
	/// </summary>
	AndroidJavaObject plugin;
	/// <summary>
	/// Frame counters for the new-best flashing in Update, where -1 means off. littlePause sets the
	/// title counter to 1, processShowResult copies it into the string counter, and Update
	/// increments both each frame, so value % 10 &lt; 5 swaps colours every five frames.
	/// </summary>
	int bestScoreFlashTitle = -1, bestScoreFlashString = -1;
	
	/// <summary>
	/// Hidden local Y for the music and sound buttons. The two subButton values are where each
	/// button drops to when the pause submenu opens.
	/// </summary>
	float buttonYPos = 1169.059f;
	float subButtonYPos1 = 808f;
	float subButtonYPos2 = 447f;

	public Transform gaugeAbsorber;
	/// <summary>
	/// gaugeAbsorbPosYMax has no initializer and is private, so it stays 0. In Start the Y range
	/// therefore works out to 0 - (-3) = 3.
	/// </summary>
	float gaugeAbsorbPosYMax, gaugeAbsorbPosYMin = -3f;
	float gaugeAbsorbYPosDiff;

	/// <summary>
	/// Resting HUD position of the score label, captured by storeUiPos. processScoreTitleEffect
	/// tweens the enlarged label back here.
	/// </summary>
	Vector3 labelScoreLocalPos;
	public UILabel labelScore, labelScoreTitle, labelRankScore, labelRankName, labelRankContext, labelGameOver, labelResultContents;
	
	public UILabel labelInstruction, labelFatalDrive;
	public UI2DSprite resultPanel, toastyDude, buttonShare, buttonPause, buttonResume, buttonMusic, buttonSound, gaugeBar;
	
	/// <summary>
	/// Local X positions used by processRankUpEffect to slide labelRankScore off screen and back
	/// in.
	/// </summary>
	float rankScoreHideXPos = -2500f, rankScoreShowXPos = -1167.5f;
	/// <summary>
	/// Becomes true once the live score beats the entry at index 0. It stops the rank walk and
	/// switches the display to the champion text.
	/// </summary>
	bool isCurrPlayerOnTopRank = false;
	/// <summary>
	/// Index into SuperManagerGPGS.xInstance.xScores of the entry the player is currently chasing.
	/// It counts down toward 0 as entries are overtaken.
	/// </summary>
	int nextScoreRankIndex;
	
	/// <summary>
	/// Screenshot file path passed to the share popup. It stays empty until processShowResult sets
	/// it.
	/// </summary>
	string scrShotPath = string.Empty;

	/// <summary>
	/// Previous best, loaded in Start. processShowResult overwrites it with the run score after a
	/// new best, so earlier comparisons against it mean "this run beats the old best".
	/// </summary>
	ObscuredInt bestScore = 0;
	bool isMusicMute, isSoundMute;
	/// <summary>
	/// Set by the leaderboard fetch callback; setRankScore fills the rank labels only while it is
	/// true.
	/// </summary>
	bool _isLeaderboardAvailable = false;
    
	public AudioClip stoneDrop, newBest, mortalKlap;

	/// <summary>
	/// The title comes from the highest threshold the score reaches, and that tier's achievement is
	/// reported at 100 on every call. For example, 420 matches the 400 branch and shows Superb.
	/// Below 50 no branch runs and the title text is left as it was.
	/// </summary>
	public void checkScoreTitle(int score, Vector3 killedSpot) {
		labelScore.text = score + string.Empty;

		string prevTitle = labelScoreTitle.text;
			
		if(score >= 1500) {
			SuperManagerGPGS.xInstance.zReportProgress(MyStringKey.gpgs_achievementSayF, 100);
			labelScoreTitle.text = "Fxxx Yeah !";

		} else if(score >= 1000) {
			SuperManagerGPGS.xInstance.zReportProgress(MyStringKey.gpgs_achievementBecomeFlawless, 100);
			labelScoreTitle.text = SCORE_TITLE.Flawless + string.Empty;

		} else if(score >= 750) {
			SuperManagerGPGS.xInstance.zReportProgress(MyStringKey.gpgs_achievementDoFatality, 100);
			labelScoreTitle.text = SCORE_TITLE.Fataility + string.Empty;
			
		} else if(score >= 500) {
			SuperManagerGPGS.xInstance.zReportProgress(MyStringKey.gpgs_achievementBecomeSuperSuperb, 100);			
			labelScoreTitle.text = "Super Superb";
			
		} else if(score >= 400) {
			SuperManagerGPGS.xInstance.zReportProgress(MyStringKey.gpgs_achievementBecomeSuperb, 100);
			labelScoreTitle.text = SCORE_TITLE.Superb + string.Empty;
			
		} else if(score >= 300) {
			SuperManagerGPGS.xInstance.zReportProgress(MyStringKey.gpgs_achievementBecomeAmazing, 100);
			labelScoreTitle.text = SCORE_TITLE.Amazing + string.Empty;
			
		} else if(score >= 200) {
			SuperManagerGPGS.xInstance.zReportProgress(MyStringKey.gpgs_achievementBecomeBadass, 100);
			labelScoreTitle.text = SCORE_TITLE.Badass + string.Empty;
			
		} else if(score >= 150) {
			SuperManagerGPGS.xInstance.zReportProgress(MyStringKey.gpgs_achievementBecomeKrazy, 100);
			labelScoreTitle.text = SCORE_TITLE.Krazy + string.Empty;
			
		} else if(score >= 100) {
			SuperManagerGPGS.xInstance.zReportProgress(MyStringKey.gpgs_achievementBecomeDominating, 100);			
			labelScoreTitle.text = SCORE_TITLE.Dominating + string.Empty;
			
		} else if(score >= 50) {
			SuperManagerGPGS.xInstance.zReportProgress(MyStringKey.gpgs_achievementBecomeExcellent, 100);			
			labelScoreTitle.text = SCORE_TITLE.Excellent + string.Empty;
		}
		
		// Only a change of title text triggers the effect, so repeated calls within one tier just
		// re-report the achievement. The camera zooms to killedSpot, title and score are enlarged
		// and centred, and rank labels are hidden until processScoreTitleEffect restores them.
		if(prevTitle != labelScoreTitle.text) {
			Camera.main.GetComponent<CameraScript>().zoomInto(killedSpot);

			labelScoreTitle.gameObject.SetActive(true);
			labelScoreTitle.alignment = NGUIText.Alignment.Center;
			labelScoreTitle.transform.localPosition = new Vector2(0, 300);
			labelScoreTitle.transform.localScale = new Vector2(15, 15);
			
			labelScore.alignment = NGUIText.Alignment.Center;
			labelScore.transform.localPosition = new Vector2(0, 960);
			labelScore.transform.localScale = new Vector2(20, 20);

			labelRankContext.gameObject.SetActive(false);
			labelRankScore.gameObject.SetActive(false);
			
			StartCoroutine(processScoreTitleEffect());
		}
	}
	
	/// <summary>
	/// Setting the bar to 1 before calling increaseGaugeBar guarantees the &gt; 0.999 branch runs,
	/// so fatal drive starts at once.
	/// </summary>
	public void maximizeGaugeBar() {
		gaugeBar.fillAmount = 1f;
		increaseGaugeBar();
	}

	/// <summary>
	/// Each call adds 0.03. Ignoring the drain in Update, an empty bar needs 34 calls to pass
	/// 0.999, because 33 × 0.03 = 0.99. Reaching full starts fatal drive and tints the bar yellow;
	/// Update later drains it and ends the mode at empty.
	/// </summary>
	public void increaseGaugeBar() {
		gaugeBar.fillAmount += 0.03f;

		if(gaugeBar.fillAmount > 0.999f) {
			gaugeBar.fillAmount = 1f;
			ManagerGame.instance.startFatalDrive();

			gaugeBar.color = Color.yellow;
			gaugeBar.alpha = 0.7f;
		}
	}
	
	public static ManagerUI_Game instance {
		get {
			return _instance;
		}
	}
	
	/// <summary>
	/// Tutorial flag read from PlayerPrefs in Start, defaulting to 0, and exposed read-only.
	/// </summary>
	public int isTutorialDone {
		get {return _isTutorialDone;}
	}
	int _isTutorialDone;
	
	/// <summary>
	/// Must run before the first title change or toasty. processScoreTitleEffect and
	/// processShowToasty tween back to these saved positions, which are Vector3.zero until this is
	/// called.
	/// </summary>
	public void storeUiPos() {
		labelScoreLocalPos = labelScore.transform.localPosition;

		toastyDudePos = toastyDude.transform.localPosition;
	}
	Vector3 toastyDudePos;
	
	/// <summary>
	/// On Android it opens the native share popup with the current score and scrShotPath. Before
	/// processShowResult has captured the screenshot, that path is still empty.
	/// </summary>
	public void onShareButtonClick() {
		SuperManagerAudio.instance.playButtonStoneClick();

		if(Application.platform == RuntimePlatform.Android) {
			string msg = "Hey, I just got " + ManagerGame.instance.score + " from this krazy game," +
						" Get Over Hear! Download it and let's make human BBQs!" +
						" https://play.google.com/store/apps/developer?id=Example+Studio";
			this.plugin.Call("openSharePopup", new object[] {"Check this out!", msg, scrShotPath});
		}
	}
	
	/// <summary>
	/// Also reached from Update when Escape is pressed after game over. It swaps to menu music and
	/// loads the Main scene.
	/// </summary>
	public void onBackButtonClick() {
		SuperManagerAudio.instance.stopMusic();
		SuperManagerAudio.instance.playMainMusic(0.5f);
		SuperManagerAds.instance.hideTopBanner();
		UnityEngine.SceneManagement.SceneManager.LoadScene("Main");
	}

	/// <summary>
	/// Ignored while the button is disabled, which covers the five-second lockout set in
	/// onHideComplete. Pausing happens only if the game is neither paused nor over. Every other
	/// case starts the hide tween, and onHideComplete does the actual unpausing.
	/// </summary>
	public void onPauseButtonClick() {
		if(buttonPause.GetComponent<UIButton>().isEnabled == false) {
			return;
		}
		
		SuperManagerAudio.instance.playButtonOrbClick();

		bool isPausing = !ManagerGame.instance.isGamePaused;

		if(isPausing && ManagerGame.instance.isGameOver == false) {
			ManagerGame.instance.isGamePaused = isPausing;
			
			buttonPause.gameObject.SetActive(false);
			buttonResume.gameObject.SetActive(true);
			
			GameObject.Find("FlashScreen").GetComponent<FlashScript>().setPauseScreen(true);
			// timeScale 0 stops scaled-time tweens and coroutine waits. The submenu tweens pass
			// ignoretimescale so they still animate.
			Time.timeScale = 0f;
			
			showOptionSubmenu();
		} else {
			hideOptionSubmenu(0.5f);
		}
	}

	/// <summary>
	/// Same pause steps as the button, but without the disabled check or the toggle.
	/// OnApplicationPause calls it so the game comes back already paused.
	/// </summary>
	public void onDevicePause() {
		ManagerGame.instance.isGamePaused = true;
		
		buttonPause.gameObject.SetActive(false);
		buttonResume.gameObject.SetActive(true);
		
		GameObject.Find("FlashScreen").GetComponent<FlashScript>().setPauseScreen(true);
		Time.timeScale = 0f;
		
		showOptionSubmenu();
	}
	
	/// <summary>
	/// One hashtable serves both tweens, with only "y" changed between the MoveTo calls, so the
	/// music and sound buttons drop to different heights with the same bounce timing.
	/// </summary>
	private void showOptionSubmenu() {
		Hashtable hash = new Hashtable();
		hash.Add("y", subButtonYPos1);
		hash.Add("time", 0.5f);
		hash.Add("islocal", true);
		hash.Add("ignoretimescale", true);
		hash.Add("easetype", iTween.EaseType.easeOutBounce);
		iTween.MoveTo(buttonMusic.gameObject, hash);

		hash["y"] = subButtonYPos2;
		iTween.MoveTo(buttonSound.gameObject, hash);

		SuperManagerAds.instance.showInterstitial(70);
	}

	/// <summary>
	/// oncomplete is added only before the sound button's tween, so onHideComplete fires once, when
	/// that button arrives. The music button's tween already took the hashtable without those keys.
	/// </summary>
	private void hideOptionSubmenu(float time) {
		Hashtable hash = new Hashtable();
		hash.Add("y", buttonYPos);
		hash.Add("time", time);
		hash.Add("islocal", true);
		hash.Add("ignoretimescale", true);
		hash.Add("easetype", iTween.EaseType.easeInBack);
		iTween.MoveTo(buttonMusic.gameObject, hash);

		hash.Add("oncomplete", "onHideComplete");
		hash.Add("oncompletetarget", this.gameObject);
		iTween.MoveTo(buttonSound.gameObject, hash);
	}

	/// <summary>
	/// Time scale goes back to 0.05 if the camera is still zoomed, keeping the slow motion, or to 1
	/// otherwise. Outside fatal drive the pause button is locked for five seconds. isGamePaused is
	/// cleared last, so Update resumes gauge draining only after the buttons are reset.
	/// </summary>
	private void onHideComplete() {
		if(CameraScript.isZoomMode) {
			Time.timeScale = 0.05f;
		} else {
			Time.timeScale = 1f;
		}

		GameObject.Find("FlashScreen").GetComponent<FlashScript>().setPauseScreen(false);
		
		buttonResume.gameObject.SetActive(false);
		buttonPause.gameObject.SetActive(true);

		if(ManagerGame.instance.isFatalDriving == false) {
			buttonPause.GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled, true);
			buttonPause.GetComponent<UIButton>().isEnabled = false;
			StartCoroutine(processUnlockPauseButton(5.0f));
		}

		ManagerGame.instance.isGamePaused = false;
	}
	
	/// <summary>
	/// Toggles the flag, greys the button while muted and forwards the state to the audio manager.
	/// Start sets the flag to false and calls this once when the saved value is 1, so the toggle
	/// lands on muted.
	/// </summary>
	public void onMusicClick() {
		isMusicMute = !isMusicMute;

		if(isMusicMute) {
			buttonMusic.GetComponent<UIButton>().defaultColor = Color.gray;
		} else {
			buttonMusic.GetComponent<UIButton>().defaultColor = Color.white;
		}

		SuperManagerAudio.instance.toggleMusic(isMusicMute);
	}

	/// <summary>
	/// Same toggle pattern as onMusicClick, applied to sound effects.
	/// </summary>
	public void onSoundClick() {
		isSoundMute = !isSoundMute;

		if(isSoundMute) {
			buttonSound.GetComponent<UIButton>().defaultColor = Color.gray;
		} else {
			buttonSound.GetComponent<UIButton>().defaultColor = Color.white;
		}

		SuperManagerAudio.instance.toggleSFX(isSoundMute);
	}

	/// <summary>
	/// saveStuff must run before processShowResult overwrites bestScore, because its new-best check
	/// compares the run score against the old value. A new best passes 100 to showInterstitial
	/// instead of 35.
	/// </summary>
	public void enableResult() {
		saveStuff();
		StartCoroutine(littlePause());

		SuperManagerAds.instance.showTopBanner();
		if(ManagerGame.instance.score > bestScore) {
			SuperManagerAds.instance.showInterstitial(100);
		} else {
			SuperManagerAds.instance.showInterstitial(35);
		}
	}

	/// <summary>
	/// Plays the drop sound, shakes the result panel vertically by up to 100 units for 0.5 s, then
	/// fills the panel text in processShowResult.
	/// </summary>
	public void showResult() {
		SuperManagerAudio.instance.playSFX(stoneDrop);

		Hashtable hash = new Hashtable();
		hash.Add("y", 100f);
		hash.Add("islocal", true);
		hash.Add("time", 0.5f);
			
		iTween.ShakePosition(resultPanel.gameObject, hash);
		
		StartCoroutine(processShowResult());
	}

	public void showToasty() {
		StartCoroutine(processShowToasty());
		SuperManagerGPGS.xInstance.zReportProgress(MyStringKey.gpgs_achievementToasty, 100);
	}
	
	/// <summary>
	/// The toasty sprite slides to x 2014 over 1 s and plays its clip unless SFX are muted. After
	/// 0.075 s a second tween heads back to toastyDudePos. Both tweens ignore time scale, but the
	/// WaitForSeconds delays are scaled: under 0.05 slow motion, 0.075 s becomes 1.5 s real time.
	/// </summary>
	private IEnumerator processShowToasty() {
		yield return new WaitForSeconds(0.035f);
		
		Hashtable hash = new Hashtable();
		hash.Add("x", 2014f);
		hash.Add("islocal", true); 
		hash.Add("time", 1f);
		hash.Add("ignoretimescale", true);
		
		iTween.MoveTo(toastyDude.gameObject, hash);
		
		if(!SuperManagerAudio.instance.xIsSFXmute) {
			AudioClip clip = toastyDude.GetComponent<AudioSource>().clip;
			toastyDude.GetComponent<AudioSource>().PlayOneShot(clip);
		}
		
		yield return new WaitForSeconds(0.075f);
		
		hash.Clear();
		hash.Add("position", toastyDudePos);
		hash.Add("islocal", true); 
		hash.Add("time", 1f);
		hash.Add("ignoretimescale", true);
		
		iTween.MoveTo(toastyDude.gameObject, hash);
	}
	
	/// <summary>
	/// The first instance becomes the singleton, computes the gauge range and grabs the Android
	/// plugin; duplicates destroy themselves. Prefs are then loaded, and the leaderboard fetch
	/// starts with the non-global query.
	/// </summary>
	void Start () {
		if(_instance == null) {
			_instance = this;

			gaugeAbsorbYPosDiff = gaugeAbsorbPosYMax - gaugeAbsorbPosYMin;
			
			if(Application.platform == RuntimePlatform.Android) {
				AndroidJavaClass jc = new AndroidJavaClass("com.ralletor.android_api_pack.API_Pack");
				this.plugin = jc.CallStatic<AndroidJavaObject>("Instance", new object[0]);
			}
		} else {
			Destroy(gameObject);	
		}
		
		_isTutorialDone = PlayerPrefs.GetInt(MyStringKey.save_isTutorialDone, 0);
		bestScore = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt(MyStringKey.save_bestScore, 0);

		isSoundMute = false;
		// A saved 1 is applied by calling the click handler, which sets the flag, greys the button
		// and mutes the audio in one path.
		if(PlayerPrefs.GetInt(MyStringKey.save_isSoundMute, 0) == 1) {
			onSoundClick();
		}

		isMusicMute = false;
		if(PlayerPrefs.GetInt(MyStringKey.save_isMusicMute, 0) == 1) {
			onMusicClick();
		}

		handleFetchLeaderboard(false);
	}

	public void showInstruction(string text) {
		labelInstruction.gameObject.SetActive(true);
		labelInstruction.text = text;
	}

	/// <summary>
	/// Deactivates the label only when it is currently active.
	/// </summary>
	public void hideInstruction() {
		if(labelInstruction.gameObject.activeSelf) {
			labelInstruction.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The label jitters along a six-point path that starts and ends at the local origin, with four
	/// random points within ±800 on x and y, over 0.4 s. Meanwhile it grows from 0.1 to (3, 5)
	/// scale in 0.35 s. When the path finishes, iTween calls flashFatalDrive by name on this
	/// object.
	/// </summary>
	public void showFatalDrive() {
		Vector3 localPos = new Vector3(0f, 0f, 0f);
		
		Vector3[] path = new Vector3[6];
		path[0]	= localPos;
		path[1]	= new Vector3(localPos.x + Random.Range(-800f, 800f), 
							localPos.y + Random.Range(-800f, 800f), 1f);
		path[2]	= new Vector3(localPos.x + Random.Range(-800f, 800f), 
							localPos.y + Random.Range(-800f, 800f), 1f);
		path[3]	= new Vector3(localPos.x + Random.Range(-800f, 800f), 
							localPos.y + Random.Range(-800f, 800f), 1f);
		path[4]	= new Vector3(localPos.x + Random.Range(-800f, 800f), 
							localPos.y + Random.Range(-800f, 800f), 1f);
		path[5]	= localPos;

		Hashtable hash = new Hashtable();
		hash.Add("path", path);
		hash.Add("time", 0.4f);
		hash.Add("islocal", true);
		hash.Add("easetype", iTween.EaseType.linear);
		hash.Add("oncomplete", "flashFatalDrive");
		hash.Add("oncompletetarget", this.gameObject);
		
		iTween.MoveTo(labelFatalDrive.gameObject, hash);

		labelFatalDrive.gameObject.transform.localScale = new Vector3(0.1f, 0.1f, 1f);

		hash.Clear();
		hash.Add("scale", new Vector3(3f, 5f, 1f));
		hash.Add("time", 0.35f);
		hash.Add("easetype", iTween.EaseType.linear);
		
		iTween.ScaleTo(labelFatalDrive.gameObject, hash);
	}
	
	private void flashFatalDrive() {
		StartCoroutine(processFlashFatalDrive(1.5f));
	}

	/// <summary>
	/// A recursive coroutine: each step swaps red and yellow, waits 0.1 s, subtracts 0.1 and starts
	/// a fresh copy while time remains. Starting from 1.5 gives about fifteen swaps. The last step
	/// sets red, jitters the label again and shrinks it to near-zero scale over 0.5 s, hiding it.
	/// </summary>
	private IEnumerator processFlashFatalDrive(float duration) {
		if(labelFatalDrive.color == Color.red) {
			labelFatalDrive.color = Color.yellow;
		} else {
			labelFatalDrive.color = Color.red;
		}

		yield return new WaitForSeconds(0.1f);

		duration -= 0.1f;
		if(duration > 0) {
			StartCoroutine(processFlashFatalDrive(duration));
		} else {
			labelFatalDrive.color = Color.red;

			Vector3 localPos = new Vector3(0f, 0f, 0f);
			
			Vector3[] path = new Vector3[6];
			path[0]	= localPos;
			path[1]	= new Vector3(localPos.x + Random.Range(-800f, 800f), 
								localPos.y + Random.Range(-800f, 800f), 1f);
			path[2]	= new Vector3(localPos.x + Random.Range(-800f, 800f), 
								localPos.y + Random.Range(-800f, 800f), 1f);
			path[3]	= new Vector3(localPos.x + Random.Range(-800f, 800f), 
								localPos.y + Random.Range(-800f, 800f), 1f);
			path[4]	= new Vector3(localPos.x + Random.Range(-800f, 800f), 
								localPos.y + Random.Range(-800f, 800f), 1f);
			path[5]	= localPos;

			Hashtable hash = new Hashtable();
			hash.Add("path", path);
			hash.Add("islocal", true);
			hash.Add("time", 0.4f);
			hash.Add("easetype", iTween.EaseType.linear);
		
			iTween.MoveTo(labelFatalDrive.gameObject, hash);

			hash.Clear();
			hash.Add("scale", new Vector3(0.0001f, 0.0001f, 1f));
			hash.Add("time", 0.5f);
			hash.Add("easetype", iTween.EaseType.linear);
			
			iTween.ScaleTo(labelFatalDrive.gameObject, hash);
		}
	}
	
	/// <summary>
	/// While zoom mode lasts, each pass swaps the title between blue and white and the score
	/// between yellow and red, then restarts itself after 0.005 s, giving a rapid flicker. When
	/// zoom ends, the title is hidden and left-aligned, and the score turns yellow for a new best
	/// or red otherwise. The score then tweens back to labelScoreLocalPos at scale 10 over 0.5 s
	/// before the rank check.
	/// </summary>
	private IEnumerator processScoreTitleEffect() {
		labelScoreTitle.alignment = NGUIText.Alignment.Center;
		labelScoreTitle.transform.localPosition = new Vector2(0, 300);
		labelScoreTitle.transform.localScale = new Vector2(15, 15);
		
		if(labelScoreTitle.gradientTop == Color.blue) {
			labelScoreTitle.gradientTop = Color.white;

			labelScore.gradientTop = Color.red;
		} else {
			labelScoreTitle.gradientTop = Color.blue;
			
			labelScore.gradientTop = Color.yellow;
		}
		
		if(CameraScript.isZoomMode) {
			yield return new WaitForSeconds(0.005f);
		
			StartCoroutine(processScoreTitleEffect());
		} else {
			labelScoreTitle.gradientTop = Color.white;
			labelScoreTitle.alignment = NGUIText.Alignment.Left;
			labelScoreTitle.gameObject.SetActive(false);
			
			if(ManagerGame.instance.score > bestScore) {
				labelScore.gradientTop = Color.yellow;
			} else {
				labelScore.gradientTop = Color.red;			
			}
			
			labelScore.alignment = NGUIText.Alignment.Left;
			
			Hashtable hash = new Hashtable();
			hash.Add("position", labelScoreLocalPos);
			hash.Add("islocal", true);
			hash.Add("time", 0.5f);
			hash.Add("easetype", iTween.EaseType.easeOutExpo);
			
			iTween.MoveTo(labelScore.gameObject, hash);
			
			hash.Clear();
			hash.Add("scale", new Vector3(10f, 10f, 1f));
			hash.Add("time", 0.5f);
			
			iTween.ScaleTo(labelScore.gameObject, hash);
			
			yield return new WaitForSeconds(0.5f);
			
			checkAndUpdateRankScore();
		}
	}
	
	/// <summary>
	/// Reports the run's score and headshots to two leaderboards first. The stored rate-me count
	/// goes up only on a new best, since littlePause set bestScoreFlashTitle positive, and only
	/// while that count is not negative.
	/// </summary>
	private IEnumerator processShowResult() {
        SuperManagerGPGS.xInstance.zReportScore(ManagerGame.instance.score, MyStringKey.gpgs_leaderboardBestScore);
        SuperManagerGPGS.xInstance.zReportScore(ManagerGame.instance.headshots, MyStringKey.gpgs_leaderboardHighestHeadshots);

        int rateMeCount = PlayerPrefs.GetInt(MyStringKey.save_rateMeCount, 0);
		if(rateMeCount >= 0 && bestScoreFlashTitle > 0) {
			PlayerPrefs.SetInt(MyStringKey.save_rateMeCount, rateMeCount + 1);
		}

		string resultText = string.Empty;
		yield return new WaitForSeconds(1.1f);

		// bestScore still holds the old best here. On a new best it is overwritten and only a
		// newline is written, because Update rebuilds this text every frame once
		// bestScoreFlashString is set.
		if(ManagerGame.instance.score > bestScore) {
			bestScore = ManagerGame.instance.score;
			
			resultText = "\n";
			
			SuperManagerAudio.instance.playSFX(mortalKlap);
			SuperManagerAudio.instance.playSFX(newBest);
		} else {
			resultText = "Best:         " + bestScore + "\n";
		}
		
		labelResultContents.text = resultText;
		
		yield return new WaitForSeconds(0.5f);
		
		// Copying the title counter makes both flashes share a phase, since Update increments both
		// each frame and tests % 10 on each. Otherwise the score and headshot lines appear one by
		// one.
		if(bestScoreFlashTitle > 0) {
			bestScoreFlashString = bestScoreFlashTitle;
		} else {
			resultText += "Score:       " + ManagerGame.instance.score + "\n";
			labelResultContents.text = resultText;
		}
		
		yield return new WaitForSeconds(0.5f);
		
		if(bestScoreFlashTitle < 0) {
			resultText += "Headshots:  " + ManagerGame.instance.headshots;
			labelResultContents.text = resultText;			
		}

		// The path is built to match the file name passed to CaptureScreenshot. The 0.5 s wait
		// gives the capture time to be written before the share button is re-enabled.
		scrShotPath = Application.persistentDataPath + "/goh_share.png";
		Application.CaptureScreenshot("goh_share.png");
		yield return new WaitForSeconds(0.5f);
		
		buttonShare.GetComponent<UIButton>().defaultColor = Color.white;
		buttonShare.GetComponent<UIButton>().enabled = true;
	}

	/// <summary>
	/// The delay runs in scaled time, so it stretches if time scale drops below 1.
	/// </summary>
	private IEnumerator processUnlockPauseButton(float delay) {
		yield return new WaitForSeconds(delay);

		buttonPause.GetComponent<UIButton>().SetState(UIButtonColor.State.Normal, true);
		buttonPause.GetComponent<UIButton>().isEnabled = true;
	}

	/// <summary>
	/// Bests are written only when exceeded, and run counts are added to lifetime totals. The
	/// totals are then reread and every tier reached is reported at 100, including tiers reported
	/// in earlier games; for example, 600 total kills reports both Novice and Apprentice. Mute
	/// flags are saved with plain PlayerPrefs.
	/// </summary>
	private void saveStuff() {
		if(ManagerGame.instance.score > bestScore) {
			ObscuredPrefs.SetInt(MyStringKey.save_bestScore, ManagerGame.instance.score);
		}
		
		if(ObscuredPrefs.GetInt(MyStringKey.save_highestHeadshots, 0) < ManagerGame.instance.headshots) {
			ObscuredPrefs.SetInt(MyStringKey.save_highestHeadshots, ManagerGame.instance.headshots);
		}
		
		ObscuredPrefs.SetInt(MyStringKey.save_totalHeadshots, 
			ObscuredPrefs.GetInt(MyStringKey.save_totalHeadshots, 0) + ManagerGame.instance.headshots);
		
		
		ObscuredPrefs.SetInt(MyStringKey.save_totalKills, 
			ObscuredPrefs.GetInt(MyStringKey.save_totalKills, 0) + ManagerGame.instance.kills);
		
		
		ObscuredPrefs.SetInt(MyStringKey.save_totalFD, 
			ObscuredPrefs.GetInt(MyStringKey.save_totalFD, 0) + ManagerGame.instance.numFD);
		
		if(ObscuredPrefs.GetInt(MyStringKey.save_mostFD, 0) < ManagerGame.instance.numFD) {
			ObscuredPrefs.SetInt(MyStringKey.save_mostFD, ManagerGame.instance.numFD);
		}

		ObscuredPrefs.SetInt(MyStringKey.save_totalSawsDestroyed,
			ObscuredPrefs.GetInt(MyStringKey.save_totalSawsDestroyed, 0) + ManagerGame.instance.numSawsDestroyed);

		// Read without a default, relying on the value written just above.
		int numSaws = ObscuredPrefs.GetInt(MyStringKey.save_totalSawsDestroyed);
		if(numSaws >= 50) {
            SuperManagerGPGS.xInstance.zReportProgress(MyStringKey.gpgs_achievementSawDestroyerNovice, 100);
		}
		if(numSaws >= 150) {
            SuperManagerGPGS.xInstance.zReportProgress(MyStringKey.gpgs_achievementSawDestroyerApprentice, 100);
		}
		if(numSaws >= 300) {
            SuperManagerGPGS.xInstance.zReportProgress(MyStringKey.gpgs_achievementSawDestroyerPro, 100);
		}
		if(numSaws >= 500) {
            SuperManagerGPGS.xInstance.zReportProgress(MyStringKey.gpgs_achievementSawDestroyerMaster, 100);
		}

		ObscuredPrefs.SetInt(MyStringKey.save_totalSawGrinds,
			ObscuredPrefs.GetInt(MyStringKey.save_totalSawGrinds, 0) + ManagerGame.instance.numGrinds);

		int numGrinds = ObscuredPrefs.GetInt(MyStringKey.save_totalSawGrinds);
		if(numGrinds >= 500) {
            SuperManagerGPGS.xInstance.zReportProgress(MyStringKey.gpgs_achievementTheGrinderNovice, 100);
		}
		if(numGrinds >= 2500) {
            SuperManagerGPGS.xInstance.zReportProgress(MyStringKey.gpgs_achievementTheGrinderApprentice, 100);
		}
		if(numGrinds >= 5000) {
            SuperManagerGPGS.xInstance.zReportProgress(MyStringKey.gpgs_achievementTheGrinderPro, 100);
		}
		if(numGrinds >= 10000) {
            SuperManagerGPGS.xInstance.zReportProgress(MyStringKey.gpgs_achievementTheGrinderMaster, 100);
		}

		int totalHeadshots = ObscuredPrefs.GetInt(MyStringKey.save_totalHeadshots);
		if(totalHeadshots >= 50) {
            SuperManagerGPGS.xInstance.zReportProgress(MyStringKey.gpgs_achievementHeadhunterNovice, 100);
		}
		if(totalHeadshots >= 100) {
			SuperManagerGPGS.xInstance.zReportProgress(MyStringKey.gpgs_achievementHeadhunterApprentice, 100);
		}
		if(totalHeadshots >= 250) {
			SuperManagerGPGS.xInstance.zReportProgress(MyStringKey.gpgs_achievementHeadhunterPro, 100);
		}
		if(totalHeadshots >= 500) {
			SuperManagerGPGS.xInstance.zReportProgress(MyStringKey.gpgs_achievementHeadhunterMaster, 100);
		}

		int totalKills = ObscuredPrefs.GetInt(MyStringKey.save_totalKills);
		if(totalKills >= 200) {
			SuperManagerGPGS.xInstance.zReportProgress(MyStringKey.gpgs_achievementKillerNovice, 100);
		}
		if(totalKills >= 500) {
			SuperManagerGPGS.xInstance.zReportProgress(MyStringKey.gpgs_achievementKillerApprentice, 100);
		}
		if(totalKills >= 1500) {
			SuperManagerGPGS.xInstance.zReportProgress(MyStringKey.gpgs_achievementKillerPro, 100);
		}
		if(totalKills >= 5000) {
			SuperManagerGPGS.xInstance.zReportProgress(MyStringKey.gpgs_achievementKillerMaster, 100);
		}

		int isChecked = (isMusicMute) ? 1 : 0;
		PlayerPrefs.SetInt(MyStringKey.save_isMusicMute, isChecked);
		
		isChecked = (isSoundMute) ? 1 : 0;
		PlayerPrefs.SetInt(MyStringKey.save_isSoundMute, isChecked);
	}

	/// <summary>
	/// If the player is not signed in, the saved best is shown and no request is made. On success
	/// the context label is hidden and the rank labels are filled. If the first, non-global query
	/// fails, it retries once with isGlobal true. If that also fails it falls back to
	/// checkAndUpdateRankScore, which shows whatever leaderboard data exists or the best-score
	/// text.
	/// </summary>
	void handleFetchLeaderboard(bool isGlobal) {
		if(SuperManagerGPGS.xInstance.xIsGoogleSignedIn == false) {
			labelRankContext.text = "Best score: " + bestScore;
			return;
		}

		SuperManagerGPGS.xInstance.zRefreshScoresAndUserData(MyStringKey.gpgs_leaderboardBestScore, isGlobal, delegate(bool success) {
			_isLeaderboardAvailable = success;
			
			if(success) {
				labelRankContext.gameObject.SetActive(false);
				
				setRankScore();
				labelRankScore.gameObject.SetActive(true);
			} else if(isGlobal == false) {
				isGlobal = true;
				handleFetchLeaderboard(isGlobal);
			} else {
				checkAndUpdateRankScore();
			}
		});
	}

	/// <summary>
	/// The starting target is the last entry of the score list. If the player's recorded rank is
	/// between 1 and 30, the target becomes index Rank − 1; for example, rank 3 gives index 2.
	/// </summary>
	public void setRankScore() {
		if(_isLeaderboardAvailable) {
			UM_Leaderboard leaderboard = SuperManagerGPGS.xInstance.xLeaderboardData;
			List<UM_Score> scores = SuperManagerGPGS.xInstance.xScores;
						
			nextScoreRankIndex = scores.Count - 1;
			
			UM_Score currScore = leaderboard.GetCurrentPlayerScore((UM_TimeSpan)(1), SuperManagerGPGS.xInstance.xLeaderboardCollectionType);
			if(currScore != null && currScore.Rank >= 1 && currScore.Rank <= 30) {
				nextScoreRankIndex = currScore.Rank - 1;
			}

			GooglePlayerTemplate nextRankUser = scores[nextScoreRankIndex].Player.GooglePlayPlayer;
			string nextRankUserName = (nextRankUser != null) ? nextRankUser.name : "unknown";
			string nextRankScore = scores[nextScoreRankIndex].LongScore.ToString("N0"); 
			string rankSuffix = "th";
			
			// Ordinal suffix: a tens digit of 1 gives "th" (12 % 100 / 10 = 1 gives 12th).
			// Otherwise a last digit of 1, 2 or 3 gives st, nd or rd, so 22 becomes 22nd, and
			// everything else keeps "th".
			if((nextScoreRankIndex + 1) % 100 / 10 == 1) {
				rankSuffix = "th";
			} else if((nextScoreRankIndex + 1) % 10 == 1) {
				rankSuffix = "st";	
			} else if((nextScoreRankIndex + 1) % 10 == 2) {
				rankSuffix = "nd";					
			} else if((nextScoreRankIndex + 1) % 10 == 3) {
				rankSuffix = "rd";					
			}
			
			// The bracketed hex codes are NGUI colour tags for the "vs." prefix and the score.
			labelRankScore.text = "[ffff00]vs. [ff0000]" + nextRankScore;
			labelRankName.text = nextRankUserName + "[" + (nextScoreRankIndex + 1) +  rankSuffix + "]";	
		}
		
		checkAndUpdateRankScore();
	}

	/// <summary>
	/// With leaderboard data, this reveals the rank or champion label when not zoomed. It then
	/// moves the target one entry up for each entry the live score beats. For example, with targets
	/// of 900 at index 5 and 1200 at index 4, a score of 1000 steps 5→4, stops at 1200, and sets
	/// isRankUp. Beating index 0 sets champion and ends the loop. Without data, a new best shows
	/// the live score in yellow.
	/// </summary>
	public void checkAndUpdateRankScore() {
		UM_Leaderboard leaderboard = SuperManagerGPGS.xInstance.xLeaderboardData;
		if(leaderboard != null) {
			List<UM_Score> scores = SuperManagerGPGS.xInstance.xScores;

			if(CameraScript.isZoomMode == false) {
				if(isCurrPlayerOnTopRank) {
					labelRankContext.gameObject.SetActive(true);
				} else {
					labelRankScore.gameObject.SetActive(true);
				}
			}

			bool isRankUp = false;

			while(isCurrPlayerOnTopRank == false && 
					scores[nextScoreRankIndex].LongScore < ManagerGame.instance.score) {
				isRankUp = true;

				if(nextScoreRankIndex == 0) {
					isCurrPlayerOnTopRank = true;
					break;
				}

				nextScoreRankIndex--;
			} 

			StartCoroutine(processRankUpEffect(isRankUp, scores));			
		} else {
			if(CameraScript.isZoomMode == false) {
				labelRankContext.gameObject.SetActive(true);
			}

			if(ManagerGame.instance.score > bestScore) {
				labelRankContext.gradientTop = Color.yellow;
				labelRankContext.text = "Best score: " + ManagerGame.instance.score;
			}
		}
	}

	/// <summary>
	/// On a rank-up, the label slides off over 0.3 s and is relabelled with the new target. For a
	/// champion it shows the champion text, flickers 20 times at 0.05 s and settles on yellow;
	/// otherwise it slides back in with the new-best sound. The final check rewrites the champion
	/// text on every later call once the top rank is held.
	/// </summary>
	private IEnumerator processRankUpEffect(bool isRankUp, List<UM_Score> scores) {
		if(isRankUp) {
			Hashtable hash = new Hashtable();
			hash.Add("x", rankScoreHideXPos);
			hash.Add("islocal", true);
			hash.Add("time", 0.3f);
			hash.Add("easetype", iTween.EaseType.easeOutBounce);
			
			iTween.MoveTo(labelRankScore.gameObject, hash);	
			yield return new WaitForSeconds(0.3f);

			GooglePlayerTemplate nextRankUser = scores[nextScoreRankIndex].Player.GooglePlayPlayer;
			string nextRankUserName = (nextRankUser != null) ? nextRankUser.name : "unknown";
			string nextRankScore = scores[nextScoreRankIndex].LongScore.ToString("N0"); 
			string rankSuffix = "th";
			
			if((nextScoreRankIndex + 1) % 100 / 10 == 1) {
				rankSuffix = "th";
			} else if((nextScoreRankIndex + 1) % 10 == 1) {
				rankSuffix = "st";	
			} else if((nextScoreRankIndex + 1) % 10 == 2) {
				rankSuffix = "nd";					
			} else if((nextScoreRankIndex + 1) % 10 == 3) {
				rankSuffix = "rd";					
			}

			labelRankScore.text = "[ffff00]vs. [ff0000]" + nextRankScore;
			labelRankName.text = nextRankUserName + "[" + (nextScoreRankIndex + 1) +  rankSuffix + "]";	

			if(isCurrPlayerOnTopRank) {
				labelRankScore.gameObject.SetActive(false);
				labelRankContext.gameObject.SetActive(true);

				labelRankContext.text = "You are the\nnew champion!";
				SuperManagerAudio.instance.playSFX(mortalKlap);

				for(int i = 0; i < 20; i++) {
					if(i % 2 == 0) {
						labelRankContext.gradientTop = Color.white;
					} else {
						labelRankContext.gradientTop = Color.blue;				
					}
					yield return new WaitForSeconds(0.05f);
				}

				labelRankContext.gradientTop = Color.yellow;
				labelRankContext.gradientBottom = Color.yellow;
			} else {
				hash["x"] = rankScoreShowXPos;
				iTween.MoveTo(labelRankScore.gameObject, hash);
				
				SuperManagerAudio.instance.playSFX(newBest);
			}
		}	
		
		if(isCurrPlayerOnTopRank) {
			labelRankContext.text = "You are the\nnew champion!";
		}
	}

	/// <summary>
	/// Escape leaves the scene after game over and otherwise toggles pause. After game over only
	/// the flash counters run; while paused nothing runs. Outside zoom the gauge drains 0.1 per
	/// second in fatal drive and 0.08 otherwise, so a full bar lasts 10 s or 12.5 s, and the
	/// absorber's Y follows the fill, e.g. fill 0.5 puts it at -3 + 3 × 0.5 = -1.5.
	/// </summary>
	void Update () {
        if(Input.GetKeyDown(KeyCode.Escape)) {
			if(ManagerGame.instance.isGameOver) {
				onBackButtonClick();
			} else {
				onPauseButtonClick();
			}
        }
        
		if(ManagerGame.instance.isGameOver) {
			if(bestScoreFlashTitle > 0) {
				bestScoreFlashTitle++;
				
				if(bestScoreFlashTitle % 10 < 5) {
					labelGameOver.gradientTop = new Color(0, 0, 1);
					labelGameOver.gradientBottom = new Color(0.6f, 0.6f, 1);
				} else {
					labelGameOver.gradientTop = new Color(1, 1, 1);
					labelGameOver.gradientBottom = new Color(1, 1, 1);
				}
			}
			
			if(bestScoreFlashString > 0) {
				bestScoreFlashString++;
				
				labelResultContents.text = "\n";
				
				if(bestScoreFlashString % 10 < 5) {
					labelResultContents.text += "[f8ff33]Score:         " + bestScore + "[-]\n";
				} else {
					labelResultContents.text += "[ffffff]Score:         " + bestScore + "[-]\n";
				}
				
				labelResultContents.text += "Headshots:  " + ManagerGame.instance.headshots;
			}
			
			return ;
		}
		
		if(ManagerGame.instance.isGamePaused) {
			return ;
		}

		if(CameraScript.isZoomMode == false) {
			if(ManagerGame.instance.isFatalDriving) {
				gaugeBar.fillAmount += -0.1f * Time.deltaTime;
			} else {
				gaugeBar.fillAmount += -0.08f * Time.deltaTime;
			}
			
			float newYpos = gaugeAbsorbPosYMin + gaugeAbsorbYPosDiff * gaugeBar.fillAmount;
			gaugeAbsorber.position = new Vector2(gaugeAbsorber.position.x, newYpos);
		}

		// An empty bar ends fatal drive and tints the bar red. Clamping the fill to 0 keeps the
		// drain from pushing it lower.
		if(gaugeBar.fillAmount < 0.0001f) {
			if(ManagerGame.instance.isFatalDriving) {
				ManagerGame.instance.endFatalityMode();
				
				gaugeBar.color = Color.red;
				gaugeBar.alpha = 0.7f;
			}

			gaugeBar.fillAmount = 0f;
		}
		
		// Only this branch sets gradientBottom to yellow, so the check passes once and the
		// new-best sound plays a single time per run.
		if(ManagerGame.instance.score > bestScore && labelScore.gradientBottom != Color.yellow) {
			labelScore.gradientTop = Color.yellow;
			labelScore.gradientBottom = Color.yellow;

			SuperManagerAudio.instance.playSFX(newBest);	
		}
	}
	
	/// <summary>
	/// After 0.75 s of scaled time the panel appears. A new best starts the title flash counter and
	/// changes the heading. Sharing stays greyed out until processShowResult has taken the
	/// screenshot.
	/// </summary>
	private IEnumerator littlePause() {
		yield return new WaitForSeconds(0.75f);
		
		resultPanel.gameObject.SetActive(true);
		
		if(ManagerGame.instance.score > bestScore) {
			bestScoreFlashTitle = 1;
			labelGameOver.text = "New Best!";
		}

		buttonShare.GetComponent<UIButton>().defaultColor = Color.gray;
		buttonShare.GetComponent<UIButton>().enabled = false;
	}

	/// <summary>
	/// Pauses through onDevicePause only when the app is suspended mid-game and not already paused,
	/// so returning to the app shows the pause menu.
	/// </summary>
	void OnApplicationPause(bool isPaused) {
		if(isPaused && ManagerGame.instance.isGamePaused == false && 
					ManagerGame.instance.isGameOver == false) {
			onDevicePause();
		}
	}
}
