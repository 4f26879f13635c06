/*
 * Runs the designer scene. It lists shared levels from the Firebase Realtime Database as
 * LevelDesign entries and starts Gameplay with the chosen level. LoadLevels reads levels/shared,
 * turns each child into a LevelData with JsonUtility and instantiates one prefab per level.
 * LoadLevel copies the level and its size into GameConfigs before the scene loads. The per-user
 * loaders store snapshots in public fields.
 */
using Firebase.Auth;
using Firebase.Database;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DesignLevelManager : SingletonMonoBehaviour<DesignLevelManager>
{
    public GameObject objLevelContainer;
    public GameObject prefabLevelDesign;
    public GameObject txtLoading;
    public Toggle toggleUnscrambleMode;
    void Start()
    {
        this.LoadLevels();

        GameConfigs.instance.isDesingerMode = true;
        txtLoading.SetActive(true);

        toggleUnscrambleMode.isOn = GameConfigs.instance.isUnscrambleMode;
    }

    public void UpdateUnscrambleMode(bool value) 
    {
        // Copies the toggle's state into GameConfigs; BoosterManager reads this flag in its Start
        // to choose which booster items show.
        GameConfigs.instance.isUnscrambleMode = toggleUnscrambleMode.isOn;
    }

    public async void LoadLevels() 
    {
        DatabaseReference reference =  FirebaseDatabase.DefaultInstance.GetReference("levels/shared");
        // KeepSynced asks the client to keep a local copy of this path up to date.
        reference.KeepSynced(true);
        

        // The callback only stores the snapshot, and level objects are created after the await. A
        // faulted read leaves dataSnapshot null on the first load, so the loading text stays
        // visible.
        await reference.GetValueAsync().ContinueWith(dbTask => {
            if (dbTask.IsFaulted) 
            {
                Debug.Log("Can't get value");
            }
            else if(dbTask.IsCompleted) 
            {
                dataSnapshot = dbTask.Result;
            }
                

        });

        if (dataSnapshot != null)
        {
            foreach (var child in dataSnapshot.Children)
            {
                // Each child must be JSON whose fields JsonUtility can map onto LevelData.
                var level = JsonUtility.FromJson<LevelData>(child.GetRawJsonValue());
                this.CreateLevelObject(level);
            }

            txtLoading.SetActive(false);
        }

    }

    public void CreateLevelObject(LevelData level) 
    {
        Debug.Log("Create level obj");
        try 
        {
            GameObject levelObj = Instantiate(prefabLevelDesign);
            Debug.Log("end create level");
            // false keeps the prefab's local layout under the container instead of keeping its
            // world position.
            levelObj.transform.SetParent(this.objLevelContainer.transform, false);
            // LevelDesign.Start reads this level to fill its texts, and Start runs after this
            // assignment.
            levelObj.GetComponent<LevelDesign>().level = level;

        }
        catch (Exception e) {
            Debug.Log(e.Message);
        }
       
    }

    public Task LoadLevelData(string name)
    {
        Debug.Log("Load level data: " + name);
        Firebase.Auth.FirebaseUser user     = FirebaseAuth.DefaultInstance.CurrentUser;
        FirebaseDatabase database     = FirebaseDatabase.DefaultInstance;
        // Data is stored per signed-in user under level_datas/<user id>/<name>, so CurrentUser
        // must be non-null.
        string level = "level_datas/" + user.UserId + "/" + name;
        var dataTask       = database.GetReference(level);

        return  dataTask.GetValueAsync().ContinueWith(task => {

            if (task.IsCanceled) {
                Debug.Log("task get db canceled");
                return;
            }

            if (!task.IsFaulted)
            {
                // A canceled or faulted read leaves the previous snapshot in place.
                this.levelDatas = task.Result;
            }

        });
       
    }

    public Task LoadLevelTransitions(string name)
    {
        Firebase.Auth.FirebaseUser user     = FirebaseAuth.DefaultInstance.CurrentUser;
        FirebaseDatabase database     = FirebaseDatabase.DefaultInstance;
        string levelTransitionsRef = "level_transitions/" + user.UserId + "/" + name;
        var transitionTask       = database.GetReference(levelTransitionsRef);
 
        return  transitionTask.GetValueAsync().ContinueWith(task => {

            if (task.IsCanceled) {
                Debug.Log("task get db canceled");
                return;
            }

            if (!task.IsFaulted)
            {
                this.levelTransitions = task.Result;
            }
        });
    }

    public Firebase.Database.DataSnapshot selectedLevel;
    public Firebase.Database.DataSnapshot dataSnapshot;

    public Firebase.Database.DataSnapshot levelDatas;
    public Firebase.Database.DataSnapshot levelTransitions;

    public void LoadLevel(LevelData level) 
    {
        // Rows and cols are set before the scene loads, so Gameplay components such as
        // BoosterTeleport can size their grids from them in Start.
        GameConfigs.instance.levelData = level;
        GameConfigs.instance.gameRows = level.rows;
        GameConfigs.instance.gameCols = level.cols;
        Debug.Log("Set game row: " + GameConfigs.instance.gameRows.ToString());

        LoadingScene.instance.LoadScene("Gameplay");
    }

    private IEnumerator CoGetLevelData(string name) 
    {
        // Each YieldTask waits for its load to finish, so data and then transitions are fetched in
        // order before Gameplay loads.
        yield return new YieldTask(this.LoadLevelData(name));
        Debug.Log("Done task load datas");
        yield return new YieldTask(this.LoadLevelTransitions(name));
        Debug.Log("Done task load transitions");

        LoadingScene.instance.LoadScene("Gameplay");
    }

    public class LoadedLevelEventArgs: EventArgs
    {
        public int Threshold { get; set; }
    }

    public delegate void LevelLoadedEventHandler(object sender, DataSnapshot snapshot);
    public event LevelLoadedEventHandler LoadedLevelEvent;

    public void SignOut() 
    {
        FBAuth.instance.OnSignOut();
    }
}
