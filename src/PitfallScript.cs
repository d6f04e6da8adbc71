/*
 * Catches whatever falls into the pit: the spear is put back at (-3.5, -3.5), objects whose name
 * contains dude are deactivated for reuse, and anything else is destroyed.
 */
using UnityEngine;

public class PitfallScript : MonoBehaviour {

	void OnTriggerEnter2D(Collider2D other) {
		if(other.name == "Spear") {
			other.transform.position = new Vector2(-3.5f, -3.5f);
		} 
		else if(other.name.Contains("dude")) {
			other.gameObject.SetActive(false);
		}
		else {
			Destroy(other.gameObject);
		}
	}
}
