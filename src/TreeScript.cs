/*
 * Pooled background tree that picks its sprite from the saved BackgroundID on Start, then on each
 * activation restarts at x = 20 and scrolls left at ten times the game scroll speed. It
 * deactivates past x = -20 and stops when the game is over.
 */
using UnityEngine;

public class TreeScript : MonoBehaviour {

	public Sprite[] sprites;
	private Transform myTransform;
	private Rigidbody2D myRigidbody;
	private bool isCreated;

	void Awake() {
		myTransform = transform;
		myRigidbody = GetComponent<Rigidbody2D>();
	}
	// Use this for initialization
	void Start () {
		isCreated = true;
		gameObject.SetActive(false);
		int selectedSkinColorID = PlayerPrefs.GetInt("BackgroundID", 0);
		// The saved ID indexes sprites directly and defaults to 0 when it was never saved.
		GetComponent<SpriteRenderer>().sprite = sprites[selectedSkinColorID];
	}
	
	// Update is called once per frame
	void Update () {
		if(myTransform.position.x < -20.0f) {
			gameObject.SetActive(false);
		}
		if(ManagerGame.instance.isGameOver) {
			myRigidbody.velocity = Vector2.zero;
		}
	}
	void OnEnable() {
		if(!isCreated) {
			return;
		}
		myTransform.position = new Vector2(20.00f, 0.00f);
		adjustSpeed();
	}
	public void adjustSpeed() {
		myRigidbody.velocity = new Vector2(ManagerGame.instance.gameScrollSpeed * -10.00f, 0.00f);
	}
}
