/*
 * Menu panel for options, statistics, Google Play Games sign-in and the in-app purchase screen.
 * loadInfo restores the mute toggles and reads nine statistics from obscured prefs into fields.
 * onStatClick formats those fields and onSync compares them with achievement thresholds, so
 * loadInfo must run before either. The option and Google submenus slide their buttons between a
 * shared hidden Y and stacked shown Ys with iTween, tracked by two visibility flags that the
 * toggle handlers read. A static instance is set on the first Start so other code can reach the
 * menu.
 */
using UnityEngine;
using System.Collections;

public class MainUI_PanelMenu : MainUI_Panel
{
    /// <summary>
    /// Set only by the first instance to run Start. Later instances leave it pointing at the first.
    /// </summary>
    private static MainUI_PanelMenu _instance;

    public static MainUI_PanelMenu xInstance
    {
        get { return _instance; }
    }

    public GameObject panelIAP;
    public GameObject popupIAP;

    public UI2DSprite buttonSound;
    public UI2DSprite buttonMusic;
    public UI2DSprite buttonAchieve;
    public UI2DSprite buttonLeaderboard;
    public UI2DSprite buttonLogout;
    public UI2DSprite stat;

    public UI2DSprite buttonGoogleIn;
    public UI2DSprite buttonGoogleOut;
    public UI2DSprite buttonSync;

    public UILabel statContents;
    public UILabel labelSync;
    public UILabel labelIAP;

    /// <summary>
    /// Set at the start of each show or hide call, not when the tween ends, so a click mid-slide
    /// reverses the slide.
    /// </summary>
    bool isOptionSubmenuVisible;
    bool isGoogleSubmenuVisible;
    /// <summary>
    /// Mirror the saved mute settings. saveOptions writes them as 1 or 0.
    /// </summary>
    bool isSoundMute;
    bool isMusicMute;

    /// <summary>
    /// Cached copies of saved statistics filled by loadInfo. They stay 0 until it runs, and nothing
    /// here refreshes them later.
    /// </summary>
    CodeStage.AntiCheat.ObscuredTypes.ObscuredInt bestScore;
    CodeStage.AntiCheat.ObscuredTypes.ObscuredInt highestHeadshots;
    CodeStage.AntiCheat.ObscuredTypes.ObscuredInt totalHeadshots;
    CodeStage.AntiCheat.ObscuredTypes.ObscuredInt totalKills;
    CodeStage.AntiCheat.ObscuredTypes.ObscuredInt totalFD;
    CodeStage.AntiCheat.ObscuredTypes.ObscuredInt mostFD;
    CodeStage.AntiCheat.ObscuredTypes.ObscuredInt totalSaws;
    CodeStage.AntiCheat.ObscuredTypes.ObscuredInt totalSpearThrown;
    CodeStage.AntiCheat.ObscuredTypes.ObscuredInt totalSawGrinds;

    /// <summary>
    /// Local Y positions. buttonsYPos is where submenu buttons rest when hidden, and the other
    /// three are the shown slots from top to bottom, used in order by each submenu.
    /// </summary>
    float buttonsYPos = 900;
    float subButtonYPos1 = 339;
    float subButtonYPos2 = -222;
    float subButtonYPos3 = -783;

    void Start()
    {
        if (_instance == null)
            _instance = this;   
    }

    /// <summary>
    /// The click handlers only change the fields, so this must be called for the toggles to survive
    /// a restart.
    /// </summary>
    public void saveOptions()
    {
        int iSoundMuted = isSoundMute ? 1 : 0;
        PlayerPrefs.SetInt(MyStringKey.save_isSoundMute, iSoundMuted);
        int iMusicMuted = isMusicMute ? 1 : 0;
        PlayerPrefs.SetInt(MyStringKey.save_isMusicMute, iMusicMuted);
    }

