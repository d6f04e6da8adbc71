/*
 * Swaps its sprite to the one at the given index in sprites.
 */
using UnityEngine;

public class BackgroundChild : MonoBehaviour
{
	public Sprite[] sprites;

	public void setBackground(int backID)
	{
		GetComponent<SpriteRenderer>().sprite = sprites[backID];
	}
}
