/*
 * Spawns saw obstacles in timed waves from pools of pre-instantiated warning and saw objects.
 * startGeneratingSaws begins a self-restarting coroutine that, after each interval, either
 * launches one saw or, once the wave has reached a score-dependent limit, resets the count and
 * pauses. It stops restarting once the game is over. Each launched saw first shows a growing
 * warning at its row for 2.5 seconds unless fatal driving is active, then activates the first
 * inactive pooled saw at the right edge.
 */
using UnityEngine;
using System.Collections;

public class ManagerSaw : MonoBehaviour {
	#region constants
	public const int MAX_DEFAULT_SAWS = 8;
	public const int MAX_INCREASE_SAWS = 32;

	/// <summary>
	/// Pool size covers the largest wave: 8 plus the 32 bonus cap gives 40.
	/// </summary>
	public const int MAX_SAWS = MAX_DEFAULT_SAWS+MAX_INCREASE_SAWS;

	public const float MIN_INTERVAL = 0.25f;
	public const float MAX_INTERVAL = 1f;

	public const float MIN_BREAKTIME = 5f;
	public const float MAX_BREAKTIME = 9f;
	#endregion
	#region singleton
	private static ManagerSaw _instance;
	public static ManagerSaw instance { get { return _instance; } }
	#endregion
	public GameObject warning;
	public GameObject saw;
	private GameObject[] warnings = new GameObject[MAX_SAWS];
	private GameObject[] saws = new GameObject[MAX_SAWS];

	public GameObject[] xSaws { get { return saws; } }

	#region variables
	private int numSaws;
	#endregion
	#region funcs
	public void startGeneratingSaws() {
		StartCoroutine(processGenerateSaws(Random.Range(MIN_BREAKTIME,MAX_BREAKTIME)));
	}
	#endregion
	#region coroutines
	private IEnumerator processGenerateSaws(float delay) {
		yield return new WaitForSeconds(delay);
		float time = Random.Range(MIN_INTERVAL,MAX_INTERVAL);

		if(ManagerGame.instance.isFatalDriving) {
			time = 0.4f;
		}

		yield return new WaitForSeconds(time);

		int increase = (int)ManagerGame.instance.score/25; // add one saw per 25 points of score
		if(increase > MAX_INCREASE_SAWS) {
			increase = MAX_INCREASE_SAWS;
		}

		// E.g. score 130 gives 130/25 = 5 extra, so a wave holds 13 saws; from score 800 onward
		// the limit stays at 40.
		int currSawLimit = MAX_DEFAULT_SAWS+increase;

		// A full wave resets the counter and waits 5 to 9 seconds, or 0.2 seconds in fatal
		// driving, before the next wave.
		if(numSaws >= currSawLimit) {
			numSaws = 0;
			float breakTime = Random.Range(MIN_BREAKTIME,MAX_BREAKTIME);
			if(ManagerGame.instance.isFatalDriving) {
				breakTime = 0.2f;
			}
			yield return new WaitForSeconds(breakTime);
		} else {
			if(!ManagerGame.instance.isGameOver) {
				StartCoroutine(processShootSaw());
				numSaws ++;
			}
		}

		if(!ManagerGame.instance.isGameOver) {
			// Each pass starts a fresh coroutine; once the game is over none starts, which ends
			// generation.
			StartCoroutine(processGenerateSaws(0.03f));
		}
	}

	private IEnumerator processShootSaw() {
		// Picks one of six rows: y = 3.3, 2.0, 0.7, -0.6, -1.9 or -3.2.
		float yPos = 3.3f-1.3f*Random.Range(0,6);

		if((int)ManagerGame.instance.score > 100) {
			yPos = 3.3f-1.3f*Random.Range(0,6);
		}

		Vector2 sawPos = new Vector2(7.5f,yPos);
		int warningIndex = -1;

		// In fatal driving the warning and its 2.5-second wait are skipped, so the saw appears at
		// once.
		if(!ManagerGame.instance.isFatalDriving) {
			for(int i=0;i<MAX_SAWS;i++) {
				if(!warnings[i].activeSelf) {
					warnings[i].SetActive(true);
					warnings[i].transform.position = new Vector2(5.5f,sawPos.y);
					warnings[i].transform.localScale = new Vector3(0.03f,0.04f,1f);

					Hashtable h = new Hashtable();
					h.Add("scale",new Vector3(1.1f,1.2f,1f));
					h.Add("time",2f);
					h.Add("easetype",iTween.EaseType.linear);
					iTween.ScaleTo(warnings[i],h);

					warningIndex = i;

					break;
				}
			}

			yield return new WaitForSeconds(2.5f);

			// If every warning was already active, no marker shows, but the saw still launches
			// after the wait.
			if(warningIndex >= 0) {
				warnings[warningIndex].SetActive(false);
			}
		}

		if(!ManagerGame.instance.isGameOver) {
			for(int j=0;j<MAX_SAWS;j++) {
				// If all 40 saws are active, this launch places nothing.
				if(!saws[j].activeSelf) {
					saws[j].SetActive(true);
					saws[j].transform.position = sawPos;
					
					break;
				}
			}
		}
	}
	#endregion
	
	private void Start() {
		if(_instance == null) {
			_instance = this;
			
			for(int i=0;i<MAX_SAWS;i++) {
				warnings[i] = Instantiate(warning);
				warnings[i].SetActive(false);
				saws[i] = Instantiate(saw);
			}
		} else {
			Destroy(this.gameObject);
		}
	}
}