    public void loadInfo()
    {
        // Each flag is reset to false first so that onSoundClick or onMusicClick flips it to true,
        // which also updates the button colour and the audio manager just as a click would. A
        // saved 0 leaves the flag false but does not touch the colour or the audio.
        isSoundMute = false;
        if (PlayerPrefs.GetInt(MyStringKey.save_isSoundMute, 0) == 1)
            onSoundClick();

        isMusicMute = false;
        if (PlayerPrefs.GetInt(MyStringKey.save_isMusicMute, 0) == 1)
            onMusicClick();

        // Reads default to 0, so a fresh install shows zeros and passes no achievement threshold.
        bestScore = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt(MyStringKey.save_bestScore, 0);
        highestHeadshots = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt(MyStringKey.save_highestHeadshots, 0);
        totalHeadshots = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt(MyStringKey.save_totalHeadshots, 0);
        totalKills = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt(MyStringKey.save_totalKills, 0);
        totalFD = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt(MyStringKey.save_totalFD, 0);
        mostFD = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt(MyStringKey.save_mostFD, 0);
        totalSaws = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt(MyStringKey.save_totalSawsDestroyed, 0);
        totalSpearThrown = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt(MyStringKey.save_numThrownSpears, 0);
        totalSawGrinds = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt(MyStringKey.save_totalSawGrinds, 0);
        
        // Same visibility rule as updateGoogleButtons, but the sync button is left as it is.
        if (SuperManagerGPGS.xInstance.xIsGoogleSignedIn)
        {
            buttonGoogleIn.gameObject.SetActive(true);
            buttonGoogleOut.gameObject.SetActive(false);
        }
        else
        {
            buttonGoogleIn.gameObject.SetActive(false);
            buttonGoogleOut.gameObject.SetActive(true);
        }
    }
       
    public void updateGoogleButtons()
    {
        bool isSignedIn = SuperManagerGPGS.xInstance.xIsGoogleSignedIn;
        buttonGoogleIn.gameObject.SetActive(isSignedIn);
        buttonGoogleOut.gameObject.SetActive(!isSignedIn);
        // When signed out, the sync button is greyed and its UIButton disabled, and the label
        // colour matches so the whole control looks inactive.
        buttonSync.GetComponent<UIButton>().defaultColor = isSignedIn ? Color.white : Color.gray;
        buttonSync.GetComponent<UIButton>().enabled = isSignedIn;
        labelSync.color = isSignedIn ? Color.white : Color.gray;
    }
    
    /// <summary>
    /// Uses a 0.3 s slide, shorter than the 0.5 s of the toggle clicks, and skips any submenu that
    /// is already hidden.
    /// </summary>
    public void hideAllSubmenues()
    {
        if (isOptionSubmenuVisible)
        {
            hideOptionSubmenu(0.3f);
        }
        
        if (isGoogleSubmenuVisible)
        {
            hideGoogleSubmenu(0.3f);
        }
    }
    
    public void onPlusGameClick()
    {
        if (!isButtonUsable)
            return;
        
        SuperManagerAudio.instance.playButtonOrbClick();

        panelIAP.SetActive(true);

        // Reports 100 progress on this achievement on every open of the purchase panel, not just
        // the first.
        SuperManagerGPGS.xInstance.zReportProgress(MyStringKey.gpgs_achievementGiveMeMore, 100, null);
    }

    public void onBuyClick()
    {
        SuperManagerAudio.instance.playButtonStoneClick();
        // Purchase, restore and consume all use the same fixed product id.
        ManagerIAP.instance.zPurchaseProduct("plus_edition");
    }

    public void onCancelBuyClick()
    {
        SuperManagerAudio.instance.playButtonStoneClick();
        panelIAP.SetActive(false);
    }

    public void onRestoreClick()
    {
        SuperManagerAudio.instance.playButtonStoneClick();
        ManagerIAP.instance.zRestoreProduct("plus_edition");
    }
    
    public void onConsumeClick ()
    {
        SuperManagerAudio.instance.playButtonStoneClick();
        ManagerIAP.instance.zConsumeProduct("plus_edition");
    }

