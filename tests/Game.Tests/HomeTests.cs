/*
 * Drives the home screen's buttons and checks where each leads. Email, Google and test-token
 * sign-in open the designer and store a user record in Firebase, an empty password stays home, and
 * the play button opens the TEST level with nobody signed in. StoredUser reads users/<uid> from
 * the database for the current Firebase user. The last test times the loading overlay's fade in,
 * the scene swap and the fade out.
 */
using System.Collections;
using System.Linq;
using Firebase.Auth;
using Firebase.Database;
using UnityEngine;
using Xunit;

/// <summary>Home and scene changes (JOBS 1-4, 8, 9).</summary>
public class HomeTests
{
    /// <summary>
    /// Blocks on the database read through Result; with nobody signed in CurrentUser is null and
    /// this throws.
    /// </summary>
    static object StoredUser() =>
        FirebaseDatabase.DefaultInstance.GetReference("users/" + FirebaseAuth.DefaultInstance.CurrentUser.UserId).GetValueAsync().Result.Value;

    [Fact]
    public void EmailSignInOpensDesignerAndWritesTheUser()
    {
        var play = new Play();
        play.Do("type inputEmail ann@example.com", "type inputPassword secret", "click OnSignInWithUsernamePassword", "wait 4");
        Assert.NotNull(Play.Find<DesignLevelManager>());
        // Email sign-in stores the user as a single-quoted string, whereas the Google and token
        // sign-ins below store a dictionary.
        Assert.Equal("{'id': 'cdef'}", StoredUser());
    }

    [Fact]
    public void EmptyPasswordFaultsAndStaysHome()
    {
        var play = new Play();
        play.Do("type inputEmail ann@example.com", "click OnSignInWithUsernamePassword", "wait 4");
        // Without a password the sign-in task faults, nobody is signed in, and the sign-in button
        // stays on screen.
        Assert.True(play.Logged("Task error"));
        Assert.Null(FirebaseAuth.DefaultInstance.CurrentUser);
        Assert.Contains("button OnGameSignIn", play.Screen);
    }

    [Fact]
    public void GoogleSignInStoresItsIdToken()
    {
        var play = new Play();
        play.Do("click OnGGSignIn", "wait 4");
        Assert.NotNull(Play.Find<DesignLevelManager>());
        Assert.StartsWith("google-", (string)((IDictionary)StoredUser())["id"]);
    }

    [Fact]
    public void TestTokenSignInOpensDesigner()
    {
        var play = new Play();
        play.Do("click OnFakeSignIn", "wait 4");
        Assert.NotNull(Play.Find<DesignLevelManager>());
        Assert.Equal("<fake id token here>", ((IDictionary)StoredUser())["id"]);
    }

    [Fact]
    public void PlayWithoutSigningInOpensTheTestLevel()
    {
        var play = new Play().Test();
        Assert.Null(FirebaseAuth.DefaultInstance.CurrentUser);
        Assert.Equal(new[] { "COMEON", "BABY--", "-LIGHT", "--MY--", "--FIRE" }, Enumerable.Range(0, 5).Select(Play.Row));
        // 21 tile lines equals the letters of the five rows: 6+4+5+2+4.
        Assert.Equal(21, play.Screen.Split('\n').Count(l => l.StartsWith("tile ")));
    }

    [Fact]
    public void SignOutGoesHomeAndSigningInAgainWorks()
    {
        var play = new Play();
        play.Do("click OnFakeSignIn", "wait 4", "click SignOut", "wait 4");
        Assert.Null(FirebaseAuth.DefaultInstance.CurrentUser);
        Assert.Contains("button OnGameSignIn", play.Screen);
        play.Do("click OnGGSignIn", "wait 4");
        Assert.NotNull(Play.Find<DesignLevelManager>());
    }

    [Fact]
    public void OverlayFadesInWithATutorialHoldsThenClears()
    {
        var play = new Play();
        var overlay = Play.Find<LoadingScene>().loadingCanvasGroup;
        play.Do("click OnGameSignIn", "wait 1.2");
        // After 1.2 s the overlay is fully opaque and shows a tutorial.
        Assert.Equal(1f, overlay.alpha);
        Assert.Contains("text txtTutorial", play.Screen);
        play.Do("wait 0.6");
        // At 1.8 s the board has not loaded yet; by 2.2 s it has.
        Assert.Null(Play.Find<BoardManager>());
        play.Do("wait 0.4");
        Assert.NotNull(Play.Find<BoardManager>());
        play.Do("wait 1.5");
        Assert.Equal(0f, overlay.alpha);
        // At 3.7 s the overlay has faded out, the tutorial is destroyed and no
        // NullReferenceException has been logged.
        Assert.DoesNotContain(Player.LiveObjects(), g => g.name == "Tutorial(Clone)");
        Assert.False(play.Logged("NullReferenceException"));
    }
}
