/*
 * Keeps the background music and sound-effect switches in a singleton that survives scene loads.
 * Each switch is mirrored in PlayerPrefs under bgm_ison or se_ison, and its button is dimmed to
 * half alpha while the switch is off. Each playSound method plays its clip only while effects are
 * on.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SoundManager : MonoBehaviour
{
    public static SoundManager instance = null;

    public static SoundManager Instance
    {
        get
        {
            return instance;
        }
    }

    public GameObject bgm;
    public GameObject bgm_btn;
    public GameObject se_btn;

    public GameObject snd_click;
    public GameObject snd_plus;
    public GameObject snd_minus;
    public GameObject snd_success;
    public GameObject snd_key;

    public int bgm_ison = 1;
    public int se_ison = 1;


    void Awake()
    {
        if (instance)
        {

            DestroyImmediate(gameObject);
            return;
        }
        instance = this;

        DontDestroyOnLoad(gameObject);

    }



    // Start is called before the first frame update
    public void Start()
    {

        // GetInt returns 0 for a missing key, and the controllers below treat 0 as a first run and
        // turn it into 1, meaning on.
        bgm_ison = PlayerPrefs.GetInt("bgm_ison");
        se_ison = PlayerPrefs.GetInt("se_ison");
        bgm_controller();
        se_controller();

    }

    public void bgm_controller()
    {
        // Only 0 counts as unset. The off value is -1, so it passes this check and stays off.
        if (PlayerPrefs.GetInt("bgm_ison") == 0)
        {

            PlayerPrefs.SetInt("bgm_ison", 1);
            bgm_ison = PlayerPrefs.GetInt("bgm_ison");

        }


        // Any value other than 1 stops the music and dims the button.
        if (bgm_ison == 1)
        {
            bgm.GetComponent<AudioSource>().Play();
            bgm_btn.GetComponent<Image>().color = new Color(1, 1, 1, 1f); //see
        }
        else
        {
            bgm.GetComponent<AudioSource>().Stop();
            bgm_btn.GetComponent<Image>().color = new Color(1, 1, 1, 0.5f); //blur
        }

        PlayerPrefs.SetInt("bgm_ison", bgm_ison);



    }

    public void bgm_switch()
    {
        // Multiplying by -1 flips 1 to -1 and back. Off is therefore stored as -1 and never as 0,
        // which bgm_controller would reset to on.
        bgm_ison *= -1;
        bgm_controller();
        PlayerPrefs.SetInt("bgm_ison", bgm_ison);

    }

    //effect_sound controller
    public void se_controller()
    {
        if (PlayerPrefs.GetInt("se_ison") == 0)
        {

            PlayerPrefs.SetInt("se_ison", 1);
            se_ison = PlayerPrefs.GetInt("se_ison");

        }


        // Effects have no audio source to start or stop here, so only the button tint changes.
        // Playback is gated in each playSound method.
        if (se_ison == 1)
        {
            se_btn.GetComponent<Image>().color = new Color(1, 1, 1, 1f); //see
        }
        else
        {
            se_btn.GetComponent<Image>().color = new Color(1, 1, 1, 0.5f); //blur
        }
        PlayerPrefs.SetInt("se_ison", se_ison);

    }


    public void se_switch()
    {
        se_ison *= -1;
        se_controller();
        PlayerPrefs.SetInt("se_ison", se_ison);

    }


    public void playSound_click()
    {
        // se_ison gates all five effect clips alike, so -1 mutes every one of them.
        if (se_ison == 1)
        {
            snd_click.GetComponent<AudioSource>().Play();
        }
    }

    public void playSound_success()
    {
        if (se_ison == 1)
        {
            snd_success.GetComponent<AudioSource>().Play();
        }
    }

    public void playSound_plus()
    {
        if (se_ison == 1)
        {
            snd_plus.GetComponent<AudioSource>().Play();
        }

    }

    public void playSound_minus()
    {
        if (se_ison == 1)
        {
            snd_minus.GetComponent<AudioSource>().Play();
        }
    }

    public void playSound_key()
    {
        if (se_ison == 1)
        {
            snd_key.GetComponent<AudioSource>().Play();
        }
    }










}