    public void onStatClick()
    {
        if (!isButtonUsable)
            return;
        
        SuperManagerAudio.instance.playButtonOrbClick();
        
        stat.gameObject.SetActive(true);
        // Built from the cached fields using NGUI colour tags: [00ffff] starts cyan and [-]
        // restores the previous colour. The values shown are those loaded by loadInfo, not live
        // ones.
        statContents.text = "[00ffff]Best score:[-]  " + bestScore
                        + "\n" + "[00ffff]Highest headsots:[-]  " + highestHeadshots
                        + "\n" + "[00ffff]Total headshots:[-]  " + totalHeadshots
                        + "\n" + "[00ffff]Total kills:[-]  " + totalKills
                        + "\n" + "[00ffff]Total Fatal Drives:[-]  " + totalFD
                        + "\n" + "[00ffff]Most FD in a game:[-]  " + mostFD
                        + "\n" + "[00ffff]Grinds by saw:[-]  " + totalSawGrinds
                        + "\n" + "[00ffff]Saws destroyed:[-]  " + totalSaws
                        + "\n" + "[00ffff]Spears thrown:[-]  " + totalSpearThrown;

        // Refreshes the sync-button styling each time the stats view opens, using the same rule as
        // updateGoogleButtons.
        if (SuperManagerGPGS.xInstance.xIsGoogleSignedIn)
        {
            buttonSync.GetComponent<UIButton>().defaultColor = Color.white;
            buttonSync.GetComponent<UIButton>().enabled = true;
            labelSync.color = Color.white;
        }
        else
        {
            buttonSync.GetComponent<UIButton>().defaultColor = Color.gray;
            buttonSync.GetComponent<UIButton>().enabled = false;
            labelSync.color = Color.gray;
        }
        
        SuperManagerGPGS.xInstance.zReportProgress(MyStringKey.gpgs_achievementHowAmIDoing, 100, null);
    }

    public void onCloseStat()
    {
        SuperManagerAudio.instance.playButtonStoneClick();
        stat.gameObject.SetActive(false);
    }
    
    public void onOptionClick()
    {
        if (!isButtonUsable)
            return;
        
        SuperManagerAudio.instance.playButtonOrbClick();
        
        // The flag decides the direction: show slides in with a bounce, and hide uses 0.5 s.
        if (!isOptionSubmenuVisible)
        {
            showOptionSubmenu();
        }
        else
        {
            hideOptionSubmenu(0.5f);
        }
    }

    public void onSoundClick()
    {
        // No isButtonUsable check here, because loadInfo calls this directly to restore a saved
        // mute. The button is greyed while muted, and the new flag is passed to the audio manager.
        isSoundMute = !isSoundMute;
        
        if (isSoundMute)
            buttonSound.GetComponent<UIButton>().defaultColor = Color.gray;
        else
            buttonSound.GetComponent<UIButton>().defaultColor = Color.white;
        
        SuperManagerAudio.instance.toggleSFX(isSoundMute);
    }

    public void onMusicClick()
    {
        isMusicMute = !isMusicMute;

        if (isMusicMute)
            buttonMusic.GetComponent<UIButton>().defaultColor = Color.gray;
        else
            buttonMusic.GetComponent<UIButton>().defaultColor = Color.white;

        SuperManagerAudio.instance.toggleMusic(isMusicMute); 
    }
    
    public void onGoogleInClick()
    {
        if (!isButtonUsable)
            return;
        
        SuperManagerAudio.instance.playButtonOrbClick();

        // This button is visible only when signed in (see loadInfo), so it toggles the
        // achievements, leaderboard and logout submenu.
        if (!isGoogleSubmenuVisible)
        {
            showGoogleSubmenu();
        }
        else
        {
            hideGoogleSubmenu(0.5f);
        }
    }
    
    /// <summary>
    /// This button is visible when signed out and starts sign-in. The in/out buttons are not
    /// swapped here; updateGoogleButtons or loadInfo does that.
    /// </summary>
    public void onGoogleOutClick()
    {
        SuperManagerAudio.instance.playButtonOrbClick();
        SuperManagerGPGS.xInstance.zSignIn();
    }
    
    public void onAchieveClick()
    {
        SuperManagerGPGS.xInstance.zShowAchievement();
    }
    
    public void onLeaderboardClick()
    {
        SuperManagerGPGS.xInstance.zShowLeaderbaords();
    }
    
    /// <summary>
    /// Signs out, slides the submenu away and greys the sync control. The in/out buttons stay as
    /// they are until updateGoogleButtons or loadInfo runs.
    /// </summary>
    public void onLogoutClick()
    {
        SuperManagerGPGS.xInstance.zSignOut();
        hideGoogleSubmenu(0.5f);
        buttonSync.GetComponent<UIButton>().defaultColor = Color.gray;
        buttonSync.GetComponent<UIButton>().enabled = false;
        labelSync.color = Color.gray;
    }

