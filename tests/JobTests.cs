/*
 * Drives the game from its start scene through SceneTest's helpers: Do takes scripted commands
 * such as contacts (hit, enter, stay, exit), key presses, clicks on a manager's method and waits;
 * GoTo jumps to a stage; and Start begins a run again. Each test then checks the one-line Status,
 * counts printed log lines with Count, looks up objects with Find, and reads PlayerPrefs and the
 * managers' singletons. Application.Quit followed by Start stands for closing and reopening the
 * app, so saved prefs carry into the next run. UnityPurchasing.ApproveNextPurchase lets one
 * purchase through, and MobileAds.NoFill makes ad loads come back empty.
 */
using System.IO;
using GoogleMobileAds.Api;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.StandIn;
using Xunit;

/// <summary>One test for each job in the game's list, from the start command's scene.</summary>
public class JobTests : SceneTest
{
    [Fact]
    public void Start_comes_up_at_stage_1_then_at_the_highest_stage()
    {
        Assert.StartsWith("STAGE    1 | X 5 | is_popup 0 | popups: start |", Status);
        Assert.Equal(1, Count("achievement " + GPGSIds.achievement_login + " reported"));
        Assert.Equal(1, Count("sound: bgm plays"));
        Assert.Equal(1, Count("store: initialised with 3 products"));
        Assert.True(Find("sponsor_setting").activeSelf);
        Assert.Equal(1, Count("interstitial ca-app-pub-0000000000000000/0000000001 requested, loaded"));
        Assert.Equal(1, Count("rewarded video ca-app-pub-0000000000000000/0000000002 requested, loaded"));

        // Quitting saves prefs, so the next Start opens at stage 3, the highest reached, with no
        // start popup; the zero login count relies on Count seeing only lines printed since this
        // Start.
        GoTo(3);
        Application.Quit();
        Start();
        Assert.StartsWith("STAGE    3 | X 5 | is_popup 0 | popups: none |", Status);
        Assert.Equal(0, Count("achievement " + GPGSIds.achievement_login));
    }

    [Fact]
    public void Charge_and_shoot_fires_the_ball_with_the_tip_power_and_the_charge()
    {
        Do("stay ball trigger_off", "hit ball trigger_tip", "press space", "wait 1");
        // One second of holding space draws the plunger from 0.5, where it rests again 0.2 s after
        // the release, to about 0.25.
        Assert.InRange(Find("plunger").transform.localPosition.x, 0.25f, 0.26f);
        Do("release space", "wait 0.02");
        // power 0.5 * 20, charge 0.5, angle 0: |1 - cos(0) * Deg2Rad| / 2
        Assert.Equal(10 * 0.5f * (1 - Mathf.Deg2Rad) / 2, Find("ball").GetComponent<Rigidbody2D>().velocity.x, 3);
        Do("wait 0.2");
        Assert.Equal(0.5f, Find("plunger").transform.localPosition.x, 3);
    }

    [Fact]
    public void Clear_a_stage_by_staying_in_the_goal_and_not_by_leaving_early()
    {
        Do("enter ball goal", "wait 0.5", "exit ball goal", "wait 1.5");
        Assert.Equal(0, UIManager.Instance.is_popup);
        // Had the first 0.5 s been kept after the exit, 0.5 + 0.9 = 1.4 s would clear here, as the
        // next check shows, so leaving the goal resets the stay.
        Do("enter ball goal", "wait 0.9");
        Assert.Equal(0, UIManager.Instance.is_popup);
        // The stay now totals 1.4 s, so a clear needs more than 0.9 s and no more than 1.4 s in
        // the goal, and opens the result popup over start.
        Do("wait 0.5");
        Assert.Contains("is_popup 1 | popups: start,result", Status);
        Assert.Equal(1, Count("sound: snd_success plays"));
        Assert.NotNull(Find("effect_success(Clone)"));
    }

    [Fact]
    public void Lose_a_life_on_the_bottom_frame()
    {
        Do("hit ball frame_bottom");
        Assert.Contains("X 4 | is_popup 0 | popups: start | ball hidden", Status);
        Assert.Equal(4, PlayerPrefs.GetInt("life"));
        Assert.Equal(1, Count("sound: snd_minus plays"));
        Assert.NotNull(Find("dead_effect"));
        // The ball is back at its start point within 1.1 s, and the death effect, present at the
        // hit, is gone by 2.1 s.
        Do("wait 1.1");
        Assert.Equal("(-2.00, 0.00, 0.00)", BallAt.ToString());
        Do("wait 1");
        Assert.Null(Find("dead_effect"));
    }

