/*
 * Manages the chain of ten rope anchors that carry impaled ragdolls behind the spear.
 * handleQueueing shifts every held ragdoll one anchor back and hooks the new one at anchor 0,
 * while a coroutine records the furthest occupied anchor every 0.5 s, never below 3, which
 * SpearScript reads to push the spear forward. The anchor script array and that index are static,
 * so all rope instances share them and only the first to start fills the array.
 */
using UnityEngine;
using System.Collections;

public class RopeScript : MonoBehaviour {

	public const int MIN_OCCUPIED_ANCHOR_INDEX = 3;
	// 1-2-3-4-5-6-7-8-9-10
	public GameObject[] anchors = new GameObject[10];
	private static RopeAnchorScript[] anchorScripts = new RopeAnchorScript[10];
	public static int lastOccupiedAnchorIndex = MIN_OCCUPIED_ANCHOR_INDEX;

	public Transform spearHead;
	private float rotation;

	private Transform myTransform;

	public void handleQueueing(bool isSubdude, int ragdollType) {
		// Ends at the first free anchor, or at 9 when all ten are taken.
		int lastEmptyAnchorIndex = 0;

		for(int i=0; i<10; i++) {
			lastEmptyAnchorIndex = i;
			if(anchorScripts[i].isOccupied() == false) {
				break;
			}
		}

		// Walks from the back so each anchor copies its neighbour before that neighbour is
		// overwritten. Example: anchors 0–2 held and 3 free: 3 takes 2, 2 takes 1, 1 takes 0, then
		// 0 gets the new ragdoll. When all are full, the ragdoll at 9 is destroyed first.
		for(int i=lastEmptyAnchorIndex; i>0; i--) {
			if(i == 9) {
				anchorScripts[i].disintegrateDude(true);
			}
			anchorScripts[i].grabDudefromAnchor(anchors[i-1]);
		}

		anchorScripts[0].hookRagdoll(isSubdude, ragdollType);
	}
	public void resetAllAnchors() {
		for(int i=0; i<10; i++) {
			anchorScripts[i].disintegrateDude(false);
		}
		// Resets the index at once rather than waiting for the next poll.
		lastOccupiedAnchorIndex = MIN_OCCUPIED_ANCHOR_INDEX;
	}
	// Use this for initialization
	void Start () {

		// Spearheaded man의 경우 앵커를 구할 수 없으므로..
		// Manager에서 가져오길 바랍니다.
		if(anchorScripts[0] == null) {
			for(int i=0; i<10; i++) {
				anchorScripts[i] = anchors[i].GetComponent<RopeAnchorScript>();
			}
		}

		myTransform = transform;

		StartCoroutine(processCheckLastOccupiedAnchorIndex());

		// Keys that were never saved read as 0, giving a black rope.
		float r = PlayerPrefs.GetFloat("RopeColorR");
		float g = PlayerPrefs.GetFloat("RopeColorG");
		float b = PlayerPrefs.GetFloat("RopeColorB");
		GetComponent<Renderer>().material.color = new Color(r, g, b);
	}
	IEnumerator processCheckLastOccupiedAnchorIndex() {
		updateLastOccupiedAnchorIndex();
		yield return new WaitForSeconds(0.5f);
		StartCoroutine(processCheckLastOccupiedAnchorIndex());
	}
	static void updateLastOccupiedAnchorIndex() {
		lastOccupiedAnchorIndex = MIN_OCCUPIED_ANCHOR_INDEX;
		// Scans from the back, so the highest occupied index wins; if nothing from 3 to 9 is held
		// the index stays at 3.
		for(int i=9; i>=MIN_OCCUPIED_ANCHOR_INDEX; i--) {
			if(anchorScripts[i].isOccupied() == true) {
				lastOccupiedAnchorIndex = i;
				break;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(!ManagerGame.instance.isGameOver || !ManagerGame.instance.isGameStarted) {
			// Spins 40 degrees per frame around x unless the game has both started and ended.
			rotation += 40f;
			myTransform.eulerAngles = new Vector3(rotation, 0f, 0f);
		} else {
			myTransform.eulerAngles = Vector3.zero;
		}

		// Trails 6 units behind the spear head at the same height.
		myTransform.position = new Vector2(spearHead.position.x - 6.0f, spearHead.position.y);
	}
}
