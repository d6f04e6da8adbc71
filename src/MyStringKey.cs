/// <summary>
/// Holds the string keys shared across scripts: names for saved preferences, achievements and
/// leaderboards. The fields are static but not readonly, so a reassignment anywhere would change
/// every later save, load or report that uses them. Some save keys and leaderboard IDs share the
/// same text.
/// </summary>
public class MyStringKey
{
	//Save
	public static string save_isMusicMute = "IsMusicMute";
	public static string save_isSoundMute = "IsSoundMute";
	public static string save_isFatalDriveOnStart = "IsFatalDriveOnStart";
	public static string save_numThrownSpears = "NumThrownSpears";
	public static string save_isTutorialDone = "IsTutorialDone";
	
	//Save Score
	public static string save_bestScore = "BestScore";
	public static string save_highestHeadshots = "HighestHeadshots";
	public static string save_totalHeadshots = "TotalHeadshots";
	public static string save_totalKills = "TotalKills";
	public static string save_totalFD = "TotalFD";
	public static string save_mostFD = "MostFD";
	public static string save_totalSawsDestroyed = "TotalSawsDestroyed";
	public static string save_totalSawGrinds = "TotalSawGrinds";

	//GPGS
	public static string save_isGoogleSignedIn = "IsGoogleSignedIn";
	public static string save_trySignInGPGS = "TrySignInGPGS";
	
	/// <summary>
	/// These four IDs are plain names, while the rest carry an ACHIEVEMENT_ID_ prefix. The IDs are
	/// passed to zReportProgress exactly as written here.
	/// </summary>
	public static string gpgs_achievementBecomeExcellent = "BecomeExcellent";
	public static string gpgs_achievementBecomeDominating = "BecomeDominating";
	public static string gpgs_achievementBecomeKrazy = "BecomeKrazy";
	public static string gpgs_achievementBecomeBadass = "BecomeBadass";
	public static string gpgs_achievementBecomeAmazing = "ACHIEVEMENT_ID_BECOME_AMAZING";		//50 FD
	public static string gpgs_achievementBecomeSuperb = "ACHIEVEMENT_ID_BECOME_SUPERB";			//60 FD
	public static string gpgs_achievementBecomeSuperSuperb = "ACHIEVEMENT_ID_BECOME_SUPER_SUPERB";	//70FD
	public static string gpgs_achievementDoFatality = "ACHIEVEMENT_ID_DO_FATALITY";
	public static string gpgs_achievementBecomeFlawless = "ACHIEVEMENT_ID_BECOME_FLAWLESS";
	public static string gpgs_achievementSayF = "ACHIEVEMENT_ID_SAY_F";
	
	public static string gpgs_achievementHeadshotKiller = "ACHIEVEMENT_ID_HEADSHOT_KILLER";
	public static string gpgs_achievementHeadhunterNovice = "ACHIEVEMENT_ID_HEADHUNTER_NOVICE";		//50 Headshots
	public static string gpgs_achievementHeadhunterApprentice = "ACHIEVEMENT_ID_HEADHUNTER_APPRENTICE";	//125 Headshots
	public static string gpgs_achievementHeadhunterPro = "ACHIEVEMENT_ID_HEADHUNTER_PRO";			//250 Headshots
	public static string gpgs_achievementHeadhunterMaster = "ACHIEVEMENT_ID_HEADHUNTER_MASTER";		//500 Headshots
	
	public static string gpgs_achievementKillerNovice = "ACHIEVEMENT_ID_KILLER_NOVICE";			//100 Kills
	public static string gpgs_achievementKillerApprentice = "ACHIEVEMENT_ID_KILLER_APPRENTICE";		//250 Kills
	public static string gpgs_achievementKillerPro = "ACHIEVEMENT_ID_KILLER_PRO";			//500 Kills
	public static string gpgs_achievementKillerMaster = "ACHIEVEMENT_ID_KILLER_MASTER";			//1000 Kills
	
	public static string gpgs_achievementTheGrinderNovice = "ACHIEVEMENT_ID_GRINDER_NOVICE";			//500 Sawing
	public static string gpgs_achievementTheGrinderApprentice = "ACHIEVEMENT_ID_GRINDER_APPRENTICE"; 	//1000 Sawing
	public static string gpgs_achievementTheGrinderPro = "ACHIEVEMENT_ID_GRINDER_PRO";			//2000 Sawing
	public static string gpgs_achievementTheGrinderMaster = "ACHIEVEMENT_ID_GRINDER_MASTER";			//5000 Sawing
	
	public static string gpgs_achievementSawDestroyerNovice = "ACHIEVEMENT_ID_SAW_DESTROYER_NOVICE";		//10 Saws
	public static string gpgs_achievementSawDestroyerApprentice = "ACHIEVEMENT_ID_SAW_DESTROYER_APPRENTICE";	//50 Saws
	public static string gpgs_achievementSawDestroyerPro = "ACHIEVEMENT_ID_SAW_DESTROYER_PRO";			//125 Saws
	public static string gpgs_achievementSawDestroyerMaster = "ACHIEVEMENT_ID_SAW_DESTROYER_MASTER";		//250 Saws
	
	public static string gpgs_achievementFinishem = "ACHIEVEMENT_ID_FINISHEM";
	
	/// <summary>
	/// These thresholds match the throw counts checked after each spear throw on the title screen.
	/// </summary>
	public static string gpgs_achievementSpearThrower = "ACHIEVEMENT_ID_SPEAR_THROWER";			//50 Spears
	public static string gpgs_achievementSpearShooter = "ACHIEVEMENT_ID_SPEAR_SHOOTER";			//125 Spears
	public static string gpgs_achievementSpearLauncher = "ACHIEVEMENT_ID_SPEAR_LAUNCHER";		//250 Spears
	
	public static string gpgs_achievementPeaceMaker = "ACHIEVEMENT_ID_PEACE_MAKER";
	public static string gpgs_achievementToasty = "ACHIEVEMENT_ID_TOASTY";
	public static string gpgs_achievementTheSpecialMove = "ACHIEVEMENT_ID_SPECIAL_MOVE";
	public static string gpgs_achievementGiveMeMore = "ACHIEVEMENT_ID_GIVE_ME_MORE";
	public static string gpgs_achievementHowAmIDoing = "ACHIEVEMENT_ID_HOW_AM_I_DOING";
	
	/// <summary>
	/// Leaderboard IDs passed to zReportScore. SpearsThrown receives the running throw total after
	/// every throw.
	/// </summary>
	public static string gpgs_leaderboardBestScore = "BestScore";
	public static string gpgs_leaderboardHighestHeadshots = "MostHeadshots";
	public static string gpgs_leaderboardSpearsThrown = "SpearsThrown";
	
	//RateMe
	public static string save_rateMeCount = "RateMeCount";
	
	//InAppPurchase
	public static string save_isPlusEdition = "IsShowAds";
	public static string save_payloadPlusEdition = "PayloadPlusEdition";
}