    [Fact]
    public void Next_stage_is_built_saved_and_posted()
    {
        Do("click UIManager go_next_btn");
        Assert.StartsWith("STAGE    2 |", Status);
        Assert.Equal(2, PlayerPrefs.GetInt("maxstagenum"));
        Assert.Equal(1, Count($"score 2 on {GPGSIds.leaderboard_beststage} posted"));
        Assert.Equal(1, Count($"achievement {GPGSIds.achievement_welcome} reported"));
        // FindGameObjectsWithTag counts only active objects, so this checks that exactly one ball
        // is active after the stage is rebuilt.
        Assert.Single(GameObject.FindGameObjectsWithTag("ball"));
    }

    [Fact]
    public void Ending_popup_sets_is_popup_99_and_the_back_key_then_quits()
    {
        GoTo(GameScene.LastStage);
        Assert.Contains("is_popup 99 | popups: start,ending", Status);
        Do("press escape", "wait 0.02");
        Assert.True(Host.HasQuit);
    }

    [Fact]
    public void Previous_stage_and_the_test_stage()
    {
        GoTo(3);
        Do("click UIManager go_prev_btn");
        Assert.StartsWith("STAGE    2 |", Status);
        Do("click StageManager load_testStage");
        Assert.StartsWith("STAGE    0 | X 5 |", Status);
        // Going back a stage and loading the test stage, shown as stage 0, leave the recorded
        // highest stage at 3.
        Assert.Equal(3, StageManager.Instance.maxstagenum);
        Assert.Single(GameManager.Instance._lst_Trigger);
    }

    [Fact]
    public void Stage_blocks_do_their_part()
    {
        Do("hit ball key");
        Assert.False(Find("key").activeSelf || Find("block_break").activeSelf);
        Assert.True(Find("key_effect").activeSelf);
        Assert.Equal(1, Count("sound: snd_key plays"));
        // The key effect stays on right after the hit and is off once 3.1 s have passed.
        Do("wait 3.1");
        Assert.False(Find("key_effect").activeSelf);

        GoTo(2);
        Do("stay ball lev");
        // One stay on the lev block leaves the ball with an upward speed of 0.1.
        Assert.Equal(0.1f, Find("ball").GetComponent<Rigidbody2D>().velocity.y, 3);

        GoTo(3);
        Do("wait 0.5");
        Assert.InRange(Find("moveblock").transform.localPosition.x, 0.4f, 0.6f);

        GoTo(4);
        Do("wait 1");
        // localEulerAngles wraps z into 0 to 360, so a turn either way passes unless it is exactly
        // 0: -5 degrees reads as 355.
        Assert.True(Find("spin").transform.localEulerAngles.z > 0);

        GoTo(5);
        var rope = Find("rope").GetComponent<Rigidbody2D>();
        Do("wait 0.1");
        Assert.NotEqual(0f, rope.angularVelocity);

        GoTo(6);
        Do("enter ball warp");
        // Entering the warp moves the ball at once, with no wait.
        Assert.Equal("(2.00, 3.00, 0.00)", BallAt.ToString());
    }

    [Fact]
    public void Settings_and_quit_popups()
    {
        // Time.time is scaled time, so its standing still over a 1 s wait shows the settings popup
        // stops the clock; closing it sets timeScale to 1.2, not 1.
        float now = Time.time;
        Do("click UIManager onsetting", "wait 1");
        Assert.Equal(now, Time.time);
        Assert.Contains("is_popup 3 | popups: start,setting", Status);
        Do("click UIManager close_popup_setting");
        Assert.Equal(1.2f, Time.timeScale);
        Do("click UIManager quitaction");
        Assert.Contains("is_popup 4 | popups: start,quit", Status);
        Do("click UIManager close_popup_quit");
        Assert.Contains("is_popup 0 | popups: start |", Status);
        Do("click UIManager quitApp");
        Assert.True(Host.HasQuit);
    }

