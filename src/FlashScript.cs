/*
 * Shows a white sprite flash on a hit that fades out, and a dark tint while paused. A hit freezes
 * game time for 0.4 real seconds at alpha 0.444, then sets alpha to 0.856 and fades it. The fade
 * coroutine restarts itself once per frame. Pausing stops all coroutines, and unpausing restores
 * the stored alpha and resumes the fade.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FlashScript : MonoBehaviour
{
    SpriteRenderer spriteRenderer;
    private float alpha;

    public void startFlash()
    {
        StartCoroutine(processSawHit());
    }

    public void setPauseScreen(bool isPaused)
    {
        // Cancels any running fade step so it cannot overwrite the pause tint.
        StopAllCoroutines();

        if (isPaused)
        {
            spriteRenderer.color = new Color(0, 0, 0, 0.4f);
        }
        else
        {
            spriteRenderer.color = new Color(1, 1, 1, this.alpha);
            StartCoroutine(processFlash());
        }
    }

    IEnumerator processSawHit()
    {
        spriteRenderer.color = new Color(1, 1, 1, 0.444f);
        Time.timeScale = 0.0f;
        // Real time is used because scaled time stops while timeScale is 0.
        float freezeTime = Time.realtimeSinceStartup + 0.4f;
        while (Time.realtimeSinceStartup < freezeTime)
        {
            yield return null;
        }
        Time.timeScale = 1.0f;
        this.alpha = 0.856f;
        StartCoroutine(processFlash());
    }

    IEnumerator processFlash()
    {
        yield return new WaitForEndOfFrame();

        if (alpha > 0)
        {
            float falloffRate = 0.02f;
            // From 0.856 at 0.02 per frame, the fade takes 43 frames, and the last step is clamped
            // to 0.
            this.alpha -= falloffRate;

            if (alpha < 0)
            {
                alpha = 0;
            }

            spriteRenderer.color = new Color(1, 1, 1, this.alpha);
            StartCoroutine(processFlash());
        }
    }

    // Use this for initialization
    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

}
