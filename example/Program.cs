// The engine's part, played by a short program: it builds the scene and the stage prefabs the game's
// scripts expect (as the editor would), loads the scene, then turns typed commands into frames, keys,
// button clicks and contacts, and prints one status line after each. It decides nothing of the game.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

public static class GameScene
{
    /// <summary>The last placeholder stage, and the game's limitstagenum.</summary>
    public const int LastStage = 101;
    static readonly string[] popups = { "start", "result", "gameover", "setting", "quit", "ending" };

    public static void Build()
    {
        var ui = Make("UIManager").AddComponent<UIManager>();
        ui.count_coin = Make("lives_text").AddComponent<Text>();
        ui.Stage_num = Make("stage_text").AddComponent<Text>();
        var popup = popups.ToDictionary(p => p, p => Make("popup_" + p));
        foreach (var p in popup.Values) p.SetActive(false);
        (ui.obj_starting_popup, ui.obj_stage_popup, ui.obj_gameover_popup) = (popup["start"], popup["result"], popup["gameover"]);
        (ui.obj_setting_popup, ui.obj_quit_popup, ui.obj_ending_popup) = (popup["setting"], popup["quit"], popup["ending"]);
        ui.sponsor_UI_inSetting = Make("sponsor_setting");
        ui.sponsor_UI_inSuccess = Make("sponsor_success");
        ui.sponsor_UI_inRetry = Make("sponsor_retry");
        ui.sponsor_UI_inSuccess_adicon = Make("sponsor_success_adicon");
        ui.sponsor_UI_inRetry_adicon = Make("sponsor_retry_adicon");

        var sound = Make("SoundManager").AddComponent<SoundManager>();
        GameObject Speaker(string name) { var o = Make(name); o.AddComponent<AudioSource>(); return o; }
        (sound.bgm, sound.snd_click, sound.snd_plus) = (Speaker("bgm"), Speaker("snd_click"), Speaker("snd_plus"));
        (sound.snd_minus, sound.snd_success, sound.snd_key) = (Speaker("snd_minus"), Speaker("snd_success"), Speaker("snd_key"));
        sound.bgm_btn = Make("bgm_btn");
        sound.bgm_btn.AddComponent<Image>();
        sound.se_btn = Make("se_btn");
        sound.se_btn.AddComponent<Image>();

        Make("GameManager").AddComponent<GameManager>().dead_effect = Host.MakePrefab(Make("dead_effect", tag: "effect"));
        Make("StageManager").AddComponent<StageManager>().limitstagenum = LastStage;
        Make("SCR_GPGS").AddComponent<SCR_GPGS>();
        var ads = Make("SCR_Admob").AddComponent<SCR_Admob>();
        (ads.android_interstitial_id, ads.android_reward_id) = ("ca-app-pub-0000000000000000/0000000001", "ca-app-pub-0000000000000000/0000000002");
        (ads.ios_interstitial_id, ads.ios_reward_id) = ("ca-app-pub-0000000000000000/0000000003", "ca-app-pub-0000000000000000/0000000004");
        Make("InAppPurchaser").AddComponent<InAppPurchaser>();
        Make("SCR_CloudManager").AddComponent<SCR_CloudManager>();
        Make("btn", tag: "btn").AddComponent<SCR_BTN>();

        var success = Host.MakePrefab(Make("effect_success"));
        for (int n = 0; n <= LastStage; n++) Host.RegisterPrefab("Stage/map_" + n, Stage(n, success));
    }

    static GameObject Make(string name, Transform parent = null, string tag = "Untagged", float x = 0, float y = 0, bool collider = false)
    {
        var o = new GameObject(name) { tag = tag };
        o.transform.parent = parent;
        o.transform.localPosition = new Vector3(x, y);
        if (collider) o.AddComponent<Collider2D>();
        return o;
    }

