/*
 * Runs the title screen. Vertical swipes slide the camera between the main and menu panels. A
 * leftward-then-rightward drag throws the spear, which loads the Game scene in the background
 * while an animation plays. The static isSpearThrown is set when the throw starts and then blocks
 * the menu swipe and the quit key. Scene activation is held back until the animation ends.
 * Sometimes an eyes flash plays first, which stores a fatal-drive start value and reports an
 * achievement.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class ManagerUI_Main : MonoBehaviour
{
	public GameObject scorpion;
	public GameObject spear_n_rope;
	public UI2DSprite flashScreen;
	public UI2DSprite flashEyes;
	public UIPanel panelMain;
	public UIPanel panelMenu;
	public AudioClip getOverHere;

	/// <summary>
	/// Progress through the throw gesture, starting at 0. Releasing after a leftward drag past
	/// sense raises 0 or 1 by one, and a held leftward drag raises 1 to 2. At 2, a held rightward
	/// drag past sense throws and sets 999999, so no branch matches again.
	/// </summary>
	int commandIndex;
	float lastInputXPos;
	float lastInputYPos;
	float rotation;

	public static bool isSpearThrown = false;

	MainUI_PanelMain panelMainScript;
	MainUI_PanelMenu panelMenuScript;

	public void transitionToMenu()
	{
		if (!panelMainScript.getButtonUsable() || isSpearThrown)
			return;

		SuperManagerAudio.instance.playButtonOrbClick();
		StartCoroutine(processTransitionToMenu());
	}

	public void transitionToMain()
	{
		if (!panelMenuScript.getButtonUsable())
			return;

		SuperManagerAudio.instance.playButtonOrbClick();
		panelMenuScript.saveOptions();
		panelMenuScript.hideAllSubmenues();
		StartCoroutine(processTransitionToMain());
	}

	IEnumerator processTransitionToMain()
	{
		Hashtable hash = new Hashtable();
		hash.Add("y", 0.0f);
		hash.Add("time", 0.5f);
		hash.Add("easetype", iTween.EaseType.easeInOutBack);
		iTween.MoveTo(Camera.main.gameObject, hash);
		panelMenuScript.hidePanel(0.5f);
		yield return new WaitForSeconds(0.3f);
		panelMainScript.showPanel(0.3f);
	}

	IEnumerator processTransitionToMenu()
	{
		Hashtable hash = new Hashtable();
		hash.Add("y", 8.0f);
		hash.Add("time", 0.5f);
		hash.Add("easetype", iTween.EaseType.easeInOutBack);
		iTween.MoveTo(Camera.main.gameObject, hash);
		panelMainScript.hidePanel(0.5f);
		yield return new WaitForSeconds(0.3f);
		panelMenuScript.showPanel(0.3f);
		panelMenuScript.updateGoogleButtons();
	}

	IEnumerator processThrowSpear()
	{
		// Loading starts at once, but activation is held, so the scene switches only once the
		// throw sequence allows it.
		AsyncOperation aop = SceneManager.LoadSceneAsync("Game");
		aop.allowSceneActivation = false;

		yield return new WaitForSeconds(0.15f);

		Hashtable hash = new Hashtable();

		// A 1-in-10 roll, only after the tutorial is saved as done, plays the eyes flash first. It
		// adds 0.75 + 0.5 = 1.25 s before the throw.
		if (Random.Range(0, 10) == 0 && PlayerPrefs.GetInt(MyStringKey.save_isTutorialDone, 0) == 1)
		{
			flashScreen.color = new Color(0.0f, 0.0f, 0.0f, 0.55f);
			scorpion.GetComponent<Animator>().speed = 0;
			
			hash.Clear();
			hash.Add("from", 0.0f);
			hash.Add("to", 1.0f);
			hash.Add("time", 0.5f);
			hash.Add("onupdate", "doFlashEyes");
			hash.Add("onupdatetarget", gameObject);
			// onupdatetarget sends each tweened alpha to doFlashEyes on this object rather than on
			// flashEyes.
			iTween.ValueTo(flashEyes.gameObject, hash);
			
			yield return new WaitForSeconds(0.75f);
			
			hash.Clear();
			hash.Add("from", 1.0f);
			hash.Add("to", 0.0f);
			hash.Add("time", 0.5f);
			hash.Add("onupdate", "doFlashEyes");
			hash.Add("onupdatetarget", gameObject);
			iTween.ValueTo(flashEyes.gameObject, hash);
			
			yield return new WaitForSeconds(0.5f);
			
			flashScreen.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
			scorpion.GetComponent<Animator>().speed = 1;

			PlayerPrefs.SetInt(MyStringKey.save_isFatalDriveOnStart, 4);
			SuperManagerGPGS.xInstance.zReportProgress(MyStringKey.gpgs_achievementTheSpecialMove, 100, null);
		}

		SuperManagerAudio.instance.playSFX(getOverHere);
		
		scorpion.GetComponent<Animator>().SetInteger("state", 1);
		
		yield return new WaitForSeconds(0.15f);
		
		spear_n_rope.SetActive(true);

		//Set Spear and Rope color
		Color ropeColor = new Color(Random.Range(100, 255) / 255.0f, Random.Range(100, 255) / 255.0f, Random.Range(100, 255) / 255.0f);
		GameObject[] ropes = GameObject.FindGameObjectsWithTag("Rope");
		foreach (GameObject rope in ropes)
			rope.GetComponent<Renderer>().material.color = ropeColor;

		PlayerPrefs.SetFloat("RopeColorR", ropeColor.r);
		PlayerPrefs.SetFloat("RopeColorG", ropeColor.g);
		PlayerPrefs.SetFloat("RopeColorB", ropeColor.b);


		hash.Clear();
		hash.Add("x", 60.0f);
		hash.Add("time", 2.0f);
		hash.Add("easetype", iTween.EaseType.linear);
		iTween.MoveTo(spear_n_rope, hash);

		// Activation is allowed 1.5 s into the 2 s flight, so the switch comes no sooner than
		// that.
		yield return new WaitForSeconds(1.5f);
		
		aop.allowSceneActivation = true;
	}

	void doFlashEyes(float value)
	{
		flashEyes.color = new Color(1.0f, 1.0f, 1.0f, value);
	}

	void checkCommandInput()
	{
		// The drag threshold is 10% of screen width, for example 108 pixels on a screen 1080 wide.
		float sense = Screen.width * 0.1f;

		if (Input.GetButtonDown("Fire1"))
		{
			lastInputXPos = Input.mousePosition.x;
			lastInputYPos = Input.mousePosition.y;
		}
		else if (Input.GetButton("Fire1"))
		{
			if (commandIndex == 1)	//Backward
			{
				if (Input.mousePosition.x < lastInputXPos - sense)
				{
					commandIndex++;
					lastInputXPos = Input.mousePosition.x;
				}
			}
			else if (commandIndex == 2)	//Forward
			{
				if (Input.mousePosition.x > lastInputXPos + sense)
				{
					isSpearThrown = true;
					StartCoroutine(processThrowSpear());
					commandIndex = 999999;

					//Count Num Of Spears Thrown
					int numSpearsThrown = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt(MyStringKey.save_numThrownSpears, 0) + 1;
					CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt(MyStringKey.save_numThrownSpears, numSpearsThrown);
					SuperManagerGPGS.xInstance.zReportScore(numSpearsThrown, MyStringKey.gpgs_leaderboardSpearsThrown, null);

					// The checks are independent. Each throw at or above a threshold reports that
					// achievement again, and 250 or more reports all three.
					if (numSpearsThrown >= 50)
						SuperManagerGPGS.xInstance.zReportProgress(MyStringKey.gpgs_achievementSpearThrower, 100, null);
					if (numSpearsThrown >= 125)
						SuperManagerGPGS.xInstance.zReportProgress(MyStringKey.gpgs_achievementSpearShooter, 100, null);
					if (numSpearsThrown >= 250)
						SuperManagerGPGS.xInstance.zReportProgress(MyStringKey.gpgs_achievementSpearLauncher, 100, null);
				}
				else if (Input.mousePosition.x < lastInputXPos)
				{
					lastInputXPos = Input.mousePosition.x;
				}
			}
		}
		else if (Input.GetButtonUp("Fire1"))
		{
			if (commandIndex <= 1)
			{
				if (Input.mousePosition.x < lastInputXPos - sense)
				{
					commandIndex++;
				}
			}
		}
	}

	void Start()
	{
		panelMainScript = panelMain.gameObject.GetComponent<MainUI_PanelMain>();
		panelMenuScript = panelMenu.gameObject.GetComponent<MainUI_PanelMenu>();

		panelMenuScript.loadInfo();
		
		isSpearThrown = false;

		SuperManagerGPGS.xInstance.zSignIn();
	}

	void Update()
	{
		if (panelMainScript.getButtonUsable())
			checkCommandInput();

		// Vertical swipes need 12.5% of screen width. The reference resets after each swipe, so
		// one long drag can trigger repeatedly. Upward opens main and downward opens the menu.
		float sense = Screen.width * 0.125f;

		if (Input.GetButtonDown("Fire1"))
		{
			lastInputYPos = Input.mousePosition.y;
		}
		else if (Input.GetButton("Fire1"))
		{
			if (Input.mousePosition.y > lastInputYPos + sense)
			{
				lastInputYPos = Input.mousePosition.y;
				transitionToMain();
			}
			else if (Input.mousePosition.y < lastInputYPos - sense)
			{
				lastInputYPos = Input.mousePosition.y;
				transitionToMenu();
			}
		}

		if (spear_n_rope.activeSelf)
		{
			// Spins the spear 15 degrees about x each frame while it is active, so the spin speed
			// follows the frame rate.
			rotation += 15;
			spear_n_rope.transform.eulerAngles = new Vector3(rotation, 0.0f, 0.0f);
		}
		
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// Escape returns to main when the menu is usable. Otherwise, if no throw has started,
			// it saves the sign-in flag and quits.
			if (panelMenuScript.getButtonUsable())
			{
				transitionToMain();
			}
			else if (!isSpearThrown)
			{
				PlayerPrefs.SetInt(MyStringKey.save_trySignInGPGS, 1);
				Application.Quit();
			}
		}
	}
}
