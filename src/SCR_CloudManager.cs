using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Text;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine.EventSystems;
using UnityEngine.UI;



/// <summary>
/// Holds the cloud save as one JSON string in a single Play Games saved-game slot. isProcessing
/// marks an open, read or commit that is still in flight.
/// </summary>
public class SCR_CloudManager : MonoBehaviour
{
    #region Singleton Implement
    static SCR_CloudManager instance;
    /// <summary>
    /// Returns the instance in the scene if there is one. Otherwise it creates a new object named
    /// "PlayGameCloudData" to hold it, and that object is not marked DontDestroyOnLoad.
    /// </summary>
    public static SCR_CloudManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<SCR_CloudManager>();
                if (instance == null)
                {
                    instance = new GameObject("PlayGameCloudData").AddComponent<SCR_CloudManager>();
                }
            }

            return instance;
        }
    }


    /// <summary>
    /// Every save and load uses this one slot name, so each save replaces what the next load reads.
    /// </summary>
    private const string m_saveFileName = "game_save_data";

    #endregion

    public string uploadData_json;
    public CloudData cloudData = new CloudData();
    [Serializable]
    public class CloudData
    {
        public int life;
        public int maxstage;
        public int isSponsor;

    }
    public CloudData loadData;


    #region Property
    public bool isProcessing
    {
        get;
        private set;
    }

    /// <summary>
    /// Holds the last string cached or read. Load callbacks receive this value, so it stays null
    /// until something is cached or read.
    /// </summary>
    public string loadedData
    {
        get;
        private set;
    }


    public bool isAuthenticated
    {
        get { return Social.localUser.authenticated; }
    }

    #endregion

    /// <summary>
    /// Saves the incoming data to the cloud (if logged in)
    /// </summary>
    /// <param name="dataToSave"></param>
    public void SaveToCloud(string dataToSave)
    {
        // When signed out, nothing is saved; a login starts instead. The caller has to save again
        // after the login succeeds.
        if (isAuthenticated == true)
        {
            //Cache the data
            loadedData = dataToSave;

            // Set before the asynchronous open and cleared in OnGameSave or on a failed open, so this method
            // returns before the commit. The cast below only works once PlayGamesPlatform.Activate
            // has made Play Games the active social platform.
            isProcessing = true;

            //Save data and end loading lock
            ((PlayGamesPlatform)Social.Active).SavedGame.OpenWithAutomaticConflictResolution(
                            m_saveFileName,
                            DataSource.ReadCacheOrNetwork,
                            ConflictResolutionStrategy.UseLongestPlaytime,
                            OnFileOpenToSave);
        }
        else
        {
            //call login method
            SCR_GPGS.Instance.pgs_login();
        }
    }

    /// <summary>
    /// Load the data from the user's Google Account
    /// </summary>
    /// <param name="afterLoadAction"></param>
    public void LoadFromCloud(Action<string> afterLoadAction)
    {
        //check if a user is logged in
        //as well as see if a process is already underway before we attempt to process anything else
        //that might possibly cause false calls or data overwriting between processes
        if (isAuthenticated && !isProcessing)
        {
            StartCoroutine(LoadFromCloudRoutin(afterLoadAction));
        }
        else
        {
            // Also reached when a load or save is still in progress, not only when signed out.
            SCR_GPGS.Instance.pgs_login();
        }
    }

    /// <summary>
    /// attempts to return the data back from Google Play Games Saved Game cloud
    /// </summary>
    /// <param name="cloudData"></param>
    void ProcessCloudData(byte[] cloudData)
    {
        // A null or empty payload (a slot never saved) leaves loadedData as it was.
        if (cloudData == null || cloudData.Length == 0)
        {
            Debug.Log("No Data saved to the cloud");
            return;
        }

        //convert binary data from cloud into a string again
        loadedData = BytesToString(cloudData);

    }

    /// <summary>
    /// reads the currently stored data
    /// </summary>
    /// <param name="loadAction"></param>
    /// <returns></returns>
    IEnumerator LoadFromCloudRoutin(Action<string> loadAction)
    {
        // Set before the open so the wait loop below holds until OnGameLoad or a failed open clears it.
        isProcessing = true;

        Debug.Log("Loading game progress from the cloud.");

        //Open Data in Android and iOS from Google Play Games Saved Game cloud.
        //then execute the function at the end OnFileOpenToLoad() to get the data
        ((PlayGamesPlatform)Social.Active).SavedGame.OpenWithAutomaticConflictResolution(
                       m_saveFileName,
                       DataSource.ReadCacheOrNetwork,
                       ConflictResolutionStrategy.UseLongestPlaytime,
                       OnFileOpenToLoad);

        while (isProcessing) yield return null;

        //To help with synchronus and asynch issues, we're using an action delegate which
        //basically waits for an output and passes that output data into the function/action when its completed
        loadAction(loadedData);
    }

    void OnFileOpenToSave(SavedGameRequestStatus status, ISavedGameMetadata metaData)
    {
        if (status == SavedGameRequestStatus.Success)
        {

            // Encodes the string that SaveToCloud cached just before the open.
            byte[] savedGameData = StringToBytes(loadedData);


            //Google Play Games SavedGame has a metadata object
            //SavedGameMetadataUpdate is mainly setting title, description on metadata and committing new bytes to the save
            //as well as keeping track of stats of the save (Games Saved, Bytes Saved out of total, etc...)
            SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder();
            // Nothing is set on this builder, so only the bytes change in the commit.
            SavedGameMetadataUpdate updatedMetadata = builder.Build();

            //If you need to write different things based on the metadata, you can take the `metaData` variable
            //and parse into key-values needed to update the metadata through the `updatedMetadata` variable above
            //let's commit the updated data
            ((PlayGamesPlatform)Social.Active).SavedGame.CommitUpdate(
                                    metaData,
                                    updatedMetadata,
                                    savedGameData,
                                    OnGameSave);


        }
        else
        {
            Debug.LogWarning("Error opening Saved Game" + status);
            isProcessing = false;
        }
    }

    void OnFileOpenToLoad(SavedGameRequestStatus status, ISavedGameMetadata metaData)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            //then read the file, open to Load function to read the data in the Google Cloud
            ((PlayGamesPlatform)Social.Active).SavedGame.ReadBinaryData(metaData, OnGameLoad);
        }
        else
        {
            Debug.LogWarning("Error opening Saved Game" + status);
            isProcessing = false;
        }
    }


    /// <summary>
    /// Reads the data.
    /// In order to open the save file, we use the data from the metadata
    /// which we construct using the metadata title we declared earlier.
    /// </summary>
    void OnGameLoad(SavedGameRequestStatus status, byte[] bytes)
    {
        if (status != SavedGameRequestStatus.Success)
        {
            Debug.LogWarning("Error Saving" + status);
        }
        else
        {
            ProcessCloudData(bytes);
        }

        // Cleared on both outcomes so that LoadFromCloudRoutin stops waiting and runs its
        // callback.
        isProcessing = false;
    }

    /// <summary>
    /// Executes when you've saved content too Google Cloud .
    /// </summary>
    void OnGameSave(SavedGameRequestStatus status, ISavedGameMetadata metaData)
    {
        if (status != SavedGameRequestStatus.Success)
            Debug.LogWarning("Error Saving" + status);

        isProcessing = false;
    }


    /// <summary>
    /// create byte Array conversion from incoming string of data
    /// </summary>
    /// <returns>The to bytes.</returns>
    /// <param name="stringToConvert">String to convert.</param>
    byte[] StringToBytes(string stringToConvert)
    {
        // UTF-8 is used in both directions so the JSON round-trips unchanged through the byte
        // payload.
        return Encoding.UTF8.GetBytes(stringToConvert);
    }



    /// <summary>
    /// converts incoming bytes back into a string
    /// </summary>
    /// <returns>The string.</returns>
    /// <param name="bytes">bytes to convert.</param>
    string BytesToString(byte[] bytes)
    {
        return Encoding.UTF8.GetString(bytes);
    }

    /// <summary>
    /// Builds the JSON from the current game state, writes the same values to PlayerPrefs, then
    /// uploads. When signed out, the upload becomes a login prompt.
    /// </summary>
    public void GPGS_Save()
    {
        //make stage & coin data
        cloudData.life = GameManager.Instance.life;
        cloudData.maxstage = StageManager.Instance.maxstagenum;
        cloudData.isSponsor = InAppPurchaser.Instance.isSponsor;

        //to json
        uploadData_json = JsonUtility.ToJson(cloudData);



        // Runs before the cloud step, so the local copy is written even if no upload happens.
        Local_Save();

        SaveToCloud(uploadData_json);
    }

    public void Local_Save()
    {
        PlayerPrefs.SetInt("life", GameManager.Instance.life);
        PlayerPrefs.SetInt("maxstagenum", StageManager.Instance.maxstagenum);
        PlayerPrefs.SetInt("isSponsor", InAppPurchaser.Instance.isSponsor);
        //save
        PlayerPrefs.Save();
    }

    public void GPGS_Load()
    {
        // The lambda runs later, after the cloud read finishes, and saves the values it set.
        LoadFromCloud(dataToLoad =>
        {
            if (dataToLoad != null)
            {
                uploadData_json = dataToLoad;
                // Keys missing from the JSON come back as 0.
                loadData = JsonUtility.FromJson<CloudData>(uploadData_json);

                GameManager.Instance.life = loadData.life;
                StageManager.Instance.maxstagenum = loadData.maxstage;
                InAppPurchaser.Instance.isSponsor = loadData.isSponsor;
                

                //sponsor ui setting
                UIManager.Instance.sponsor_UI_setting();
                UIManager.Instance.refresh_coin_txt();

                //stage setting
                StageManager.Instance.DestroyDungeon();
                StageManager.Instance.stagenum = StageManager.Instance.maxstagenum;
                StageManager.Instance.MakeStage_tmp();
                GameManager.Instance.load_trigger();
            }
            else//새로 받기
            {

                // With no cloud data, the defaults are 5 lives, stage 1 and no sponsor.
                // maxstagenum keeps its current value.
                GameManager.Instance.life = 5;
                StageManager.Instance.stagenum = 1;
                InAppPurchaser.Instance.isSponsor = 0;
            }

            //saveToLocal
            Local_Save();

            //close  startpopup
            UIManager.Instance.close_popup_start();
        });

        
       
    }
    public void Local_Clean()
    {
        // Wipes every PlayerPrefs key, including sound settings and achievement markers.
        PlayerPrefs.DeleteAll();
    }





}
