/*
 * Drives one pooled pedestrian: it scrolls with the level, picks a random animation state on a
 * timer, and on a spear hit scores, spills blood, screams and hands itself to the rope as a
 * ragdoll before switching off. Start caches components and deactivates the object, so each later
 * activation runs OnEnable with isCreated set and restarts the state cycle at IDLE. changeState
 * reschedules itself after every state except JUMP, which instead waits for OnCollisionEnter2D
 * with the ground to pick again.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

public class DudeScript : MonoBehaviour {

	private Animator animator;
	private BoxCollider2D boxCollider;
	private Transform myTransform;
	private bool isCreated;
	/// <summary>
	/// Set from the object name in Start (1 to 4, or 0 when no name matches) and passed to the rope
	/// as the ragdoll type on death.
	/// </summary>
	private int typeID; // j/kano

	private DUDE_STATE state = DUDE_STATE.NONE;
	private float speed = 1;



	// Use this for initialization
	void Start () {
		myTransform = transform;
		animator = GetComponent<Animator>();
		boxCollider = GetComponent<BoxCollider2D>();
		isCreated = true;
		// The first OnEnable ran before Start while isCreated was false and did nothing; the next
		// activation starts the state cycle.
		gameObject.SetActive(false);

		if(name.Contains("jdude")) typeID = 1;
		else if(name.Contains("kanodude")) typeID = 2;
		else if(name.Contains("liudude")) typeID = 3;
		else if(name.Contains("raydude")) typeID = 4;
	}
	// Update is called once per frame
	void Update () {
		if(state != DUDE_STATE.JUMP) {
			// JUMP is left to the Rigidbody2D velocity set in changeState. Example: speed -1,
			// scroll speed 0.4 at 60 fps gives -1 * 0.0167 * 0.4 * 6.25 ≈ -0.042 units per frame.
			float moveXPos = speed * Time.deltaTime * ManagerGame.instance.gameScrollSpeed * 6.25f;
			myTransform.position = new Vector2(myTransform.position.x + moveXPos, myTransform.position.y);
		}
	}
	void OnEnable() {
		if(!isCreated) {
			return;
		}

		animator.SetInteger("state", 0);
		state = DUDE_STATE.IDLE;

		StartCoroutine(changeState(0.16f));
	}
	IEnumerator changeState(float delay) {
		yield return new WaitForSeconds(delay);

		int animStateID = Random.Range(0,4);
		// A draw equal to JUMP stops the rerolls, so up to three draws are made and JUMP comes up
		// more often than the other results.
		for(int i=0; i<2; i++) {
			if(animStateID != (int)DUDE_STATE.JUMP) {
				animStateID = Random.Range(0,4);
			} else {
				break;
			}
		}
		// After game over, walking is replaced by standing still.
		if(animStateID == (int)DUDE_STATE.WALK && ManagerGame.instance.isGameOver) {
			animStateID = (int)DUDE_STATE.IDLE;
		}

		switch(animStateID) {
		case (int)DUDE_STATE.IDLE:
			speed = -1.00f;
			boxCollider.size = new Vector2(1.0f, 3.1f);
			break;
		case (int)DUDE_STATE.WALK:
			speed = Random.Range(-1.25f, 0.5f);
			boxCollider.size = new Vector2(1.0f, 3.1f);
			break;
		case (int)DUDE_STATE.JUMP:
			// Horizontal jump speed scales with scroll speed, e.g. scroll 0.4 gives a range of
			// -2.6 to 1.0. speed keeps its previous value here, and that value still decides the
			// facing below.
			float jumpSpeedX = Random.Range(-ManagerGame.instance.gameScrollSpeed * 6.5f, ManagerGame.instance.gameScrollSpeed * 2.5f);
			float jumpSpeedY = Random.Range(5.0f, 10.0f);

			// fix the pos a bit
			myTransform.position = new Vector2(myTransform.position.x, -1.5f);
			GetComponent<Rigidbody2D>().velocity = new Vector2(jumpSpeedX, jumpSpeedY);

			boxCollider.size = new Vector2(2,2);
			break;
		case (int)DUDE_STATE.DUCK:
			speed = -1.00f;
			boxCollider.size = new Vector2(1.0f, 1.8f);

			// fix the pos a bit
			myTransform.position = new Vector2(myTransform.position.x, -2.9f);
			break;
		}

		// force to face right side
		float currScaleX = Mathf.Abs(myTransform.localScale.x);
		float currScaleY = Mathf.Abs(myTransform.localScale.y);
		// Only speed above -1 flips the sprite by negating the x scale; IDLE and DUCK (exactly -1)
		// and WALK values at or below -1 keep the positive scale.
		if(speed > -1.0f) {
			myTransform.localScale = new Vector2(-currScaleX, currScaleY);
		} else {
			myTransform.localScale = new Vector2(currScaleX, currScaleY);
		}

		animator.SetInteger("state", animStateID);
		state = (DUDE_STATE)animStateID;
		// JUMP schedules no follow-up; landing on Ground restarts the cycle through
		// OnCollisionEnter2D.
		if(state != DUDE_STATE.JUMP) {
			StartCoroutine(changeState(Random.Range(1.0f, 2.5f)));
		}
	}
	public void die(bool isHeadShot, Vector2 hitPos) {
		// A body hit scores 1 and a headshot 2, doubled when the object name contains sub.
		int scoreValToAdd = 0;
		if(isHeadShot) {
			ManagerBlood.instance.spillBloodHeadshot(hitPos);
			if(name.Contains("sub")) {
				scoreValToAdd = 4;
			} else {
				scoreValToAdd = 2;
			}
		} else {
			ManagerBlood.instance.spillBloodNormal(hitPos);
			if(name.Contains("sub")) {
				scoreValToAdd = 2;
			} else {
				scoreValToAdd = 1;
			}
		}

		// 위에서 처형수로 인해 savePoint에서 출발하면 버벅거릴 수 있으니 그냥 잠시 꺼준다.
		if(ManagerGame.instance.isFatalDriving == false) {
			ManagerBlood.instance.makeTrail(hitPos, scoreValToAdd);
		}
		ManagerGame.instance.updateScore(scoreValToAdd, isHeadShot, hitPos);
		StartCoroutine(processDie());
	}
	IEnumerator processDie() {
		animator.SetInteger("state", (int)DUDE_STATE.KNOCK);
		// Scream indices 0–8 are used only when the stored edition preference equals a fixed
		// string; otherwise only indices 0–1 are picked.
		if(ObscuredPrefs.GetString(MyStringKey.save_isPlusEdition, "0") == "1^*)$ad$4Dj9_llIIlllIllIIl34S") {
			SuperManagerAudio.instance.playSFX(ManagerDude.instance.dudeScreams[Random.Range(0,9)]);
		} else {
			SuperManagerAudio.instance.playSFX(ManagerDude.instance.dudeScreams[Random.Range(0,2)]);
		}

		// Short pause so the knock animation and scream start before the object is disabled; the
		// pause is shorter in fatal driving.
		yield return new WaitForSeconds(ManagerGame.instance.isFatalDriving ? 0.075f : 0.125f);

		// 위에서 처형수로 인해 savePoint에서 출발하면 버벅거릴 수 있으니 그냥 잠시 꺼준다.
		if(ManagerGame.instance.isFatalDriving == false) {
			// The rope shifts its held ragdolls back one anchor and hooks a new one of this type
			// at anchor 0.
			ManagerGame.instance.spearScript.ropeScript.handleQueueing(name.Contains("sub"), typeID);
		}
		gameObject.SetActive(false);
	}
	public DUDE_STATE getCurrState() {
		return state;
	}
	void OnCollisionEnter2D(Collision2D other) {
		if(state == DUDE_STATE.JUMP && other.gameObject.name == "Ground") {
			StartCoroutine(changeState(0.05f));
		}
	}
}
