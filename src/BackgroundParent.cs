/*
 * Picks a random background at startup and shows it. It saves the index under BackgroundID, passes
 * it to the child renderer, and applies the weather one frame later.
 */
using UnityEngine;
using System.Collections;

public class BackgroundParent : MonoBehaviour
{
	public Sprite[] sprites;
	public BackgroundChild bgChild;

	IEnumerator yProcInitialize()
	{
		yield return new WaitForEndOfFrame();
		WeatherScript.xInstance.applyWeather4Main();
	}
	
	void Start()
	{
		bool isPlus = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString(MyStringKey.save_isPlusEdition,  "0") == ("1" + "^*)$" + "ad$4" + "Dj9_" + "llII" + "lllI"+ "llIIl" + "" + "34S");

		int ran = -1;

		if(isPlus == true) {
			ran = Random.Range(0, sprites.Length);
		} else {
			// Without the matching stored value, only sprite 0 or 3 can come up. With it, integer
			// Random.Range excludes the top, so any index in sprites can come up.
			ran = Random.Range(0, 2) == 0 ? 0 : 3;
		}

		GetComponent<SpriteRenderer>().sprite = sprites[ran];
		PlayerPrefs.SetInt("BackgroundID", ran);
		bgChild.setBackground(ran);

		StartCoroutine(yProcInitialize());
	}
}
