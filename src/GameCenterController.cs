using UnityEngine;
using System.Collections;

using System.Collections.Generic;
using GooglePlayGames;

public class GameCenterController : MonoBehaviour
{
	private static bool debug = false;
    private static Delegates.Simple callbackLogin;
	public static IEnumerator onStartGameCenter()
	{
		if (debug) Debug.Log("Autenticando");
		
		GooglePlayGames.BasicApi.PlayGamesClientConfiguration config = new GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder()
		.Build();
		GooglePlayGames.PlayGamesPlatform.InitializeInstance(config);
		GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = debug;
		GooglePlayGames.PlayGamesPlatform.Activate();
		
		yield return new WaitForSeconds(1.0f);
		
		if (PlayerPrefs.GetInt("PGS_Activate",0) == 0)
		{
			Social.localUser.Authenticate(ProcessAuthentication);
		}
		
		yield break;
	}
	
	static void ProcessAuthentication(bool success)
	{
		if (success)
		{
			Debug.Log("success to authenticate");
			PlayerPrefs.SetInt("PGS_Activate", 0);
            if (callbackLogin!=null)
            {
                callbackLogin();
                callbackLogin = null;
            }
		}
		else
		{
			Debug.Log("Failed to authenticate");
			PlayerPrefs.SetInt("PGS_Activate", 1);
		}
	}

	public static void onShowAchievements()
	{
		if (debug) Debug.Log("onShowLeaderboard");
        if (Social.localUser.authenticated)
        {
            Social.ShowAchievementsUI();
        }
        else
        {
            callbackLogin = onShowAchievements;
            Social.localUser.Authenticate(ProcessAuthentication);
        }
	}
	
	public static void onReportAchievement(string AchievementID)
	{
		if (debug) Debug.Log ("Reportando Achievement -> " + AchievementID);
		Social.ReportProgress(AchievementID, 100, (bool success)=>
		                      {
			// handle success or failure
			if (success)
			{
				if (debug) Debug.Log ("Achievement success -> " + AchievementID);
			}
			else
			{
				if (debug) Debug.Log ("Achievement fail -> " + AchievementID);
			}
		});
	}	

    public static void onReportAchievement(string AchievementID_IOS, string AchievementID_Android)
    {
        string Achievement = string.Empty;
#if UNITY_ANDROID || UNITY_EDITOR
        Achievement = AchievementID_Android;  
#elif UNITY_IOS
        Achievement = AchievementID_IOS;
#endif
        if (debug) Debug.Log("Reportando Achievement -> " + AchievementID_IOS + " | -> " + AchievementID_Android);
        Social.ReportProgress(Achievement, 100, (bool success) =>
        {
        });
    }

    public static void onReportIncrementalAchievement(string AchievementID_IOS, string AchievementID_Android, float achievPercentIOS = 0, int achievStepsAndroid = 0)
    {
        string Achievement = string.Empty;
#if UNITY_ANDROID || UNITY_EDITOR
        Achievement = AchievementID_Android;  
#elif UNITY_IOS
        Achievement = AchievementID_IOS;
#endif
        if (debug) Debug.Log("Reportando Achievement incremental -> " + AchievementID_IOS + " | -> " + AchievementID_Android);

        PlayGamesPlatform.Instance.IncrementAchievement(Achievement, achievStepsAndroid, (bool success) =>
        {
        });
    }
	
	public static void onShowLeaderboard()
	{
		if (debug) Debug.Log("onShowLeaderboard");
		if (Social.localUser.authenticated)
		{
		    Social.ShowLeaderboardUI();
		}
		else
		{
			callbackLogin = onShowLeaderboard;
			Social.localUser.Authenticate(ProcessAuthentication);
		}
	}
	
	public static void onReportScore(int score, string LeaderboardID_IOS, string LeaderboardID_Android)
	{
        string Leaderboards = string.Empty;

#if UNITY_ANDROID || UNITY_EDITOR
        Leaderboards = LeaderboardID_Android;
#elif UNITY_IOS
		Leaderboards = LeaderboardID_IOS;   
#endif
		if (debug) Debug.Log("reportando score -> " + score + " | Leaderboards -> " + LeaderboardID_IOS + " | -> " + LeaderboardID_Android);
		if (Social.localUser.authenticated && Leaderboards != string.Empty)
		{
		    Social.ReportScore(score, Leaderboards, HighScoreCheck);
		}
	}

    static void HighScoreCheck(bool result)
    {
        if (result)
        {
            Debug.Log("score submission successful");
        }
        else
        {
            Debug.Log("score submission failed");
        }
    }

}
