/*
 * Polls every half second and destroys the ragdoll root once it has no child transforms left.
 */
using UnityEngine;
using System.Collections;

public class RagdollScript : MonoBehaviour {

	IEnumerator processCheckMyself() {
		yield return new WaitForSeconds(0.5f); 

		bool isAnypartIntact = false;
		foreach(Transform child in transform) {
			if(child != null && child.gameObject != null) {
				isAnypartIntact = true;
				break;
			}
		}
		if(isAnypartIntact) {
			// Restarts itself instead of looping, so one check runs every 0.5 s while any child
			// remains.
			StartCoroutine(processCheckMyself());
		} else {
			Destroy(gameObject);
		}
	}

	// Use this for initialization
	void Start () {
		StartCoroutine(processCheckMyself());
	}
	
}
