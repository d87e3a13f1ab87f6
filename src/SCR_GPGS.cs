/*
 * Wraps Google Play Games sign-in, achievements and the leaderboard in a singleton that survives
 * scene loads. InitiatePlayGames builds a client configuration with saved games enabled and makes
 * Play Games the active Social platform, which the cloud save code's casts of Social.Active rely
 * on. pgs_login authenticates the local user and, on success, reports the login achievement. Each
 * achievement is remembered in PlayerPrefs under its own name, and once marked it is not reported
 * again on this device.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class SCR_GPGS : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake. The getter returns it without searching, so it stays null until an
    /// instance has woken.
    /// </summary>
    public static SCR_GPGS instance = null;

    public static SCR_GPGS Instance
    {
        get
        {
            return instance;
        }


    }




    void Awake()
    {
        // A second copy, for example from reloading a scene that holds one, destroys itself at
        // once so the first copy and its state live on.
        if (instance)
        {

            DestroyImmediate(gameObject);
            return;
        }
        instance = this;

        DontDestroyOnLoad(gameObject);

    }


    public void InitiatePlayGames()
    {
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration
       .Builder()
       .EnableSavedGames()
       .Build();

        // InitializeInstance runs before Activate so that the saved-games configuration applies to
        // the platform Activate installs as Social.Active.
        PlayGamesPlatform.InitializeInstance(config);

        PlayGamesPlatform.DebugLogEnabled = false;
        PlayGamesPlatform.Activate();

    }

    public void pgs_login()
    {

        //to use save game function with play games(need google play game login)
        PlayGamesPlatform.Activate();
        // The callback runs after sign-in ends, not during this call, and only a successful
        // sign-in reports the login achievement.
        Social.localUser.Authenticate((bool success) =>
        {
            if (success)
            {
                Debug.Log("Login Success!");
                //achive login
                unlockachievement_single("login");
            }
            else
            {
                Debug.Log("Login Failed!");
            }
        });
    }

    //show achivement
    public void showachievement()
    {
        Social.ShowAchievementsUI();
        Debug.Log("showachievement");
    }

    //unlockachievement
    public void unlockachievement_single(String achive_name)
    {
        // A name already stored in PlayerPrefs returns here without any report.
        if (PlayerPrefs.HasKey(achive_name) == false)
        {
            //login gpgs
            if (achive_name == "login" && PlayerPrefs.HasKey(achive_name) == false)
            {
                // A progress of 100 unlocks the achievement outright. Each accepted name maps to
                // one GPGSIds constant, and the empty callbacks ignore whether the report
                // succeeded.
                Social.ReportProgress(GPGSIds.achievement_login, 100.0f, (bool success) =>
                {
                });

            }
            //welcome
            else if (achive_name == "welcome" && PlayerPrefs.HasKey(achive_name) == false)
            {
                Social.ReportProgress(GPGSIds.achievement_welcome, 100.0f, (bool success) =>
                {
                });
            }
            //share
            else if (achive_name == "share" && PlayerPrefs.HasKey(achive_name) == false)
            {
                Social.ReportProgress(GPGSIds.achievement_share, 100.0f, (bool success) =>
                {
                });
            }
            //powerman
            else if (achive_name == "powerman" && PlayerPrefs.HasKey(achive_name) == false)
            {
                Social.ReportProgress(GPGSIds.achievement_powerman, 100.0f, (bool success) =>
                {
                });
            }
            //sponsor
            else if (achive_name == "sponsor" && PlayerPrefs.HasKey(achive_name) == false)
            {
                Social.ReportProgress(GPGSIds.achievement_sponsor, 100.0f, (bool success) =>
                {
                });
            }
            //beginner_level
            else if (achive_name == "beginner_level" && PlayerPrefs.HasKey(achive_name) == false)
            {
                Social.ReportProgress(GPGSIds.achievement_beginner_level, 100.0f, (bool success) =>
                {
                });
            }
            //elementary_level
            else if (achive_name == "elementary_level" && PlayerPrefs.HasKey(achive_name) == false)
            {
                Social.ReportProgress(GPGSIds.achievement_elementary_level, 100.0f, (bool success) =>
                {
                });
            }

            // Set only while signed in, so a report made signed out is sent again on a later call.
            // Also set when the name matches no branch. The callbacks ignore success, so a report
            // that fails while signed in is still marked.
            if (Social.localUser.authenticated)
            {
                PlayerPrefs.SetInt(achive_name, 1);
                PlayerPrefs.Save();
            }
            Debug.Log(achive_name);
        }


    }

    //show leaderboard
    public void showleaderboard()
    {
        Social.ShowLeaderboardUI();
        Debug.Log("showleaderboard");
    }

    //post leaderboard
    public void postleaderboard()
    {
        //status level
        Social.ReportScore(StageManager.Instance.maxstagenum, GPGSIds.leaderboard_beststage, (bool success) =>
        {
        });
    }



}