    public void onSync()
    {
        SuperManagerAudio.instance.playButtonStoneClick();

        // Submits the cached spear count to a leaderboard, then reports 100 progress for each
        // achievement whose threshold the cached stats reach. The checks are independent, so a
        // best score of 600 reports the 500, 400, 300, 200, 150, 100 and 50 tiers in one call, and
        // they are resent on every sync.
        SuperManagerGPGS.xInstance.zReportScore(totalSpearThrown, MyStringKey.gpgs_leaderboardSpearsThrown, null);
    
        if (bestScore >= 1500)
            SuperManagerGPGS.xInstance.zReportProgress(MyStringKey.gpgs_achievementSayF, 100, null);
        if (bestScore >= 1000)
            SuperManagerGPGS.xInstance.zReportProgress(MyStringKey.gpgs_achievementBecomeFlawless, 100, null);
        if (bestScore >= 750)
            SuperManagerGPGS.xInstance.zReportProgress(MyStringKey.gpgs_achievementDoFatality, 100, null);
        if (bestScore >= 500)
            SuperManagerGPGS.xInstance.zReportProgress(MyStringKey.gpgs_achievementBecomeSuperSuperb, 100, null);
        if (bestScore >= 400)
            SuperManagerGPGS.xInstance.zReportProgress(MyStringKey.gpgs_achievementBecomeSuperb, 100, null);
        if (bestScore >= 300)
            SuperManagerGPGS.xInstance.zReportProgress(MyStringKey.gpgs_achievementBecomeAmazing, 100, null);
        if (bestScore >= 200)
            SuperManagerGPGS.xInstance.zReportProgress(MyStringKey.gpgs_achievementBecomeBadass, 100, null);
        if (bestScore >= 150)
            SuperManagerGPGS.xInstance.zReportProgress(MyStringKey.gpgs_achievementBecomeKrazy, 100, null);
        if (bestScore >= 100)
            SuperManagerGPGS.xInstance.zReportProgress(MyStringKey.gpgs_achievementBecomeDominating, 100, null);    
        if (bestScore >= 50)
            SuperManagerGPGS.xInstance.zReportProgress(MyStringKey.gpgs_achievementBecomeExcellent, 100, null);  
        // The other tiers follow the same rule with their own thresholds. mostFD is a
        // best-in-one-game value, while the rest are lifetime totals.
        if (totalHeadshots >= 50)
            SuperManagerGPGS.xInstance.zReportProgress(MyStringKey.gpgs_achievementHeadhunterNovice, 100, null);
        if (totalHeadshots >= 100)
            SuperManagerGPGS.xInstance.zReportProgress(MyStringKey.gpgs_achievementHeadhunterApprentice, 100, null);
        if (totalHeadshots >= 250)
            SuperManagerGPGS.xInstance.zReportProgress(MyStringKey.gpgs_achievementHeadhunterPro, 100, null);
        if (totalHeadshots >= 500)
            SuperManagerGPGS.xInstance.zReportProgress(MyStringKey.gpgs_achievementHeadhunterMaster, 100, null);
        if (totalKills >= 200)
            SuperManagerGPGS.xInstance.zReportProgress(MyStringKey.gpgs_achievementKillerNovice, 100, null);
        if (totalKills >= 500)
            SuperManagerGPGS.xInstance.zReportProgress(MyStringKey.gpgs_achievementKillerApprentice, 100, null);
        if (totalKills >= 1500)
            SuperManagerGPGS.xInstance.zReportProgress(MyStringKey.gpgs_achievementKillerPro, 100, null);
        if (totalKills >= 5000)
            SuperManagerGPGS.xInstance.zReportProgress(MyStringKey.gpgs_achievementKillerMaster, 100, null);
        if (mostFD >= 5)
            SuperManagerGPGS.xInstance.zReportProgress(MyStringKey.gpgs_achievementFinishem, 100, null); 
        if (totalSaws >= 50)
            SuperManagerGPGS.xInstance.zReportProgress(MyStringKey.gpgs_achievementSawDestroyerNovice, 100, null);
        if (totalSaws >= 150)
            SuperManagerGPGS.xInstance.zReportProgress(MyStringKey.gpgs_achievementSawDestroyerApprentice, 100, null);
        if (totalSaws >= 300)
            SuperManagerGPGS.xInstance.zReportProgress(MyStringKey.gpgs_achievementSawDestroyerPro, 100, null);
        if (totalSaws >= 500)
            SuperManagerGPGS.xInstance.zReportProgress(MyStringKey.gpgs_achievementSawDestroyerMaster, 100, null);
        if (totalSawGrinds >= 500)
            SuperManagerGPGS.xInstance.zReportProgress(MyStringKey.gpgs_achievementTheGrinderNovice, 100, null);
        if (totalSawGrinds >= 2500)
            SuperManagerGPGS.xInstance.zReportProgress(MyStringKey.gpgs_achievementTheGrinderApprentice, 100, null);
        if (totalSawGrinds >= 5000)
            SuperManagerGPGS.xInstance.zReportProgress(MyStringKey.gpgs_achievementTheGrinderPro, 100, null);
        if (totalSawGrinds >= 10000)
            SuperManagerGPGS.xInstance.zReportProgress(MyStringKey.gpgs_achievementTheGrinderMaster, 100, null);
        if (totalSpearThrown >= 50)
            SuperManagerGPGS.xInstance.zReportProgress(MyStringKey.gpgs_achievementSpearThrower, 100, null);
        if (totalSpearThrown >= 125)
            SuperManagerGPGS.xInstance.zReportProgress(MyStringKey.gpgs_achievementSpearShooter, 100, null);
        if (totalSpearThrown >= 250)
            SuperManagerGPGS.xInstance.zReportProgress(MyStringKey.gpgs_achievementSpearLauncher, 100, null);      
    }

