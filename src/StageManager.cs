/*
 * Loads stage prefabs by number from Resources, tracks the current stage and the highest one
 * reached, and shares the spawned pieces with GameManager through its pools. DestroyDungeon clears
 * the previous stage before MakeStage_tmp builds the next. A new highest stage is saved to
 * PlayerPrefs and posted to the leaderboard.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class StageManager : MonoBehaviour
{


    public int stagenum; //현재 스테이지
    public int maxstagenum; //클리어 한 가장 높은 스테이지
    public int limitstagenum;

    public GameObject inst_obj_Parent;
    public Vector3 ball_pos_set;

    public static StageManager instance = null;

    public static StageManager Instance
    {
        get
        {
            return instance;
        }
        
    }

    public GameObject stage_prepabs; //사용할 스테이지 prepabs

    //void awake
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
    


    //스테이지를 만들어주는 클레스이다
    public void MakeStage_tmp()
    {
        //스테이지가 제한 이상이면 끝 화면으로 간다.
        if (stagenum >= limitstagenum)
        {
            UIManager.Instance.ending();

        }

        //stage 설정된 리스트 불러오자
        stage_prepabs = Instantiate(Resources.Load("Stage/map_" + stagenum)) as GameObject;

        // Stage 3, for example, loads Stage/map_3, and each child of the spawned root is added to
        // GameManager's pool.
        if (stage_prepabs != null)
        {
            UIManager.Instance.Stage_num.text = "STAGE    " + stagenum.ToString();

            for (int i = 0; i < stage_prepabs.transform.childCount; i++)
            {
                GameManager.Instance._lst_Pool.Add(stage_prepabs.transform.GetChild(i).gameObject);

                // Each pass reassigns the same first child's position, so the ball spawn point
                // ends as child 0's position.
                ball_pos_set = stage_prepabs.transform.GetChild(0).transform.position;
            }

            //클리어 스테이지 최고 스테이지 갱신
            if (stagenum > maxstagenum)
            {
                // A stage above the previous best becomes the new best, and it is saved and posted
                // at once.
                maxstagenum = stagenum;
                PlayerPrefs.SetInt("maxstagenum", maxstagenum);
                PlayerPrefs.Save();

                //post GPGS
                SCR_GPGS.Instance.postleaderboard();
                

            }
        }

    }


    
    //destroy dungeon
    public void DestroyDungeon()
    {
        // Destroying the root removes every spawned child, and the pool lists are then emptied so
        // they hold no destroyed objects.
        Destroy(stage_prepabs);

        //PoolClear
        GameManager.instance._lst_Pool.Clear();
        GameManager.instance._lst_Trigger.Clear();


        //ball set 0
        ball_pos_set = new Vector3(0f, 0f, 0f);




    }


    public void load_stagenum()
    {

        // With no saved best, play starts at stage 1. Otherwise the start popup closes and play
        // resumes at the saved best stage.
        if (PlayerPrefs.HasKey("maxstagenum") == false)
        {
            stagenum = 1;
            maxstagenum = 1;
            PlayerPrefs.SetInt("maxstagenum", maxstagenum);
            PlayerPrefs.Save();
        }
        else
        {
            UIManager.Instance.close_popup_start();

            maxstagenum = PlayerPrefs.GetInt("maxstagenum");
            stagenum = maxstagenum;
        }
    }


    //load_testStage
    public void load_testStage()
    {


        DestroyDungeon();

        // Stage 0 loads Stage/map_0, and it changes maxstagenum only if that value is below 0.
        stagenum = 0;
        MakeStage_tmp();
        //trigger setting
        GameManager.Instance.load_trigger();

        GameManager.Instance.load_life();

      



    }




}
