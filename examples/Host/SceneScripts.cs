// What the scenes' animations and the physics engine would do, as small scripts of the host's: the
// engine's scene files, their animation events and its physics are not part of this project.
using System.Collections;
using UnityEngine;

/// <summary>The Main scene's intro: when it ends, the menu's instructions and buttons appear.</summary>
public class MainIntro : MonoBehaviour
{
	public const float LENGTH = 1.5f;
	public MainUI_PanelMain panelMain;

	IEnumerator Start()
	{
		yield return new WaitForSeconds(LENGTH);
		panelMain.showUIs();
	}
}

/// <summary>The result panel's drop-in: when it is over, the result shows.</summary>
public class ResultPanelDrop : MonoBehaviour
{
	public const float LENGTH = 0.5f;

	void OnEnable()
	{
		StartCoroutine(drop());
	}

	IEnumerator drop()
	{
		yield return new WaitForSeconds(LENGTH);
		ManagerUI_Game.instance.showResult();
	}
}

/// <summary>A blood particle's or spurt's short life: it goes back to its pool.</summary>
public class Fade : MonoBehaviour
{
	void OnEnable()
	{
		StartCoroutine(fade());
	}

	IEnumerator fade()
	{
		yield return new WaitForSeconds(0.5f);
		gameObject.SetActive(false);
	}
}

/// <summary>
/// The ground's collider: dudes rest on it, and one that falls onto it lands (OnCollisionEnter2D).
/// The ground ends at the left edge of the main camera's view: a dude past it falls into the pit.
/// </summary>
public class GroundContact : MonoBehaviour
{
	public const float TOP = -3.05f; // a standing dude's feet
	public BoxCollider2D pit;

	void Update()
	{
		float leftEnd = Camera.main.ScreenToWorldPoint(Vector3.zero).x;
		float pitTop = pit.transform.position.y + pit.size.y / 2;
		foreach (GameObject dude in GameObject.FindGameObjectsWithTag("Dude"))
		{
			BoxCollider2D box = dude.GetComponent<BoxCollider2D>();
			float bottom = dude.transform.position.y - box.size.y / 2;
			if (dude.transform.position.x < leftEnd)
			{
				if (bottom < pitTop)
					pit.gameObject.SendMessage("OnTriggerEnter2D", box);
				continue;
			}
			if (bottom >= TOP)
				continue;

			Rigidbody2D body = dude.GetComponent<Rigidbody2D>();
			bool isLanding = body.velocity.y < -1f;
			dude.transform.position += new Vector3(0, TOP - bottom, 0);
			body.velocity = Vector2.zero;
			if (isLanding)
				dude.SendMessage("OnCollisionEnter2D", new Collision2D(gameObject), SendMessageOptions.DontRequireReceiver);
		}
	}
}
