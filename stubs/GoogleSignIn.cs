// Stand-in for Google Sign-In (Google): no Google account is reached; SignIn gives a local user
// with a display name and a fresh ID token.
using System;
using System.Threading.Tasks;

namespace Google
{
    public class GoogleSignInConfiguration
    {
        public string WebClientId;
        public bool RequestIdToken;
        public bool UseGameSignIn;
        public bool RequestEmail;
    }

    public class GoogleSignInUser
    {
        public string DisplayName { get; internal set; }
        public string IdToken { get; internal set; }
    }

    public class GoogleSignIn
    {
        public static GoogleSignInConfiguration Configuration { get; set; }
        public static GoogleSignIn DefaultInstance { get; } = new GoogleSignIn();

        public class SignInException : Exception
        {
            public string Status { get; }
        }

        public Task<GoogleSignInUser> SignIn() => Task.FromResult(new GoogleSignInUser
        {
            DisplayName = "Google Player",
            IdToken = "google-" + Guid.NewGuid().ToString("N")
        });

        public void SignOut() { }
    }
}
