/*
 * Shows the background sprite whose index was saved under BackgroundID.
 */
using UnityEngine;

public class BackgroundGame : MonoBehaviour
{
	public Sprite[] sprites;

	void Start()
	{
		int backID = PlayerPrefs.GetInt("BackgroundID", 0);
		GetComponent<SpriteRenderer>().sprite = sprites[backID];
	}
}
