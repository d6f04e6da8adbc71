/*
 * A pooled blood trail that flies from where it was enabled to the gauge absorber along a
 * three-point path. It then flashes the gauge border, grows the gauge bar unless the game is over,
 * and switches itself off half a second later. Start caches the shared scene lookups in statics
 * and deactivates the object, so each later enable runs one flight.
 */
using UnityEngine;
using System.Collections;

public class BloodTrailScript : MonoBehaviour
{
	static Transform gaugeAbsorber;
	static UI2DSprite gaugeBorder;

	/*parameter*/
	Transform myTransform;
	bool isCreated;
	Vector3[] trailPaths = new Vector3[3];

	Hashtable moveHash = new Hashtable();
	Hashtable borderHash = new Hashtable();

	IEnumerator processAbsorbed()
	{
		//Eff Border
		borderHash.Clear();
		borderHash.Add("from", Color.white);
		borderHash.Add("to", Color.blue);
		borderHash.Add("time", 0.25f);
		borderHash.Add("easetype", iTween.EaseType.linear);
		borderHash.Add("onupdate", "onUpdateBorderColor");
		iTween.ValueTo(gameObject, borderHash);

		//Update GaugeBar
		if (!ManagerGame.instance.isGameOver)
			ManagerUI_Game.instance.increaseGaugeBar();

		yield return new WaitForSeconds(0.5f);
		gameObject.SetActive(false);
	}

	void onUpdateBorderColor(Color val)
	{
		gaugeBorder.color = val;
	}

	//callback func
	void onAbsorbed()
	{
		StartCoroutine(processAbsorbed());
	}

	void OnEnable()
	{
		// The first enable comes before Start has cached the transform and statics, so it is
		// skipped; Start then turns the object off.
		if (!isCreated)
			return;

		Vector3 srcPos = myTransform.position;
		trailPaths[0] = srcPos;
		// The middle point is a random offset from the start: up to 3 sideways, between 2 down and
		// 3 up, at z 1.
		trailPaths[1] = new Vector3(srcPos.x + Random.Range(-3.0f, 3.0f), srcPos.y + Random.Range(-2.0f, 3.0f), 1.0f);
		trailPaths[2] = gaugeAbsorber.position;

		//Move Trail
		moveHash.Clear();
		moveHash.Add("path", trailPaths);
		moveHash.Add("time", 0.5f);
		moveHash.Add("easetype", iTween.EaseType.easeInQuint);
		moveHash.Add("oncomplete", "onAbsorbed");
		iTween.MoveTo(gameObject, moveHash);
	}

	void Start()
	{
		//static initialize
		if (gaugeBorder == null)
			gaugeBorder = GameObject.Find("GaugeBorder").GetComponent<UI2DSprite>();
		if (gaugeAbsorber == null)
			gaugeAbsorber = GameObject.Find("GaugeAbsorber").transform;

		//Change sort layer
		GetComponent<TrailRenderer>().sortingLayerName = "Foreground";

		myTransform = transform;
		isCreated = true;
		gameObject.SetActive(false);
	}
}
