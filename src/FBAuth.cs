/*
 * Handles sign-in for the designer tools and stays alive across scenes. Google sign-in returns an
 * ID token, which FirebaseSignIn exchanges for a Firebase credential; email and password sign in
 * to Firebase directly. Both paths then write a record under users/<user id>. The StateChanged
 * handler, subscribed in Start, notices the new user and loads the Designer scene. OnSignOut signs
 * out of both Google and Firebase and returns to Home.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Firebase.Database;
using Google;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class FBAuth : SingletonMonoBehaviour<FBAuth>
{
    private Firebase.Auth.FirebaseAuth  auth;
    private DatabaseReference reference;

    public string webClientId =  "<your client id here>";
    public TMP_InputField inputEmail;
    public TMP_InputField inputPassword;

    void Awake() {
        // RequestIdToken is needed because OnAuthenticationFinished passes the returned ID token
        // on to Firebase.
        configuration = new GoogleSignInConfiguration { WebClientId = webClientId, RequestIdToken = true };
        // Kept alive across scene loads, so the auth listener still runs after Designer or Home
        // loads.
        DontDestroyOnLoad(this.gameObject);
    }

    void OnDestroy() {
        Debug.Log("On firebase auth destroy!");
    }
    // Start is called before the first frame update
    void Start()
    {
        this.auth = Firebase.Auth.FirebaseAuth.DefaultInstance;
        this.reference = FirebaseDatabase.DefaultInstance.RootReference;
        this.InitializeFirebase();
    }

    private void InitializeFirebase() {
        this.auth = Firebase.Auth.FirebaseAuth.DefaultInstance;
        // Sign-ins and sign-outs raise StateChanged, and AuthStateChanged turns them into scene
        // changes.
        this.auth.StateChanged += this.AuthStateChanged;
    }

    private void AuthStateChanged(object sender, System.EventArgs eventArgs)
    {
        // user caches the last user seen, and only a change is handled. A sign-in means the new
        // user is non-null. A change to null after a user only logs, since OnSignOut loads Home
        // itself.
        if (this.auth.CurrentUser != this.user)
        {
            bool signedIn = this.user != this.auth.CurrentUser && this.auth.CurrentUser != null;
            if (!signedIn && this.user != null) {
                Debug.Log("Signed out " + this.user.UserId);
            }

            this.user = this.auth.CurrentUser;

            if (signedIn) {
                Debug.Log("Signed in " + this.user.UserId);
                LoadingScene.instance.LoadScene("Designer");
            }
        }
    }

    public Firebase.Auth.FirebaseUser user;

    public string idToken = "";

    GoogleSignInConfiguration configuration;

    /// <summary>
    /// Applies the configuration with email and ID token requested, then starts sign-in; the result
    /// arrives in OnAuthenticationFinished.
    /// </summary>
    public void OnGGSignIn() {
        GoogleSignIn.Configuration = configuration;
          GoogleSignIn.Configuration.UseGameSignIn = false;
          GoogleSignIn.Configuration.RequestIdToken = true;
          GoogleSignIn.Configuration.RequestEmail = true;
          GoogleSignIn.DefaultInstance.SignIn().ContinueWith(OnAuthenticationFinished);
    }

    public void OnSignInWithUsernamePassword() {
        var email = inputEmail.text;
        var password = inputPassword.text;

        // Canceled and faulted sign-ins only log. On success, the user's levels/<user id> node is
        // read and logged, and users/<user id> is written.
        auth.SignInWithEmailAndPasswordAsync(email, password).ContinueWith(authTask => {
           if (authTask.IsCanceled) {
              Debug.Log("Task failed");
              return;
           }

           if (authTask.IsFaulted) {
              Debug.Log("Task error: ");
              return;
           }

            Debug.Log("Sign in succcess!");


              Firebase.Auth.FirebaseUser newUser = authTask.Result;
              Debug.LogFormat("User signed in successfully: {0} ({1}) {2}",
                  newUser.DisplayName, newUser.UserId, newUser.Email);

            string refUser = "levels/" + newUser.UserId;
            var reference = FirebaseDatabase.DefaultInstance.GetReference(refUser);
            reference.GetValueAsync().ContinueWith(task => {
            if (task.IsFaulted) {
                    Debug.Log("Can't get value");
                }
                else if (task.IsCompleted) {
                   Debug.Log(JsonUtility.ToJson(task.Result));
                }
            });


          string json = "{'id': 'cdef'}";

          Debug.Log(json);

        string refLevelPath = "users/" + newUser.UserId;
        var saveLevelRef = FirebaseDatabase.DefaultInstance.GetReference(refLevelPath);
        // SetValueAsync stores the text as one string value, while FirebaseSignIn's
        // SetRawJsonValueAsync parses its text as JSON.
        saveLevelRef.SetValueAsync(json)
         .ContinueWith(dbTask => {
             if (dbTask.IsFaulted) {
                 Debug.Log("Can't save data");
                 return;
             }
             Debug.Log("saved data");
         });

        });
    }

    /// <summary>
    /// Skips authentication: builds a fixed 5x6 level in memory and opens Gameplay in designer
    /// mode, setting the config the same way DesignLevelManager.LoadLevel does.
    /// </summary>
    public void OnGameSignIn() {
        LevelData level = new LevelData();
        level.levelName = "TEST";
        level.rows = 5;
        level.cols = 6;
        // Five lines of six characters each after the leading spaces, matching rows 5 and cols 6.
        level.data = "comeon\r\n                       baby--\r\n                       -light\r\n                       --my--\r\n                       --fire";
        level.rules = new Rules();
        level.rules.rule = 15;
        level.options = new Options();
        level.options.option = 0;

        GameConfigs.instance.isDesingerMode = true;
        GameConfigs.instance.levelData = level;
        GameConfigs.instance.gameRows = level.rows;
        GameConfigs.instance.gameCols = level.cols;
        Debug.Log("Set game row: " + GameConfigs.instance.gameRows.ToString());

        LoadingScene.instance.LoadScene("Gameplay");
    }

    public void OnFakeSignIn() {
        string fakeIdToken = "<fake id token here>";
        // Goes straight to the Firebase credential step, without the Google flow.
        this.FirebaseSignIn(fakeIdToken);
    }

    public void OnSignOut() 
    {
        GoogleSignIn.DefaultInstance.SignOut();
        // Signing out raises StateChanged, whose handler only logs, so the Home load here is what
        // leaves the current scene.
        this.auth.SignOut();

        LoadingScene.instance.LoadScene("Home");
    }

    void OnAuthenticationFinished(Task<GoogleSignInUser> task)  {
        Debug.Log("on OnAuthenticationFinished");
        if (task.IsFaulted) {
            // Only the first inner exception is reported, and it is cast to SignInException.
            using (IEnumerator<Exception> enumerator = task.Exception.InnerExceptions.GetEnumerator())
            {
                if (enumerator.MoveNext())
                {
                  GoogleSignIn.SignInException error = (GoogleSignIn.SignInException)enumerator.Current;
                  Debug.Log("Got Error: " + error.Status + " " + error.Message);     
                } 
                else 
                {
                    Debug.Log("Got Unexpected Exception?!?" + task.Exception);
                }
                
            }
        } else if (task.IsCanceled) {
            Debug.Log("Canceled");
        } else {
          Debug.Log("Welcome: " + task.Result.DisplayName + "!");

          string resultIdToken = task.Result.IdToken;

          FirebaseSignIn(resultIdToken);
        }
    }

    void FirebaseSignIn(string idToken) {
        // GoogleAuthProvider takes the ID token and no access token.
        Firebase.Auth.Credential credential = Firebase.Auth.GoogleAuthProvider.GetCredential(idToken, null);
        auth.SignInWithCredentialAsync(credential).ContinueWith(authTask => {
           if (authTask.IsCanceled) {
              Debug.Log("Task failed");
              return;
           }

           if (authTask.IsFaulted) {
              Debug.Log("Task error: ");
              return;
           }

              Firebase.Auth.FirebaseUser newUser = authTask.Result;
              Debug.LogFormat("User signed in successfully: {0} ({1}) {2}",
                  newUser.DisplayName, newUser.UserId, newUser.Email);

          //update newUser to database
          string refLevelPath = "users/" + newUser.UserId;
          DatabaseReference refRecentChild = this.reference.Child(refLevelPath);
          // The token is placed inside single-quoted JSON text and written under users/<user id>.
          string json = "{'id': '" + idToken + "'}";
          
          refRecentChild.SetRawJsonValueAsync(json)
           .ContinueWith(dbTask => {
               if (dbTask.IsFaulted) {
                   Debug.Log("Can't save data");
                   return;
               }
               Debug.Log("saved data");
           });

        });

    }
}
