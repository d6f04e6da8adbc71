/*
 * Signs in and out, reports achievements and scores, and loads leaderboards through GameServices.
 * It is one instance kept across scenes, as the audio manager is. After each sign-in or sign-out,
 * the signed-in flag is copied from GameServices, saved to PlayerPrefs as 1 or 0, and passed to
 * the menu's Google buttons when a menu is open. Reports are forwarded only while signed in, but
 * their callbacks still run with the signed-in flag, so false tells the caller the report was
 * dropped. A leaderboard refresh stores the chosen collection and the loaded data. Its callback
 * gets true only when data was loaded.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Game-wide sign-in, achievements and leaderboards, kept across scenes. Reports made while signed
/// out are dropped, and signing out drops the loaded leaderboard.
/// </summary>
public class SuperManagerGPGS : MonoBehaviour
{
	bool isGoogleSignedIn;
	UM_Leaderboard leaderboardData;
	LeaderboardCollection leaderboardCollectionType;

	static SuperManagerGPGS _instance;

	public static SuperManagerGPGS xInstance
	{
		get{ return _instance; }
	}

	public bool xIsGoogleSignedIn
	{
		get{ return isGoogleSignedIn; }
	}

	public UM_Leaderboard xLeaderboardData
	{
		get{ return leaderboardData; }
	}

	public List<UM_Score> xScores
	{
		get{ return leaderboardData != null ? leaderboardData.Scores : null; }
	}

	public LeaderboardCollection xLeaderboardCollectionType
	{
		get{ return leaderboardCollectionType; }
	}

	public void zSignIn()
	{
		GameServices.SignIn();
		updateSignedIn();
	}

	public void zSignOut()
	{
		GameServices.SignOut();
		// The loaded board belongs to the signed-out player, so it is dropped.
		leaderboardData = null;
		updateSignedIn();
	}

	void updateSignedIn()
	{
		isGoogleSignedIn = GameServices.isSignedIn;
		PlayerPrefs.SetInt(MyStringKey.save_isGoogleSignedIn, isGoogleSignedIn ? 1 : 0);

		// The menu exists only in the Main scene, so elsewhere only the flag and the saved value
		// change.
		if (MainUI_PanelMenu.xInstance != null)
			MainUI_PanelMenu.xInstance.updateGoogleButtons();
	}

	public void zShowAchievement()
	{
		if (isGoogleSignedIn)
			GameServices.ShowAchievements();
	}

	public void zShowLeaderbaords()
	{
		if (isGoogleSignedIn)
			GameServices.ShowLeaderboards();
	}

	public void zReportProgress(string id, float percent, Action<bool> callback = null)
	{
		if (isGoogleSignedIn)
			GameServices.ReportProgress(id, percent);

		if (callback != null)
			callback(isGoogleSignedIn);
	}

	public void zReportScore(long score, string leaderboardId, Action<bool> callback = null)
	{
		if (isGoogleSignedIn)
			GameServices.ReportScore(leaderboardId, score);

		if (callback != null)
			callback(isGoogleSignedIn);
	}

	/// <summary>
	/// Loads the leaderboard's scores; a load that finds none fails and leaves xLeaderboardData null.
	/// </summary>
	public void zRefreshScoresAndUserData(string leaderboardId, bool isGlobal, Action<bool> callback)
	{
		// The collection is stored even when the load fails, so xLeaderboardCollectionType always
		// shows the last one asked for.
		leaderboardCollectionType = isGlobal ? LeaderboardCollection.Global : LeaderboardCollection.Friends;
		leaderboardData = isGoogleSignedIn ? GameServices.LoadScores(leaderboardId, leaderboardCollectionType) : null;

		callback(leaderboardData != null);
	}

	void Start()
	{
		if (_instance == null)
		{
			_instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(gameObject);
		}
	}
}
