/*
 * When a ragdoll limb touches a saw it spills blood, counts a grind, and then removes the limb.
 */
using UnityEngine;

public class RagdollPartScript : MonoBehaviour {

	void OnTriggerEnter2D(Collider2D other) {
		if(other.gameObject.name.Contains("saw")) {
			ManagerBlood.instance.spillBloodSaw(transform.position);
			ManagerGame.instance.numGrinds++;
			int bloodRand = transform.parent.name.Contains("sub") ? 85 : 25;
			// Random.Range(0,100) yields 0–99, so a sub ragdoll leaves a trail 85 times in 100 and
			// any other 25 times in 100.
			if(Random.Range(0,100) < bloodRand) {
				ManagerBlood.instance.makeTrail(transform.position, 1);
			}
			Destroy(gameObject);
		}
	}
}
