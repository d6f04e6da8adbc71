/*
 * Main-screen panel that blocks Exit while fading or when a spear is thrown, reveals its widgets
 * and bottom banner, and runs a two-step rate-me popup driven by a saved counter. showUIs opens
 * the popup when the saved count is above 4. Yes stores -1, and No on its second press stores 3,
 * so both choices leave the counter under the threshold.
 */
using UnityEngine;

public class MainUI_PanelMain : MainUI_Panel
{
    public UI2DSprite buttonMenu;
    public UI2DSprite buttonMore;
    public UI2DSprite buttonExit;
    public UILabel instructionLabel1;
    public UILabel instructionLabel2;
    public UILabel labelPopupRate;

    public UI2DSprite instructionArrow;

    public GameObject popup;

    /// <summary>
    /// Number of No presses in the current popup. At 0, No swaps in a persuasion text. At 1, it
    /// closes the popup.
    /// </summary>
    int noCount = 0;

    void Start()
    {
        isButtonUsable = true;
    }

    public void onExitClick()
    {
        if (!isButtonUsable || ManagerUI_Main.isSpearThrown)
            return;

        PlayerPrefs.SetInt(MyStringKey.save_trySignInGPGS, 1);
        Application.Quit();
    }

    public void onMoreClick()
    {
        SuperManagerAudio.instance.playButtonOrbClick();

        // Store links open only on Android. On other platforms the click only plays the sound.
        if (Application.platform == RuntimePlatform.Android)
        {
            Application.OpenURL("http://play.google.com/store/apps/developer?id=Example+Studio");
        }
    }

    public void showUIs()
    {
        instructionLabel1.gameObject.SetActive(true);
        instructionLabel2.gameObject.SetActive(true);
        instructionArrow.gameObject.SetActive(true);
        buttonMenu.gameObject.SetActive(true);
        buttonMore.gameObject.SetActive(true);
        buttonExit.gameObject.SetActive(true);

        SuperManagerAds.instance.showBotBanner();

        int curRateMeCount = PlayerPrefs.GetInt(MyStringKey.save_rateMeCount, 0);
        // For example, a saved count of 5 shows the popup, while 4 or less does not.
        if (curRateMeCount > 4)
        {
            popup.SetActive(true);
            noCount = 0;
        }
    }

    public void onPopupRateYesClick()
    {
        SuperManagerAudio.instance.playButtonOrbClick();

        if (Application.platform == RuntimePlatform.Android)
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example_studio.get_over_here");
        }

        PlayerPrefs.SetInt(MyStringKey.save_rateMeCount, -1);
        popup.SetActive(false);
    }

    public void onPopupRateNoClick()
    {
        SuperManagerAudio.instance.playButtonOrbClick();

        if (noCount == 0)
        {
            labelPopupRate.text = "Oh, you don't like the game? We're eager to hear your opinion so we can improve it. Please help us, would you kindly?";
            noCount = 1;
        }
        else
        {
            popup.SetActive(false);
            PlayerPrefs.SetInt(MyStringKey.save_rateMeCount, 3);
        }
    }
}
