/*
 * Holds the game state that the other scripts share: the life count, the pooled objects and the
 * effect prefabs. One instance survives scene loads and is reached through Instance. Start sets up
 * the cloud login and loads the stage, then collects the trigger objects and restores lives from
 * PlayerPrefs. Each change to life is written to PlayerPrefs, refreshes the UI text and requests a
 * cloud save. Element 0 of _lst_Pool is treated as the ball by the reset and effect methods.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    #region Singleton

    /// <summary>
    /// Set by the first Awake to run, so Instance returns null until then.
    /// </summary>
    public static GameManager instance = null;
    public static GameManager Instance
    {
        get
        {
            return instance;
        }
    }

    private void Awake()
    {
        // A later copy, such as one from reloading the scene that holds this object, is destroyed
        // at once, so only the first copy keeps state.
        if (instance)
        {
            DestroyImmediate(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }
    #endregion

    public bool is_success;
    public GameObject dead_effect;
    public GameObject effect_success;

    public int life = 5;

    /// <summary>
    /// Element 0 is used as the ball, and load_trigger copies the objects tagged "trigger" into
    /// _lst_Trigger.
    /// </summary>
    public List<GameObject> _lst_Pool = new List<GameObject>();
    public List<GameObject> _lst_Trigger = new List<GameObject>();

    // Start is called before the first frame update
    void Start()
    {
        SCR_GPGS.Instance.InitiatePlayGames();
        SCR_GPGS.Instance.pgs_login();

        StageManager.Instance.load_stagenum();
        StageManager.Instance.MakeStage_tmp();
        // load_trigger scans _lst_Pool, so the pool has to be filled by this point.
        load_trigger();
        load_life();
    }

    public void load_life()
    {
        // On the first run the key is absent, so 5 lives are stored; later runs read the saved
        // value, which may be 0 or below after a game over.
        if (PlayerPrefs.HasKey("life") == false)
        {
            life = 5;
            PlayerPrefs.SetInt("life", life);
            PlayerPrefs.Save();
        }
        else
        {
            life = PlayerPrefs.GetInt("life");
        }

        UIManager.Instance.refresh_coin_txt();

        if(life <= 0)
        {
            UIManager.Instance.gameover();
        }
    }

    public void load_trigger()
    {
        if (_lst_Pool[0] != null)
        {
            // The list is not cleared first, so each call appends the matching objects again.
            for (int i = 0; i < _lst_Pool.Count; i++)
            {
                if (_lst_Pool[i].tag == "trigger")
                {
                    _lst_Trigger.Add(_lst_Pool[i]);
                }
            }
        }
        else
        {
            Debug.LogWarning("CANT_LOAD_TRIGGER");
        }
    }

    public void f_life_minus()
    {
        // Nothing changes while a popup is open (is_popup not 0), but the cloud save below still
        // runs.
        if (UIManager.Instance.is_popup == 0)
        {
            // Example: 3 lives drop to 2 and the ball is reset; 1 life drops to 0, which opens the
            // game over and leaves the ball where it is.
            if (life > 1)
            {

                life--;
                PlayerPrefs.SetInt("life", life);
                PlayerPrefs.Save();
                SoundManager.Instance.playSound_minus();
                UIManager.Instance.refresh_coin_txt();

                playdeadeffect();
                f_ball_reset();
            }
            else
            {
                life--;
                PlayerPrefs.SetInt("life", life);
                PlayerPrefs.Save();
                SoundManager.Instance.playSound_minus();
                UIManager.Instance.gameover();
                UIManager.Instance.refresh_coin_txt();
            }
        }
        SCR_CloudManager.Instance.GPGS_Save();
    }

    public void f_life_plus()
    {
        life++;
        PlayerPrefs.SetInt("life", life);
        PlayerPrefs.Save();
        SoundManager.Instance.playSound_plus();
        UIManager.Instance.refresh_coin_txt();
        SCR_CloudManager.Instance.GPGS_Save();
    }

    public void f_life_plus_ads()
    {
        // Random.Range with ints excludes the upper bound, so tmp is 1 to 10: 1 gives 2 lives
        // (10%), 2 to 5 give 3 (40%), 6 to 8 give 4 (30%), 9 and 10 give 5 (20%).
        int tmp = Random.Range(1, 11);
        Debug.Log(tmp);

        if(tmp <= 1)
        {
            tmp = 2;
        }
        else if(tmp > 1 && tmp <= 5)
        {
            tmp = 3;
        }
        else if (tmp > 5 && tmp <= 8)
        {
            tmp = 4;
        }
        else if (tmp > 8 && tmp <= 10)
        {
            tmp = 5;
        }

        life = life + tmp;
        PlayerPrefs.SetInt("life", life);
        PlayerPrefs.Save();
        SoundManager.Instance.playSound_plus();
        UIManager.Instance.refresh_coin_txt();

        SCR_CloudManager.Instance.GPGS_Save();
    }


    public void f_ball_reset()
    {
        // Clearing the velocity stops the ball from keeping its motion after it is placed at the
        // stage's start point.
        _lst_Pool[0].transform.position = StageManager.Instance.ball_pos_set;
        _lst_Pool[0].GetComponent<Rigidbody2D>().velocity = new Vector3(0, 0, 0);
        // Invoke finds the method by name, so renaming ball_ready_1s breaks the delayed
        // reactivation.
        Invoke("ball_ready_1s", 1f);
    }

    public void ball_ready_1s()
    {
        _lst_Pool[0].gameObject.SetActive(true);
    }

    public void playdeadeffect()
    {
        // The ball's position is read before f_ball_reset moves it, which is why f_life_minus
        // calls this first.
        GameObject clone1 = Instantiate(dead_effect, _lst_Pool[0].transform.position, Quaternion.identity);
        clone1.name = "dead_effect";

        // When the cleanup fires it destroys every object tagged "effect", not just this clone.
        Invoke("f_Clean_dead_effect", 2f);
    }

    public void f_Clean_success_effect()
    {
        if (effect_success != null)
        {
            // Once destroyed, Unity treats the field as null, so later calls do nothing.
            Destroy(effect_success);
        }
    }

    public void f_Clean_dead_effect()
    {
        GameObject[] deleteObj = GameObject.FindGameObjectsWithTag("effect");

        foreach (GameObject dObj in deleteObj)
        {
            Destroy(dObj);
        }
    }
}
