/*
 * Base for menu panels that fade a UIPanel's alpha with iTween and block button input while
 * fading. showPanel activates the object and tweens alpha 0→1, and buttons become usable only when
 * that tween completes. hidePanel blocks buttons at once, tweens 1→0, then deactivates the object.
 */
using UnityEngine;
using System.Collections;

public class MainUI_Panel : MonoBehaviour
{
    public UIPanel myPanel;

    /// <summary>
    /// Derived panels check this to ignore clicks during a fade.
    /// </summary>
    protected bool isButtonUsable;

    public bool getButtonUsable()
    {
        return isButtonUsable;
    }

    public void showPanel(float time)
    {
        gameObject.SetActive(true);

        Hashtable hash = new Hashtable();

        hash.Add("from", 0.0f);
        hash.Add("to", 1.0f);
        hash.Add("time", time);
        hash.Add("onupdate", "onPanelAlpha");
        hash.Add("oncomplete", "onPanelShowComplete");

        iTween.ValueTo(gameObject, hash);
    }

    public void hidePanel(float time)
    {
        isButtonUsable = false;

        Hashtable hash = new Hashtable();

        hash.Add("from", 1.0f);
        hash.Add("to", 0.0f);
        hash.Add("time", time);
        hash.Add("onupdate", "onPanelAlpha");
        hash.Add("oncomplete", "onPanelHideComplete");

        iTween.ValueTo(gameObject, hash);
    }

    /// <summary>
    /// iTween invokes these handlers by the names passed in the hashtables, so renaming them stops
    /// the fade callbacks.
    /// </summary>
    void onPanelAlpha(float value)
    {
        myPanel.alpha = value;
    }

    void onPanelShowComplete()
    {
        isButtonUsable = true;
    }

    void onPanelHideComplete()
    {
        gameObject.SetActive(false);
    }
}