    /// <summary>A plain layout (the ball first, a trigger, its zone, a goal, the bottom frame), with
    /// one kind of block on each of stages 1 to 6.</summary>
    static GameObject Stage(int n, GameObject success)
    {
        var t = Make("map_" + n).transform;
        var ball = Make("ball", t, "ball", -2, 0, true);
        ball.AddComponent<Rigidbody2D>();
        ball.AddComponent<SCR_ball>();

        var trigger = Make("trigger", t, "trigger", -3, 0).AddComponent<SCR_trigger>();
        trigger.dir1 = Make("dir1", trigger.transform, x: -1);
        var plunger = Make("plunger", trigger.transform, x: 0.5f).transform;
        Make("trigger_tip", plunger, "trigger_tip", 0.5f, 0, true).transform.localScale = new Vector3(0.5f, 1, 1);
        Make("trigger_head", plunger, "trigger_head", 0.6f, 0, true);
        trigger.dir2 = Make("dir2", trigger.transform, x: 1);

        Make("trigger_off", t, "trigger_off", -2, 0, true);
        Make("goal", t, x: 3, collider: true).AddComponent<SCR_Goal>().effect_success = success;
        Make("frame_bottom", t, y: -5, collider: true).AddComponent<SCR_frame_bottom>();

        switch (n)
        {
            case 1:
                var key = Make("key", t, x: 1, y: 2, collider: true).AddComponent<SCR_block_break_key>();
                key.block_break = Make("block_break", t, x: 2, collider: true);
                key.key_effect = Make("key_effect", t, x: 1, y: 2);
                key.key_effect.SetActive(false);
                break;
            case 2:
                Make("lev", t, x: 0, y: -1, collider: true).AddComponent<SCR_block_lev>();
                break;
            case 3:
                var move = Make("move", t, y: 1).AddComponent<SCR_block_move>();
                move.dot1 = Make("dot1", move.transform);
                move.dot2 = Make("dot2", move.transform, x: 2);
                move.moveblock = Make("moveblock", move.transform, collider: true);
                break;
            case 4:
                var spin = Make("spin", t, x: 1, collider: true);
                spin.AddComponent<SCR_block_spin_auto>().rigid2d = spin.AddComponent<Rigidbody2D>();
                break;
            case 5:
                var swing = Make("swing", t, y: 3).AddComponent<SCR_block_swing>();
                swing.swingRope = Make("rope", swing.transform, collider: true);
                swing.swingRope.AddComponent<Rigidbody2D>();
                break;
            case 6:
                Make("warp", t, x: 1, collider: true).AddComponent<SCR_block_warp>().obj_output = Make("warp_out", t, x: 2, y: 3);
                break;
        }
        return t.gameObject;
    }

    /// <summary>What the screen shows: texts, is_popup, the open popups, and the ball.</summary>
    public static string Status()
    {
        var ui = UIManager.Instance;
        var open = popups.Where(p => Host.Find("popup_" + p).activeSelf).ToList();
        var ball = Host.Find("ball");
        string shown = ball == null ? "no ball" : !ball.activeInHierarchy ? "ball hidden"
            : $"ball {ball.transform.position} v {ball.GetComponent<Rigidbody2D>().velocity}";
        return $"{ui.Stage_num.text} | {ui.count_coin.text} | is_popup {ui.is_popup} | popups: {(open.Any() ? string.Join(",", open) : "none")} | {shown}";
    }
}

public static class Program
{
    /// <summary>Runs one command; null when done, else the line that says why it was not.</summary>
    public static string Command(string line)
    {
        var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        GameObject Named(int i) => Host.Find(w[i]);
        switch (w[0])
        {
            case "wait" when w.Length == 2 && float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
                Host.Run(seconds);
                return null;
            case "press" or "release" when w.Length == 2:
                if (!Enum.TryParse<KeyCode>(w[1], true, out _)) return "unknown key: " + w[1];
                if (w[0] == "press") Host.Press(w[1]); else Host.Release(w[1]);
                return null;
            case "click" when w.Length == 3 || w.Length == 4:
                if (Named(1) == null) return "unknown object: " + w[1];
                return Host.Click(Named(1), w[2], w.Length == 4 ? w[3] : null) ? null : $"unknown method: {w[1]} has no {w[2]} taking {w.Length - 3} argument(s)";
            case "hit" or "enter" or "stay" or "exit" when w.Length == 3:
                if (Named(1) == null || Named(2) == null) return "unknown object: " + (Named(1) == null ? w[1] : w[2]);
                Host.Contact(w[0], Named(1), Named(2));
                return null;
        }
        return "unknown command: " + line;
    }

    /// <summary>The data folder for PlayerPrefs and the saved games: the first argument, else GAME_DATA,
    /// else ./savedata.</summary>
    public static void Main(string[] args)
    {
        Host.Reset(args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_DATA") ?? "savedata", Environment.TickCount);
        GameScene.Build();
        Host.LoadScene();
        Host.Run(Host.FrameTime);
        Console.WriteLine(GameScene.Status());
        for (string line; !Host.HasQuit && (line = Console.ReadLine()) != null;)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine(Command(line) ?? GameScene.Status());
        }
        if (!Host.HasQuit) Application.Quit();
    }
}
