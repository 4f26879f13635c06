// Stand-in for Firebase Auth (Firebase.Auth), a sign-in service: no account is checked; a
// non-empty e-mail and password or ID token signs in. And a replacement for the Firebase Realtime
// Database (Firebase.Database): one JSON tree in memory, read at start from FIREBASE_DATABASE_JSON,
// else from database.json beside the program (the seed in stubs/Firebase).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Firebase.Auth
{
    public class FirebaseUser
    {
        public string UserId { get; internal set; }
        public string DisplayName { get; internal set; }
        public string Email { get; internal set; }
    }

    public class Credential
    {
        internal string idToken;
    }

    public static class GoogleAuthProvider
    {
        /// <summary>
        /// The access token is dropped, so only a credential with an ID token signs in; Firebase
        /// accepts a Google credential carrying either token.
        /// </summary>
        public static Credential GetCredential(string idToken, string accessToken) => new Credential { idToken = idToken };
    }

    public class FirebaseAuth
    {
        static FirebaseAuth instance;
        static int run = -1;
        // StateChanged goes to the frame loop, as the SDK raises it on Unity's main thread.
        readonly SynchronizationContext mainThread = SynchronizationContext.Current;

        public static FirebaseAuth DefaultInstance
        {
            get
            {
                // A new instance, with no signed-in user, is made whenever Player.run has changed
                // since the last call; the SDK keeps one instance for the whole app.
                if (run != Player.run) { run = Player.run; instance = new FirebaseAuth(); }
                return instance;
            }
        }

        public FirebaseUser CurrentUser { get; private set; }
        public event EventHandler StateChanged;

        /// <summary>
        /// The same e-mail or ID token always gives the same ID, the first 28 hex digits of its
        /// SHA-256 hash in lower case; Firebase assigns user IDs on its server.
        /// </summary>
        static string Uid(string key) =>
            Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(key))).Substring(0, 28).ToLowerInvariant();

        public Task<FirebaseUser> SignInWithEmailAndPasswordAsync(string email, string password)
        {
            if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(password))
                return Task.FromException<FirebaseUser>(new ArgumentException("An e-mail address and a password are needed"));
            // The display name is the part before the @, where Firebase gives an e-mail account
            // none until a profile update sets one.
            return SignIn(new FirebaseUser { UserId = Uid(email), Email = email, DisplayName = email.Split('@')[0] });
        }

        public Task<FirebaseUser> SignInWithCredentialAsync(Credential credential)
        {
            if (string.IsNullOrEmpty(credential.idToken))
                return Task.FromException<FirebaseUser>(new ArgumentException("The credential has no ID token"));
            return SignIn(new FirebaseUser { UserId = Uid(credential.idToken), DisplayName = "Google Player" });
        }

        Task<FirebaseUser> SignIn(FirebaseUser user)
        {
            CurrentUser = user;
            RaiseStateChanged();
            return Task.FromResult(user);
        }

        public void SignOut()
        {
            CurrentUser = null;
            RaiseStateChanged();
        }

        void RaiseStateChanged()
        {
            if (mainThread != null) mainThread.Post(_ => StateChanged?.Invoke(this, EventArgs.Empty), null);
            else StateChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace Firebase.Database
{
    public class FirebaseDatabase
    {
        static FirebaseDatabase instance;
        static int run = -1;
        internal readonly object gate = new object();
        internal JObject root;

        public static FirebaseDatabase DefaultInstance
        {
            get
            {
                if (run != Player.run) { run = Player.run; instance = new FirebaseDatabase(); }
                return instance;
            }
        }

        FirebaseDatabase()
        {
            string file = Environment.GetEnvironmentVariable("FIREBASE_DATABASE_JSON") ?? Path.Combine(AppContext.BaseDirectory, "database.json");
            root = JObject.Parse(File.ReadAllText(file));
        }

        public DatabaseReference RootReference => new DatabaseReference(this, new string[0]);
        public DatabaseReference GetReference(string path) => RootReference.Child(path);
    }

    public class DatabaseReference
    {
        readonly FirebaseDatabase db;
        readonly string[] path;

        internal DatabaseReference(FirebaseDatabase db, string[] path) { this.db = db; this.path = path; }

        public DatabaseReference Child(string pathString) =>
            new DatabaseReference(db, path.Concat(pathString.Split('/', StringSplitOptions.RemoveEmptyEntries)).ToArray());

        /// <summary>
        /// Does nothing here; the SDK keeps this location's data cached and synced.
        /// </summary>
        public void KeepSynced(bool keepSynced) { }

        public Task<DataSnapshot> GetValueAsync()
        {
            lock (db.gate)
            {
                JToken node = db.root;
                foreach (var key in path) node = (node as JObject)?[key];
                return Task.FromResult(new DataSnapshot(node?.DeepClone()));
            }
        }

        public Task SetValueAsync(object value) => Set(JToken.FromObject(value));

        public Task SetRawJsonValueAsync(string jsonValue)
        {
            try { return Set(JToken.Parse(jsonValue)); }
            catch (JsonException e) { return Task.FromException(e); }
        }

        Task Set(JToken value)
        {
            lock (db.gate)
            {
                JObject parent = db.root;
                foreach (var key in path.Take(path.Length - 1))
                {
                    if (!(parent[key] is JObject next)) parent[key] = next = new JObject();
                    parent = next;
                }
                parent[path.Last()] = value;
            }
            return Task.CompletedTask;
        }
    }

    public class DataSnapshot
    {
        readonly JToken node;

        internal DataSnapshot(JToken node) { this.node = node; }

        /// <summary>As the SDK gives it: a dictionary for an object, a list, or a plain value.</summary>
        public object Value => ToValue(node);

        /// <summary>Children in key order, as the SDK lists them.</summary>
        public IEnumerable<DataSnapshot> Children =>
            node is JObject o ? o.Properties().OrderBy(p => p.Name, StringComparer.Ordinal).Select(p => new DataSnapshot(p.Value)) : Enumerable.Empty<DataSnapshot>();

        public string GetRawJsonValue() => node?.ToString(Formatting.None);

        static object ToValue(JToken t) => t switch
        {
            null => null,
            JObject o => o.Properties().ToDictionary(p => p.Name, p => ToValue(p.Value)),
            JArray a => a.Select(ToValue).ToList(),
            JValue v => v.Value,
            _ => null,
        };
    }
}
