/*
 * Holds one ragdoll on the rope through a SpringJoint2D: hookRagdoll spawns a new ragdoll here and
 * springs its body part to the joint, grabDudefromAnchor takes over another anchor's ragdoll and
 * joint target, and disintegrateDude destroys the held ragdoll. An anchor counts as occupied while
 * anchoredDude is set.
 */
using UnityEngine;

public class RopeAnchorScript : MonoBehaviour {

	private SpringJoint2D springJoint;
	private Transform myTransform;

	public GameObject anchoredDude;
	private Rigidbody2D anchoredDudeBody;

	


	// Use this for initialization
	void Start () {
		springJoint = GetComponent<SpringJoint2D>();
		myTransform = transform;
	}
	
	public bool isOccupied() {
		return anchoredDude != null;
	}
	public void hookRagdoll(bool isSubdude, int ragdollType) {
		if(isSubdude) {
			// Sub ragdolls share one prefab; others are picked by ragdollType as an index into
			// ragdollDudeTypes.
			anchoredDude = Instantiate(ManagerDude.instance.ragdollSubdudeType);
		} else {
			anchoredDude = Instantiate(ManagerDude.instance.ragdollDudeTypes[ragdollType]);
		}

		anchoredDude.transform.position = myTransform.position;
		// Only the first child named body becomes the spring target; without one the joint keeps
		// its old connection.
		foreach(Transform child in anchoredDude.transform) {
			if(child.gameObject.name == "body") {
				anchoredDudeBody = child.GetComponent<Rigidbody2D>();
				springJoint.connectedBody = this.anchoredDudeBody;
				break;
			}
		}
	}
	public void grabDudefromAnchor(GameObject targetAnchor) {
		RopeAnchorScript targetAnchorScript = targetAnchor.GetComponent<RopeAnchorScript>();
		// The source anchor is not cleared, so both anchors reference the same ragdoll until the
		// source is reassigned.
		this.anchoredDude = targetAnchorScript.anchoredDude;
		this.springJoint.connectedBody = targetAnchorScript.springJoint.connectedBody;
	}
	public void disintegrateDude(bool isBruteForce) {
		if(anchoredDude != null) {
			Destroy(anchoredDude.gameObject);
			// Brute-force removal skips the blood effect.
			if(!isBruteForce) {
				ManagerBlood.instance.spillBloodSaw(myTransform.position);
			}
		}
		anchoredDude = null;
	}
}
