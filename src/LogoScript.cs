/*
 * Shows the splash: loads Main in the background with activation held back, tweens the camera
 * background from black to white, fades the logo in, holds it, fades it out, then lets the loaded
 * scene activate. iTween calls onCamUpdate and onLogoUpdate by name with each interpolated value.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class LogoScript : MonoBehaviour {

	private SpriteRenderer logo;
	// Use this for initialization
	void Start () {
		logo = GetComponent<SpriteRenderer>();
		StartCoroutine(processShowLogo());
	}
	IEnumerator processShowLogo() {
		AsyncOperation async = SceneManager.LoadSceneAsync("Main");
		async.allowSceneActivation = false;

		// Backgound, for 0.3sec
		Hashtable hash = new Hashtable();
		hash.Add("from", new Color(0.0f, 0.0f, 0.0f, 1.0f));
		hash.Add("to", new Color(1.0f, 1.0f, 1.0f, 1.0f));
		hash.Add("time", 0.5f);
		hash.Add("onupdate", "onCamUpdate");
		iTween.ValueTo(gameObject, hash);
		yield return new WaitForSeconds(0.3f);

		// Appear, for 1sec
		hash.Clear();
		hash.Add("from", 0.0f);
		hash.Add("to", 1.0f);
		hash.Add("time", 1.0f);
		hash.Add("easetype", iTween.EaseType.linear);
		hash.Add("onupdate", "onLogoUpdate");
		iTween.ValueTo(gameObject, hash);
		// Waits 3 s although the fade takes 1 s, so the logo stays fully visible for about 2 s.
		yield return new WaitForSeconds(3.0f);

		// Disappear
		hash["from"] = 1.0f;
		hash["to"] = 0.0f;
		iTween.ValueTo(gameObject, hash);
		yield return new WaitForSeconds(1.0f);

		async.allowSceneActivation = true;

	}
	void onCamUpdate(Color val) {
		Camera.main.backgroundColor = val;
	}
	void onLogoUpdate(float val) {
		logo.color = new Color(1.0f, 1.0f, 1.0f, val);
	}
}