    [Fact]
    public void Sound_switches_are_kept_across_runs_and_mute_effects()
    {
        Do("click SoundManager bgm_switch", "click SoundManager se_switch", "click SoundManager playSound_click");
        Assert.Equal(1, Count("sound: bgm stops"));
        // With effects switched off the click sound prints nothing, and the music button fades to
        // half alpha.
        Assert.Equal(0, Count("snd_click"));
        Assert.Equal(0.5f, Find("bgm_btn").GetComponent<UnityEngine.UI.Image>().color.a);
        // Quitting saves both switches, so the next run starts with music silent and se_ison at
        // -1; switching effects on again brings the click back.
        Application.Quit();
        Start();
        Assert.Equal(0, Count("sound: bgm plays"));
        Assert.Equal(-1, SoundManager.Instance.se_ison);
        Do("click SoundManager se_switch", "click SoundManager playSound_click");
        Assert.Equal(1, Count("sound: snd_click plays"));
    }

    [Fact]
    public void Rewarded_video_adds_lives_and_goes_on()
    {
        // next_stage_UI is called directly before the video; 1.1 s after it, lives are 5 plus a
        // reward of 2 to 5, play is at stage 2 and no popup is up.
        UIManager.Instance.next_stage_UI();
        Do("click SCR_Admob showVideoAd");
        Assert.Equal(1, Count("rewarded video ca-app-pub-0000000000000000/0000000002 shown"));
        Do("wait 1.1");
        Assert.InRange(GameManager.Instance.life, 7, 10);
        Assert.StartsWith("STAGE    2 |", Status);
        Assert.Equal(0, UIManager.Instance.is_popup);

        // Life 1 minus the bottom hit leaves 0, so the 2 to 5 range checked afterwards is one
        // reward alone.
        GameManager.Instance.life = 1;
        Do("hit ball frame_bottom", "click SCR_Admob showVideoAd");
        Assert.Equal(2, Count("rewarded video ca-app-pub-0000000000000000/0000000002 requested, loaded"));
        Do("click SCR_Admob showVideoAd", "wait 2.1");
        Assert.Contains("is_popup 0 | popups: start | ball (-2.00", Status);
        Assert.InRange(GameManager.Instance.life, 2, 5);

        // After a load that is not filled, the next press loads again, and one view rewards once.
        int life = GameManager.Instance.life;
        MobileAds.NoFill = true;
        Do("click SCR_Admob showVideoAd", "wait 0.1");
        MobileAds.NoFill = false;
        // A gain of 2 to 5, not up to 10, shows the two quick presses paid one reward.
        Do("click SCR_Admob showVideoAd", "click SCR_Admob showVideoAd", "wait 1.1");
        Assert.Equal(3, Count("/0000000002 requested, loaded"));
        Assert.InRange(GameManager.Instance.life - life, 2, 5);
    }

    [Fact]
    public void Interstitial_is_shown_then_requested_again()
    {
        Do("click SCR_Admob ShowInterstitialAd");
        Assert.Equal(1, Count("interstitial ca-app-pub-0000000000000000/0000000001 shown"));
        Assert.Equal(2, Count("interstitial ca-app-pub-0000000000000000/0000000001 requested, loaded"));
        // The first press below shows the ad loaded after the earlier show, then asks again with
        // no fill; the second finds nothing loaded and only asks again, so shown stays at 2 and
        // two no-fill requests are printed.
        MobileAds.NoFill = true;
        Do("click SCR_Admob ShowInterstitialAd", "click SCR_Admob ShowInterstitialAd");
        Assert.Equal(2, Count("/0000000001 shown"));
        Assert.Equal(2, Count("/0000000001 requested, no fill"));
    }

    [Fact]
    public void Purchases_are_declined_unless_a_test_approves_them()
    {
        Do("click InAppPurchaser purchase_noads", "click InAppPurchaser purchase_donation", "click InAppPurchaser purchase_100balls");
        Assert.Equal(3, Count("declined, unpaid"));
        Assert.Equal(0, InAppPurchaser.Instance.isSponsor);
        Assert.Equal(5, GameManager.Instance.life);

        // Each approval lets only the next purchase through, so every paid purchase needs its own
        // call; 100balls adds 100 to the 5 lives.
        UnityPurchasing.ApproveNextPurchase();
        Do("click InAppPurchaser purchase_100balls");
        Assert.Equal(105, GameManager.Instance.life);
        UnityPurchasing.ApproveNextPurchase();
        Do("click InAppPurchaser purchase_noads");
        Assert.Equal(1, PlayerPrefs.GetInt("isSponsor"));
        Assert.False(Find("sponsor_setting").activeSelf || Find("sponsor_retry_adicon").activeSelf);
        Start();
        Assert.Equal(1, InAppPurchaser.Instance.isSponsor);
        Assert.False(Find("sponsor_setting").activeSelf);
    }

