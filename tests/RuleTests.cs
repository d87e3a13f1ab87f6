/*
 * Checks the game's rules by driving a freshly started scene. Each test sets singleton fields
 * directly, sends text commands through Do, and asserts on the log through Count or on the
 * one-line summary in Status. Because Dispose fails any test whose log holds a line starting with
 * "exception", the error paths checked here must be logged as plain messages.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.StandIn;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests : SceneTest
{
    [Fact]
    public void Lives_at_two_reset_the_ball_at_one_end_the_game_and_none_are_lost_under_a_popup()
    {
        GameManager.Instance.life = 2;
        // The 1.1 second wait lets the ball reset after losing a life, so Status shows X 1 with
        // the ball back in place.
        Do("hit ball frame_bottom", "wait 1.1");
        Assert.Contains("X 1 | is_popup 0 | popups: start | ball (-2.00", Status);
        Do("hit ball frame_bottom");
        // Losing the last life opens the game-over popup (is_popup 2) and hides the ball.
        Assert.Contains("X 0 | is_popup 2 | popups: start,gameover | ball hidden", Status);
        // Called while the popup is open, this must leave the life count at 0 rather than going
        // negative.
        GameManager.Instance.f_life_minus();
        Assert.Equal(0, GameManager.Instance.life);
        // A fresh Start reads the same data folder, so the saved count of 0 brings the run back to
        // the game-over popup.
        Start();
        Assert.Contains("X 0 | is_popup 2 |", Status);
    }

    [Fact]
    public void Ad_reward_adds_two_to_five_lives()
    {
        var added = new HashSet<int>();
        // With 40 draws, the chance that one of the four values never appears is about 4·0.75^40,
        // near 0.00004. The set comparison also fails on any value outside 2 to 5.
        for (int i = 0; i < 40; i++)
        {
            int before = GameManager.Instance.life;
            GameManager.Instance.f_life_plus_ads();
            added.Add(GameManager.Instance.life - before);
        }
        Assert.Equal(new HashSet<int> { 2, 3, 4, 5 }, added);
    }

    [Fact]
    public void Interstitial_on_every_third_stage_past_10_for_non_sponsors()
    {
        // Stage 9 is not past 10 and 11 is not a multiple of 3, so only stage 12 shows an ad.
        foreach (int stage in new[] { 9, 11, 12 }) GoTo(stage);
        Assert.Equal(1, Count("interstitial ca-app-pub-0000000000000000/0000000001 shown"));
        InAppPurchaser.Instance.isSponsor = 1;
        // Stage 15 would qualify, so the unchanged count of 1 shows that sponsors are skipped.
        GoTo(15);
        Assert.Equal(1, Count("interstitial ca-app-pub-0000000000000000/0000000001 shown"));
    }

    [Fact]
    public void Stage_achievements_at_2_50_and_100_each_once()
    {
        // The repeated visit to stage 2 and the near misses at 49 and 51 must not report anything
        // again.
        foreach (int stage in new[] { 2, 2, 49, 50, 51, 100 }) GoTo(stage);
        Assert.Equal(1, Count("achievement " + GPGSIds.achievement_welcome + " reported"));
        Assert.Equal(1, Count("achievement " + GPGSIds.achievement_beginner_level + " reported"));
        Assert.Equal(1, Count("achievement " + GPGSIds.achievement_elementary_level + " reported"));
        Assert.Equal(1, Count($"score 2 on {GPGSIds.leaderboard_beststage}"));
    }

    [Fact]
    public void Sponsor_UI_hidden_for_1_shown_for_0_left_for_other_values()
    {
        InAppPurchaser.Instance.isSponsor = 1;
        UIManager.Instance.sponsor_UI_setting();
        Assert.False(Find("sponsor_success").activeSelf);
        // After 1 has hidden the panel, a value of 2 leaves it as it is, which is why it stays
        // hidden here.
        InAppPurchaser.Instance.isSponsor = 2;
        UIManager.Instance.sponsor_UI_setting();
        Assert.False(Find("sponsor_success").activeSelf);
        InAppPurchaser.Instance.isSponsor = 0;
        UIManager.Instance.sponsor_UI_setting();
        Assert.True(Find("sponsor_success").activeSelf);
    }

    [Fact]
    public void Back_key_per_popup_state_once_per_half_second_on_Android_only()
    {
        void Back(string then)
        {
            // The short wait checks the state while the key is still held. The 0.6 second wait
            // after release clears the half-second lockout before the next press.
            Do("press escape", "wait 0.02");
            Assert.Contains(then, Status);
            Do("release escape", "wait 0.6");
        }
        Back("is_popup 4 | popups: start,quit");
        Back("is_popup 0 | popups: start |");
        Do("click UIManager onsetting");
        Back("is_popup 0 | popups: start |");
        // Closing settings with back restores the play speed of 1.2.
        Assert.Equal(1.2f, Time.timeScale);
        Do("click UIManager gameover");
        Back("is_popup 0 | popups: start |");

        // Holding the key for 0.3 seconds must act only once, leaving the quit popup open.
        Do("press escape", "wait 0.3");
        Assert.Contains("is_popup 4", Status);
        Do("release escape", "wait 0.6");
        Host.Platform = RuntimePlatform.IPhonePlayer;
        // Off Android the press is ignored, so the quit popup stays open.
        Do("press escape", "wait 0.1");
        Assert.Contains("is_popup 4", Status);
    }

    [Fact]
    public void Every_effect_sound_plays_only_while_effects_are_on()
    {
        string[] sounds = { "playSound_click", "playSound_success", "playSound_plus", "playSound_minus", "playSound_key" };
        Do("click SoundManager se_switch");
        foreach (var sound in sounds) Do("click SoundManager " + sound);
        // Subtracting the background music lines leaves only effect sounds. The first switch turns
        // effects off, and the second turns them back on for all five.
        Assert.Equal(0, Count(" plays") - Count("bgm plays"));
        Do("click SoundManager se_switch");
        foreach (var sound in sounds) Do("click SoundManager " + sound);
        Assert.Equal(5, Count(" plays") - Count("bgm plays"));
    }

    [Fact]
    public void Signed_out_a_cloud_save_starts_a_login_and_a_load_waits_for_one()
    {
        Start(signInFails: true);
        // The save tries a sign-in, adding one failure to the log, and writes no file.
        Do("click SCR_CloudManager GPGS_Save", "wait 0.1");
        Assert.Equal(2, Count("play games: sign-in failed"));
        Assert.False(File.Exists(Path.Combine(Host.DataFolder, "savedgames", "game_save_data")));
        Do("click SCR_CloudManager GPGS_Load", "wait 0.1");
        // The load also tries one sign-in, then reads nothing.
        Assert.Equal(3, Count("play games: sign-in failed"));
        Assert.Equal(0, Count("saved game"));
    }

    [Fact]
    public void Cloud_load_with_no_saved_data_gives_the_defaults()
    {
        GameManager.Instance.life = 9;
        Do("click SCR_CloudManager GPGS_Load", "wait 0.1");
        // Reading an empty save resets life to 5 and the stage to 1, stores life in PlayerPrefs
        // and closes every popup.
        Assert.Equal(1, Count("saved game game_save_data read (0 bytes)"));
        Assert.Equal(5, GameManager.Instance.life);
        Assert.Equal(1, StageManager.Instance.stagenum);
        Assert.Equal(5, PlayerPrefs.GetInt("life"));
        Assert.Contains("popups: none", Status);
    }

    [Fact]
    public void Store_refuses_unknown_products_and_restores_only_on_Apple()
    {
        InAppPurchaser.Instance.BuyProductID("com.example.unknown");
        Assert.Equal(1, Count("Not purchasing product"));
        // This makes the next purchase succeed, which marks the player as a sponsor.
        UnityPurchasing.ApproveNextPurchase();
        Do("click InAppPurchaser purchase_donation");
        Assert.Equal(1, InAppPurchaser.Instance.isSponsor);
        Do("click InAppPurchaser RestorePurchase");
        Assert.Equal(1, Count("RestorePurchases FAIL. Not supported on this platform"));
        Host.Platform = RuntimePlatform.IPhonePlayer;
        Do("click InAppPurchaser RestorePurchase");
        // On Apple platforms the restore runs and reports that it found nothing.
        Assert.Equal(1, Count("store: restore finds no purchases"));
    }

    [Fact]
    public void A_sponsor_is_rewarded_without_an_ad()
    {
        InAppPurchaser.Instance.isSponsor = 1;
        Do("click UIManager gameover", "click SCR_Admob showVideoAd");
        Assert.Equal(0, Count("rewarded video ca-app-pub-0000000000000000/0000000002 shown"));
        // The reward of 2 to 5 lives, added to a starting count of 5, gives 7 to 10. The popup is
        // closed without showing an ad.
        Assert.InRange(GameManager.Instance.life, 7, 10);
        Assert.Equal(0, UIManager.Instance.is_popup);
    }
}
