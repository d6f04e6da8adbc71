/*
 * Drives camera shake and a slow-motion zoom onto a point. zoomInto slows time and moves the
 * camera to the target, while Update shrinks the orthographic size. On arrival, processZoomOut
 * waits, then moves back to the world position saved in Start and restores the size, time scale
 * and pitch. Last, the spear blinks unless fatal driving is on. The static isZoomMode blocks new
 * zooms and shakes while one runs. StopAllCoroutines in stopShaking would also cancel a pending
 * processZoomOut.
 */
using UnityEngine;
using System.Collections;

public class CameraScript : MonoBehaviour
{
	public static bool isZoomMode = false;

	public SpearScript spearScript;

	Vector3 myLocalPos;
	Vector3 myWorldPos;
	Vector3 focusTarget;
	CAM_STATE camState;
	Transform myTransform;

	public void zoomInto(Vector3 target)
	{
		if (isZoomMode)
			return;

		isZoomMode = true;	//exception

		stopShaking();
		focusTarget = target;
		focusTarget.z = -10;
		
		// Time runs at 5%, so both move tweens set ignoretimescale to keep their real 0.75 s
		// length.
		Time.timeScale = 0.05f;

		camState = CAM_STATE.ZOOM_IN;
		
		Hashtable hash = new Hashtable();
		hash.Add("position", focusTarget);
		hash.Add("time", 0.75f);
		hash.Add("ignoretimescale", true);
		hash.Add("easetype", iTween.EaseType.linear);
		hash.Add("oncomplete", "onCompleteZoomIn");
		iTween.MoveTo(gameObject, hash);

		if (Random.Range(0, 10) < 2)
			ManagerUI_Game.instance.showToasty();

		SuperManagerAudio.instance.changePitch(1.0f, 0.3f, 0.2f);
	}

	IEnumerator processZoomOut()
	{
		// WaitForSeconds uses scaled time. At the 0.05 scale left by zoomInto, this lasts 0.075 /
		// 0.05 = 1.5 real seconds. If onCompleteZoomIn set the scale to 0 for a pause, it waits
		// until time resumes.
		yield return new WaitForSeconds(0.075f);

		focusTarget = myWorldPos;
		camState = CAM_STATE.ZOOM_OUT;
		
		Hashtable hash = new Hashtable();
		hash.Add("position", focusTarget);
		hash.Add("time", 0.75f);
		hash.Add("ignoretimescale", true);
		hash.Add("easetype", iTween.EaseType.linear);
		hash.Add("oncomplete", "onCompleteZoomOut");
		iTween.MoveTo(gameObject, hash);

		SuperManagerAudio.instance.changePitch(0.2f, 1.0f, 1.0f);
	}

	void onCompleteZoomIn()
	{
		if (ManagerGame.instance.isGamePaused)
			Time.timeScale = 0.0f;

		myTransform.position = focusTarget;

		camState = CAM_STATE.NONE;
		StartCoroutine(processZoomOut());
	}

	void onCompleteZoomOut()
	{
		if (ManagerGame.instance.isGamePaused)
		{
			Time.timeScale = 0.0f;
		}
		else
		{
			Time.timeScale = 1.0f;
		}

		// Sets the size exactly, because Update's steps of deltaTime*50 can overshoot 4 before
		// they stop.
		Camera.main.orthographicSize = 4.0f;
		isZoomMode = false;

		myTransform.position = focusTarget;

		camState = CAM_STATE.NONE;

		if (!ManagerGame.instance.isFatalDriving)
			spearScript.goBlink();
	}

	public void shakeCam(float shakeTime, float shakeSense)
	{
		if (isZoomMode)
			return;

		StopAllCoroutines();
		StartCoroutine(camShakeProcess(shakeTime, shakeSense));
	}

	IEnumerator camShakeProcess(float shakeTime, float shakeSense)
	{
		yield return null;	//후치시 자동 shaking은 deltaTime을 천문학적으로 줘버린다.

		float deltaTime = 0;

		while (deltaTime < shakeTime)
		{
			if (isZoomMode)	//exception
				break;
			
			deltaTime += Time.deltaTime;
			// Each frame resets to the base local position before adding a fresh offset, so
			// offsets never pile up. While paused, the camera stays at the base.
			transform.localPosition = myLocalPos;

			Vector3 pos = Vector3.zero;
			pos.x = Random.Range(-shakeSense, shakeSense);
			pos.y = Random.Range(-shakeSense, shakeSense);
			pos.z = -10;

			if (!ManagerGame.instance.isGamePaused)
				transform.localPosition += pos;

			yield return new WaitForEndOfFrame();
		}
		
		transform.localPosition = myLocalPos;
	}

	public void stopShaking()
	{
		StopAllCoroutines();
		transform.localPosition = myLocalPos;
	}

	void Start()
	{
		myTransform = transform;

		myLocalPos = myTransform.localPosition;
		myWorldPos = myTransform.position;

		isZoomMode = false;
	}

	void Update()
	{
		if (camState != CAM_STATE.NONE)
		{
			if (camState == CAM_STATE.ZOOM_IN)
			{
				// Steps use scaled deltaTime. At 0.05 scale and 60 fps, that is about 50 * 0.05 /
				// 60 ≈ 0.04 per frame, moving from 4 toward 2.
				if (Camera.main.orthographicSize > 2.0f)
					Camera.main.orthographicSize -= Time.deltaTime * 50.0f;
			}
			else
			{
				if (Camera.main.orthographicSize < 4.0f)
					Camera.main.orthographicSize += Time.deltaTime * 50.0f;
			}
		}
	}
}