    [Fact]
    public void Cloud_save_writes_prefs_and_the_saved_game()
    {
        Do("hit ball frame_bottom", "wait 0.1");
        var slot = Path.Combine(Host.DataFolder, "savedgames", "game_save_data");
        // The slot holds life, highest stage and sponsor flag as JSON, written within 0.1 s of the
        // hit, and prefs hold the same life.
        Assert.Equal("{\"life\":4,\"maxstage\":1,\"isSponsor\":0}", File.ReadAllText(slot));
        Assert.Equal(4, PlayerPrefs.GetInt("life"));
    }

    [Fact]
    public void Cloud_load_restores_a_saved_game_on_a_new_phone_and_keeps_it()
    {
        GoTo(4);
        GameManager.Instance.life = 8;
        // Local_Clean after the cloud save, then a restart, gives a fresh run at stage 1 with 5
        // lives, so stage 4 and 8 lives after GPGS_Load come from the saved game; a further Start
        // keeping them shows the load stored them locally.
        Do("click SCR_CloudManager GPGS_Save", "wait 0.1", "click SCR_CloudManager Local_Clean");
        Application.Quit();
        Start();
        Assert.StartsWith("STAGE    1 | X 5 | is_popup 0 | popups: start", Status);
        Do("click SCR_CloudManager GPGS_Load", "wait 0.1");
        Assert.StartsWith("STAGE    4 | X 8 | is_popup 0 | popups: none", Status);
        Start();
        Assert.StartsWith("STAGE    4 | X 8 |", Status);

        // A saved game that fails to open, to save or to load, does not hold back the next load.
        PlayGamesPlatform.InitializeInstance(new PlayGamesClientConfiguration.Builder().Build());
        Do("click SCR_CloudManager GPGS_Save", "wait 0.1", "click SCR_CloudManager GPGS_Load", "wait 0.1");
        Assert.Equal(2, Count("warning: Error opening Saved Game"));
        // After InitiatePlayGames the load goes through; 37 bytes is the length of
        // {"life":8,"maxstage":4,"isSponsor":0}, the record saved above in the format checked by
        // the cloud save test.
        SCR_GPGS.Instance.InitiatePlayGames();
        Do("click SCR_CloudManager GPGS_Load", "wait 0.1");
        Assert.Equal(1, Count("saved game game_save_data read (37 bytes)"));
    }

    [Fact]
    public void Achievements_are_reported_once_under_their_ids_and_shown()
    {
        // The second unlock of the same achievement prints no second report.
        Do("click SCR_GPGS unlockachievement_single powerman", "click SCR_GPGS unlockachievement_single powerman");
        Assert.Equal(1, Count("achievement " + GPGSIds.achievement_powerman + " reported"));
        Do("click SCR_GPGS postleaderboard", "click SCR_GPGS showachievement", "click SCR_GPGS showleaderboard");
        // The shown lists give each reported achievement at 100, and the leaderboard the best
        // stage, 1.
        Assert.Equal(1, Count($"achievements shown: {GPGSIds.achievement_login} 100, {GPGSIds.achievement_powerman} 100"));
        Assert.Equal(1, Count($"leaderboard shown: {GPGSIds.leaderboard_beststage} 1"));
    }

    [Fact]
    public void Links_open_their_pages()
    {
        // go_allpower also reports the powerman achievement, once.
        Do("click UIManager go_market", "click UIManager go_allpower", "click UIManager go_cafe");
        Assert.Equal(1, Count("url: https://play.google.com/store/apps/details?id=com.Draneza.RollyourBall"));
        Assert.Equal(1, Count("url: https://play.google.com/store/apps/details?id=com.draneza.ap"));
        Assert.Equal(1, Count("url: http://community.example/cafe"));
        Assert.Equal(1, Count("achievement " + GPGSIds.achievement_powerman + " reported"));
    }
}
