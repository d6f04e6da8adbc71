/*
 * Controls the player's spear: after an intro tween it flies under input, tilts with its vertical
 * speed, drifts right as the rope fills, and resolves hits with the ceiling, ground, pedestrians
 * and saws. In normal play a tap sets an upward velocity and holding raises it toward
 * MAX_FLAP_FORCE; in fatal driving the spear follows the touch height and destroys saws it meets.
 * Hitting the ground ends the game, and a saw sets the static isControlDisabled flag unless the
 * spear is blinking. Input and movement run only while the game is neither over nor paused.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

public class SpearScript : MonoBehaviour {

	public const float START_XPOS = -3.50f;
	public const float MAX_FLAP_FORCE = 5.50f;


	public GameObject rope;
	public AudioClip impaleNormal;
	public AudioClip impaleHard;
	public AudioClip sawDestroyed;
	public AudioClip spearDead;
	[HideInInspector] public RopeScript ropeScript;

	public UI2DSprite buttonPause; // 잘못 눌리지 않게끔 버튼자리를 중심으로 입력을 무시함.
	public Camera uiCam;

	public static bool isControlDisabled = false;
	/// <summary>
	/// Screen position of the pause button, set in readyToStart; input above and right of a point
	/// 50 pixels below and left of it is ignored.
	/// </summary>
	private Vector3 pauseButtonPos;

	private float currFlapForce;
	private bool isMaxFlapForceReached;
	private float rotation;

	private Transform myTransform;
	private int consecutiveHeadshotCount;
	/// <summary>
	/// Frames of blinking left after goBlink; saws only disable control while it is 0.
	/// </summary>
	private int blinkFrameTime;

	/// <summary>
	/// Seconds since the last kill; negative values stop the count, so it stays idle until
	/// readyToStart sets it to 0.
	/// </summary>
	private float peacefulTime = -99.9f;
	private SpriteRenderer _spriteRenderer;
    private Rigidbody2D _rigidbody;
    private Camera _cam;

	void Awake() {
		ropeScript = rope.GetComponent<RopeScript>();
		myTransform = transform;

		_spriteRenderer = GetComponent<SpriteRenderer>();
   		_rigidbody = GetComponent<Rigidbody2D>();
	}
	void Start () {
		Hashtable hash = new Hashtable();
		// The tween ends at START_XPOS and then calls readyToStart by name, which clears
		// isGameOver and so lets Update handle input.
		hash.Add("position", new Vector3(START_XPOS, 0.00f,0.00f));
		hash.Add("time", 0.75f);
		hash.Add("easetype", iTween.EaseType.easeOutBack);
		hash.Add("oncomplete", "readyToStart");
		iTween.MoveTo(gameObject, hash);
		_cam = Camera.main;
	}
	void Update () {
		if(!ManagerGame.instance.isGameOver && !ManagerGame.instance.isGamePaused) {
			// Tilts 100 degrees per unit of vertical speed around x, e.g. 1.5 gives 150 degrees;
			// fatal driving spins 20 degrees per frame instead, and falls faster than 2 reset the
			// angle.
			if(_rigidbody.velocity.y > -2.00f) {
				if(ManagerGame.instance.isFatalDriving) {
					rotation += 20f;
					myTransform.eulerAngles = new Vector3(rotation, 0.00f, 0.00f);
				} else {
					myTransform.eulerAngles = new Vector3(_rigidbody.velocity.y * 100.00f, 0.00f, 0.00f);
				}
			} else {
				myTransform.eulerAngles = new Vector3(0.00f, 0.00f, 0.00f);
			}
			
			moveSpearXPos();
			if(peacefulTime > -1.00f) {
				peacefulTime += Time.deltaTime;
				// Ten seconds without a kill report the achievement; the large negative value
				// halts counting until a kill or readyToStart sets it back to 0.
				if(peacefulTime > 10.00f) {
					peacefulTime = -100000.00f;
					SuperManagerGPGS.xInstance.zReportProgress(MyStringKey.gpgs_achievementPeaceMaker, 100.00f, null);
				}
			}
			//스피어가 살아서 움직이고 있다면... 깜빡깜빡거린다.
			if(this.blinkFrameTime > 0) {
				this.blinkFrameTime--;
				// Alternates every 3 frames between 10% and full opacity; 120 frames last about 2
				// s at 60 fps and end fully opaque.
				if(this.blinkFrameTime % 6 < 3) {
					this._spriteRenderer.color = new Color(1.00f, 1.00f, 1.00f, 0.10f);
				} else	{
					this._spriteRenderer.color = new Color(1.00f, 1.00f, 1.00f, 1.00f);
				}
				if(this.blinkFrameTime <= 0) {
					this._spriteRenderer.color = new Color(1.00f, 1.00f, 1.00f, 1.00f);
				}
			}

			if(Application.isEditor) {
				handleInput4Editor();
			} else {
				handleInput4Device();
			}
		}
    }
	void OnTriggerEnter2D(Collider2D other) {
		if(ManagerGame.instance.isGameOver)  {
			return;
		}
		string otherName = other.gameObject.name;
		string otherTag = other.tag;

		if(otherName == "Ceiling") {
			_rigidbody.velocity = new Vector2(0.00f, -1.00f);
			// Holds the spear just under the ceiling and starts it falling slowly.
			myTransform.position = new Vector2(myTransform.position.x, 3.50f);
		}
		else if(otherName == "Ground") {
			// The ground is ignored in fatal driving; otherwise the game ends and the spear is
			// frozen on the ground line.
			if(!ManagerGame.instance.isFatalDriving) {
				ManagerGame.instance.noticeGameOver();
				_rigidbody.velocity = Vector2.zero;
				_rigidbody.gravityScale = 0f;
				myTransform.position = new Vector2(myTransform.position.x, -3.50f); // -3.5이면 그래도 색히에 잘 안 들어가고 가능성 희박..
			}
		}
		else if(otherTag == "Dude") {
			DudeScript dScript = other.GetComponent<DudeScript>();
			DUDE_STATE dState = dScript.getCurrState();
			bool isHeadShot = false;

			if(dState == DUDE_STATE.IDLE || dState == DUDE_STATE.WALK) {
				// A headshot needs the spear more than 0.65 above a standing or walking dude's
				// position, or 0.1 above a ducking one; a jumping dude never gives a headshot.
				if(myTransform.position.y > other.transform.position.y + 0.65f) {
					isHeadShot = true;
				}
			} else if(dState == DUDE_STATE.DUCK) {
				if(myTransform.position.y > other.transform.position.y + 0.10f) {
					isHeadShot = true;
				}
			}
			dScript.die(isHeadShot, myTransform.position);
			ManagerGame.instance.kills++;
			if(isHeadShot) {
				SuperManagerAudio.instance.playSFX(impaleHard);
				consecutiveHeadshotCount++;
				// Each headshot from the fifth in a row on reports the achievement; any body shot
				// resets the streak.
				if(consecutiveHeadshotCount >= 5) {
					SuperManagerGPGS.xInstance.zReportProgress(MyStringKey.gpgs_achievementHeadshotKiller, 100.00f, null);
				}
			} else {
				consecutiveHeadshotCount = 0;
				SuperManagerAudio.instance.playSFX(impaleNormal);
			}
			// Any kill restarts the peaceful timer.
			peacefulTime = 0.00f;
		} 
		else if(otherTag == "Saw" && !isControlDisabled) {
			if(ManagerGame.instance.isFatalDriving) {
				other.GetComponent<SawScript>().destroy();
				SuperManagerAudio.instance.playSFX(sawDestroyed);
			} else {
				// While blinking the saw is ignored; otherwise control is disabled and the screen
				// flashes.
				if(blinkFrameTime == 0) {
					isControlDisabled = true;
					SuperManagerAudio.instance.playSFX(spearDead);
					GameObject.Find("FlashScreen").GetComponent<FlashScript>().startFlash();
				}
			}
		}
	}
	void readyToStart() {
		ManagerGame.instance.isGameOver = false;
		ManagerUI_Game.instance.showInstruction("Tap to fly");
		// Computed once here; the pause-zone checks in both input handlers use it.
		pauseButtonPos = uiCam.WorldToScreenPoint(buttonPause.transform.position);

		peacefulTime = 0.00f;
	}
	public void resetCurrFlapForce(float val) {
		currFlapForce = val;
	}
	public void goBlink() {
		blinkFrameTime = 120;
	}
	void handleInput4Editor() {
		if(isControlDisabled) {
			return;
		}
		// Skips clicks in the corner around the pause button so pressing pause does not also move
		// the spear.
		if(Input.mousePosition.x > pauseButtonPos.x - 50.00f && Input.mousePosition.y > pauseButtonPos.y - 50.00f) {
			return;
		}
		if(ManagerGame.instance.isFatalDriving) {
			if(Input.GetButton("Fire1")) {
				_rigidbody.velocity = Vector2.zero;

				Vector3 posMouse = _cam.ScreenToWorldPoint(Input.mousePosition);
				float posSpear = myTransform.position.y;
				// Moves 7 times the remaining height gap per second, easing toward the pointer: a
				// gap of 2 units at 60 fps gives about 0.23 units this frame.
				float moveYPos = (posMouse.y - posSpear) * Time.deltaTime * 7.0f;
				myTransform.Translate(0.0f, moveYPos, 0.0f);
			}
		} else {
            if (Input.GetButtonDown("Fire1"))
			{

				// 스피어간 속도가 동일한 경우에 위치를 잘못 파악함.
				// 그래서 속도에 변화를 줘서 처리함
				if(_rigidbody.velocity.y < 1.00f) {
					// A tap while rising slower than 1 gives a 2.75 boost that holding can raise;
					// a tap while already rising at 1 or more goes straight to the maximum.
					currFlapForce = 2.75f;
				} else {
					currFlapForce = MAX_FLAP_FORCE;
				}
				_rigidbody.velocity = new Vector2(0.00f, currFlapForce);
			}
			else if (Input.GetButton("Fire1") && ManagerGame.instance.isGameStarted)
			{
				if(!isMaxFlapForceReached) {
					if(currFlapForce < MAX_FLAP_FORCE) {
						// Holding adds 0.2 per frame: from 2.75 it reaches 5.55 after 14 frames,
						// just over the cap, then is locked until release.
						currFlapForce += 0.20f;
						_rigidbody.velocity = new Vector2(0.00f, currFlapForce);
					} else {
						isMaxFlapForceReached = true;
					}
				}
			}
			else if (Input.GetButtonUp("Fire1"))
			{
				// Release re-arms the hold boost for the next press.
				isMaxFlapForceReached = false;
			}
		}
	}
	void handleInput4Device() {

		// Only the first touch is read.
		if(isControlDisabled || Input.touches.Length < 1) {
			return;
		}
		if(Input.touches[0].position.x > pauseButtonPos.x - 50.00f && Input.touches[0].position.y > pauseButtonPos.y - 50.00f) {
			return;
		}
		if(ManagerGame.instance.isFatalDriving) {
			if(Input.touches[0].phase == TouchPhase.Stationary || Input.touches[0].phase == TouchPhase.Moved) {
				_rigidbody.velocity = Vector2.zero;

				Vector3 posMouse = _cam.ScreenToWorldPoint(Input.mousePosition);
				float posSpear = myTransform.position.y;
				float moveYPos = (posMouse.y - posSpear) * Time.deltaTime * 7.0f;
				myTransform.Translate(0.0f, moveYPos, 0.0f);
			}
		} else {

			// Same flap rules as the editor path, driven by the phase of the first touch.
			if(Input.touches[0].phase == TouchPhase.Began)
			{
				if(_rigidbody.velocity.y < 1.00f) {
					currFlapForce = 2.75f;
				} else {
					currFlapForce = MAX_FLAP_FORCE;
				}
				_rigidbody.velocity = new Vector2(0.00f, currFlapForce);
			}
			else if ((Input.touches[0].phase == TouchPhase.Stationary || Input.touches[0].phase == TouchPhase.Moved) && ManagerGame.instance.isGameStarted)
			{
				if(!isMaxFlapForceReached) {
					if(currFlapForce < MAX_FLAP_FORCE) {
						currFlapForce += 0.20f;
						_rigidbody.velocity = new Vector2(0.00f, currFlapForce);
					} else {
						isMaxFlapForceReached = true;
					}
				}
			}
			else if (Input.touches[0].phase == TouchPhase.Ended)
			{
				isMaxFlapForceReached = false;
			}
		}
	}
	void moveSpearXPos() {
		// Target x moves 1.1 units right per occupied anchor past index 3: with the last occupied
		// anchor at 6 it is -3.5 + 3.3 = -0.2.
		float moveXTargetPos = START_XPOS + 1.1f * (RopeScript.lastOccupiedAnchorIndex - RopeScript.MIN_OCCUPIED_ANCHOR_INDEX); // start with anchor4
		float posSpear = myTransform.position.x;
		// Closes the gap at a rate of its own size per second, so the spear eases toward the
		// target.
		float moveXPos = (moveXTargetPos - posSpear) * Time.deltaTime * 1.0f;
		myTransform.Translate(moveXPos, 0.0f, 0.0f);
	}
}
