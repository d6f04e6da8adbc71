/*
 * Keeps a singleton pool of seven wind objects built in Start. Each call to createWinds switches
 * on one idle wind after 0.1 to 0.3 seconds, and keeps doing so while fatal driving lasts.
 */
using UnityEngine;
using System.Collections;

public class ManagerWind : MonoBehaviour
{
	public const int MAX_WINDS = 7;

	public GameObject wind;

	GameObject[] winds = new GameObject[MAX_WINDS];

	static ManagerWind _instance;

	public static ManagerWind instance
	{
		get{ return _instance; }
	}

	public void createWinds()
	{
		StartCoroutine(processCreateWinds());
	}

	IEnumerator processCreateWinds()
	{
		yield return new WaitForSeconds(Random.Range(0.1f, 0.3f));

		for (int i = 0; i < MAX_WINDS; i++)
		{
			// If all seven are already active, this round enables none.
			if (winds[i].activeSelf == false)
			{
				winds[i].SetActive(true);
				break;
			}
		}
		
		// The coroutine restarts itself only while fatal driving is on. After that, createWinds
		// must be called again to resume.
		if (ManagerGame.instance.isFatalDriving)
			StartCoroutine(processCreateWinds());
	}
	
	void Start()
	{
		if (_instance == null)
		{
			_instance = this;
			
			for (int i = 0; i < MAX_WINDS; i++)
			{
				winds[i] = Instantiate(wind);
				winds[i].name = "zWind";
			}
		}
		else
		{
			Destroy(gameObject);
		}
	}
}
