/*
 * Drives the game's popups and stage navigation from a single persistent instance that survives
 * scene loads. The is_popup field records which popup is open: each show method sets it, each
 * close method resets it to 0, and Update reads it to decide what the Android back key should do.
 * A backkey flag plus the checkBackKey coroutine make a held key act only once per half second of
 * game time. The next and previous stage buttons call GameManager and StageManager to rebuild the
 * stage, and going forward may also show an interstitial ad or unlock an achievement.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    #region 싱글톤
    /// <summary>
    /// Assigned by the first UIManager to run Awake; any later copy destroys itself before touching
    /// it.
    /// </summary>
    public static UIManager instance = null;
    public static UIManager Instance
    {
        get
        {
            return instance;
        }
    }
    #endregion 싱글톤

    public Text count_coin = null;
    public Text Stage_num = null;

    public GameObject obj_stage_popup = null;
    public GameObject obj_gameover_popup = null;
    public GameObject obj_setting_popup = null;
    public GameObject obj_ending_popup = null;
    public GameObject obj_starting_popup = null;
    public GameObject obj_quit_popup = null;

    public int is_popup = 0; // 0:normal 1: stageresult 2: gameover 3. setting 4.quit 99.ending
    /// <summary>
    /// Input.GetKey stays true on every frame the key is held, so this flag is set to 1 to block
    /// repeat handling until checkBackKey clears it.
    /// </summary>
    public int backkey = 0;

    public GameObject sponsor_UI_inSetting = null;
    public GameObject sponsor_UI_inSuccess = null;
    public GameObject sponsor_UI_inRetry = null;
    public GameObject sponsor_UI_inSuccess_adicon = null;
    public GameObject sponsor_UI_inRetry_adicon = null;


    private void Awake()
    {
        if (instance)
        {
            DestroyImmediate(this.gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(this.gameObject);
        // Height is derived from width for a 16:9 portrait screen, e.g. a width of 1080 gives 1080
        // * 16 / 9 = 1920, in full screen.
        Screen.SetResolution(Screen.width, Screen.width * 16 / 9, true);
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // The starting popup does not change is_popup, which stays 0, so a back press while it is
        // shown opens the quit popup rather than closing it.
        obj_starting_popup.SetActive(true);
    }


	void Update() 
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKey(KeyCode.Escape) && backkey == 0)
            {
                if (is_popup == 0)
                {
                    backkey = 1;
                    quitaction();
                }
                else if (is_popup == 3)
                {
                    backkey = 1;
                    close_popup_setting();
                }
                else if (is_popup == 1 || is_popup == 2)
                {
                    backkey = 1;
                    close_popup_result();
                }
                else if (is_popup == 4)
                {
                    backkey = 1;
                    close_popup_quit();
                }
                else if (is_popup == 99)
                {
                    backkey = 1;
                    quitApp();
                }
                // Started on every accepted press, including an is_popup value that matches no
                // branch, so the flag is always cleared again.
                StartCoroutine("checkBackKey");
            }
        }
	}

    IEnumerator checkBackKey()
    {
        // WaitForSeconds uses scaled time, so at the 1.2 time scale set elsewhere this lasts about
        // 0.42 real seconds.
        yield return new WaitForSeconds(0.5f);
        backkey = 0;
    }

    public void close_popup_quit()
    {
        obj_quit_popup.SetActive(false);
        is_popup = 0;
    }

    public void close_popup_setting()
    {
        // Restores play at 1.2 rather than 1, undoing the 0 set by onsetting.
        Time.timeScale = 1.2f;
        obj_setting_popup.SetActive(false);
        is_popup = 0;
    }

    public void close_popup_result()
    {
        obj_stage_popup.SetActive(false);
        obj_gameover_popup.SetActive(false);
        is_popup = 0;
    }

    public void close_popup_start()
    {
        obj_starting_popup.SetActive(false);
        is_popup = 0;
    }

    public void refresh_coin_txt()
    {
        // Shows GameManager's life value, e.g. a life of 5 displays "X 5".
        count_coin.text = "X " + GameManager.Instance.life.ToString();
    }

    public void go_next_btn()
    {
        close_popup_result();
        GameManager.Instance.is_success = false;
        GameManager.Instance.f_Clean_success_effect();
        StageManager.Instance.stagenum++;
        StageManager.Instance.DestroyDungeon();
        StageManager.Instance.MakeStage_tmp();
        // Ads appear only on stages that are multiples of 3 above 10, e.g. 12, 15 and 18 but not
        // 9, and never when isSponsor is 1.
        GameManager.Instance.load_trigger();

        // Admob Interstitial Ad
        if(StageManager.Instance.stagenum % 3 == 0 && StageManager.Instance.stagenum > 10 && InAppPurchaser.instance.isSponsor != 1){
            SCR_Admob.Instance.ShowInterstitialAd();
        }

        // GPGS achievement
        if(StageManager.Instance.stagenum == 2){
            SCR_GPGS.Instance.unlockachievement_single("welcome");
        }else if(StageManager.Instance.stagenum == 50){
            SCR_GPGS.Instance.unlockachievement_single("beginner_level");
        }else if(StageManager.Instance.stagenum == 100){
            SCR_GPGS.Instance.unlockachievement_single("elementary_level");
        }
    }

    public void go_prev_btn()
    {
        // Unlike go_next_btn, this leaves the result popup and is_popup as they are and makes no
        // ad or achievement checks.
        refresh_coin_txt();
        GameManager.Instance.is_success = false;
        GameManager.Instance.f_Clean_success_effect();
        StageManager.Instance.stagenum--;
        StageManager.Instance.DestroyDungeon();
        StageManager.Instance.MakeStage_tmp();
        GameManager.Instance.load_trigger();
    }

    public void next_stage_UI()
    {
        obj_stage_popup.SetActive(true);
        is_popup = 1;
    }

    public void gameover()
    {
        obj_gameover_popup.SetActive(true);
        is_popup = 2;
    }

    public void onsetting()
    {
        // A time scale of 0 freezes everything driven by scaled time while settings are open.
        Time.timeScale = 0f;
        obj_setting_popup.SetActive(true);
        is_popup = 3;
    }

    public void quitaction()
    {
        obj_quit_popup.SetActive(true);
        is_popup = 4;
    }

    public void ending()
    {
        obj_ending_popup.SetActive(true);
        // Code 99 makes the next back press quit the app.
        is_popup = 99;
    }

    public void go_market()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.Draneza.RollyourBall");
    }

    public void go_allpower()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.draneza.ap");
        SCR_GPGS.Instance.unlockachievement_single("powerman");
    }

    public void go_cafe()
    {
        Application.OpenURL("http://community.example/cafe");
    }

    public void sponsor_UI_setting()
    {
        Debug.Log("isSponsor? " + InAppPurchaser.Instance.isSponsor);
        // Only the values 1 and 0 are handled; any other value leaves all five objects as they
        // are.
        if(InAppPurchaser.Instance.isSponsor == 1){
            sponsor_UI_inSetting.SetActive(false);
            sponsor_UI_inSuccess.SetActive(false);
            sponsor_UI_inRetry.SetActive(false);
            sponsor_UI_inSuccess_adicon.SetActive(false);
            sponsor_UI_inRetry_adicon.SetActive(false);
        }else if(InAppPurchaser.Instance.isSponsor == 0){
            sponsor_UI_inSetting.SetActive(true);
            sponsor_UI_inSuccess.SetActive(true);
            sponsor_UI_inRetry.SetActive(true);
            sponsor_UI_inSuccess_adicon.SetActive(true);
            sponsor_UI_inRetry_adicon.SetActive(true);
        }
    }

    public void quitApp()
    {
        Application.Quit();
    }

}