    /// <summary>
    /// Swaps the purchase panel for the message popup and sets its text.
    /// </summary>
    public void showIAP_Popup(string content)
    {
        panelIAP.SetActive(false);
        popupIAP.SetActive(true);

        labelIAP.text = content;
    }

    public void onCloseIAP_Popup()
    {
        SuperManagerAudio.instance.playButtonOrbClick();
        popupIAP.SetActive(false);
    }
    
    /// <summary>
    /// Music takes the first slot and sound the second. The same hashtable is reused with only y
    /// changed, so both tweens share the time, local space and bounce easing.
    /// </summary>
    void showOptionSubmenu()
    {
        isOptionSubmenuVisible = true;
        
        Hashtable hash = new Hashtable();

        hash.Add("y", subButtonYPos1);
        hash.Add("time", 0.5f);
        hash.Add("islocal", true);
        hash.Add("easetype", iTween.EaseType.easeOutBounce);
        iTween.MoveTo(buttonMusic.gameObject, hash);

        hash["y"] = subButtonYPos2;
        iTween.MoveTo(buttonSound.gameObject, hash);
    }
    
    /// <summary>
    /// Both buttons return to the shared hidden Y with easeInBack over the given time. The flag
    /// drops at once.
    /// </summary>
    void hideOptionSubmenu(float time)
    {
        isOptionSubmenuVisible = false;
        
        Hashtable hash = new Hashtable();

        hash.Add("y", buttonsYPos);
        hash.Add("time", time);
        hash.Add("islocal", true);
        hash.Add("easetype", iTween.EaseType.easeInBack);
        iTween.MoveTo(buttonMusic.gameObject, hash);
        iTween.MoveTo(buttonSound.gameObject, hash);
    }
    
    /// <summary>
    /// Three-slot version for the Google submenu: achievements, leaderboard, then logout, from top
    /// to bottom.
    /// </summary>
    void showGoogleSubmenu()
    {
        isGoogleSubmenuVisible = true;
        
        Hashtable hash = new Hashtable();

        hash.Add("y", subButtonYPos1);
        hash.Add("time", 0.5f);
        hash.Add("islocal", true);
        hash.Add("easetype", iTween.EaseType.easeOutBounce);
        iTween.MoveTo(buttonAchieve.gameObject, hash);

        hash["y"] = subButtonYPos2;
        iTween.MoveTo(buttonLeaderboard.gameObject, hash);

        hash["y"] = subButtonYPos3;
        iTween.MoveTo(buttonLogout.gameObject, hash);
    }
    
    void hideGoogleSubmenu(float time)
    {
        isGoogleSubmenuVisible = false;
        
        Hashtable hash = new Hashtable();

        hash.Add("y", buttonsYPos);
        hash.Add("time", time);
        hash.Add("islocal", true);
        hash.Add("easetype", iTween.EaseType.easeInBack);
        iTween.MoveTo(buttonAchieve.gameObject, hash);
        iTween.MoveTo(buttonLeaderboard.gameObject, hash);
        iTween.MoveTo(buttonLogout.gameObject, hash);
    }
}
