// What the scenes' animations would do, as small scripts of the host's: the engine's scene files
// and their animation events are not part of this project.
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
