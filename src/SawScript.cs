/*
 * Rolls a pooled saw leftward at a speed tied to the scroll speed, stops it when the game is over
 * and deactivates it once past x = -11. Start switches it off after setup, so each later
 * activation runs OnEnable, which draws a new speed factor and sets the spin. destroy breaks it
 * into four pieces, awards 3 points and counts the kill.
 */
using UnityEngine;

public class SawScript : MonoBehaviour {

	public GameObject sawPiece;

	private Transform myTransform;
	private Rigidbody2D myRigidbody;
	private bool isCreated;
	private float xSpeedRandomModifier = 1.0f;

	void Awake() {
		myTransform = transform;
		myRigidbody = GetComponent<Rigidbody2D>();
	}
	// Use this for initialization
	void Start () {
		isCreated = true;
		gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
		
		if(ManagerGame.instance.isGameOver) {
			myRigidbody.velocity = Vector2.zero;
		}
		// 부셔지지 않았다면 OOB (freeze machine, death cross case)
		if(myTransform.position.x < -11.0f) {
			gameObject.SetActive(false);
		}
	}
	void OnEnable() {
		if(!isCreated) {
			return;
		}
		xSpeedRandomModifier = Random.Range(0.35f, 1.0f);
		adjustSpeed();
		myRigidbody.angularVelocity = 444.00f;
	}
	public void adjustSpeed() {
		// Example: modifier 0.5 and scroll speed 0.4 give 0.5 * 0.4 * -10 = -2, or -1.5 in fatal
		// driving.
		float xSpeed = xSpeedRandomModifier * ManagerGame.instance.gameScrollSpeed * -10.00f;
		if(ManagerGame.instance.isFatalDriving) {
			xSpeed *= 0.75f;
		}
		myRigidbody.velocity = new Vector2(xSpeed, 0.00f);
	}
	public void destroy() {
		ManagerGame.instance.numSawsDestroyed++;
		// The inactive object's transform stays readable, so the pieces still spawn where the saw
		// was.
		gameObject.SetActive(false);
		for(int i=0; i<4; i++) {
			GameObject piece = Instantiate(sawPiece);
			piece.transform.position = new Vector2(transform.position.x, transform.position.y);
			piece.GetComponent<Rigidbody2D>().velocity = new Vector2(Random.Range(-10.0f, 10.0f), Random.Range(-10.0f, 10.0f));
			piece.GetComponent<Rigidbody2D>().angularVelocity = Random.Range(-444.00f, 444.00f);
		}
		ManagerGame.instance.updateScore(3, false, myTransform.position);
	}
}
