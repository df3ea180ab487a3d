/*
 * Lazily created singleton that makes sure Firebase dependencies are available, fetches Remote
 * Config with a 24-hour cache expiry, and raises the static OnFetchDataCompleted event after
 * fetched values are activated. CheckAndInit is the entry point; when dependencies need fixing,
 * initialization continues inside the fix task's continuation. The event fires only when the last
 * fetch status is Success, so listeners hear nothing on failure, throttling or a pending fetch.
 */
using UnityEngine;
using Firebase;
using System.Threading.Tasks;
using Firebase.RemoteConfig;

namespace Profile
{
    public class FirebaseRemoteConfigManager
    {
        private DependencyStatus dependencyStatus = DependencyStatus.UnavailableOther;
        private static FirebaseRemoteConfigManager instance = null;
        public static event System.Action OnFetchDataCompleted;

        public static FirebaseRemoteConfigManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new FirebaseRemoteConfigManager();
                }
                return instance;
            }
        }

        public void CheckAndInit ()
        {
            dependencyStatus = FirebaseApp.CheckDependencies ();
            if (dependencyStatus != DependencyStatus.Available) {
                // Dependencies are checked again after the fix attempt; only Available goes on to
                // fetching, and any other status is logged as an error.
                FirebaseApp.FixDependenciesAsync ().ContinueWith (task => {
                    dependencyStatus = FirebaseApp.CheckDependencies ();
                    if (dependencyStatus == DependencyStatus.Available) {
                        InitializeFirebase ();
                    } else {
                        Debug.LogError ("Could not resolve all Firebase dependencies: " + dependencyStatus);
                    }
                    return;
                });
            } else {
                InitializeFirebase ();
            }
        }

        private void InitializeFirebase ()
        {          
            fetchData ();
        }

        private void fetchData ()
        {
            // With a 24-hour expiry, cached values younger than a day are reused instead of going
            // to the server.
            Task fetchTask = FirebaseRemoteConfig.FetchAsync (new System.TimeSpan (hours: 24, minutes: 0, seconds: 0));
            fetchTask.ContinueWith (fetchComplete);
        }

        private void fetchComplete(Task fetchTask)
        {
            if (fetchTask.IsCanceled) {
                Debug.Log ("Fetch canceled.");
            } else if (fetchTask.IsFaulted) {
                Debug.Log ("Fetch encountered an error.");
            } else if (fetchTask.IsCompleted) {
                Debug.Log ("Fetch completed successfully!");
            }
 
            var info = FirebaseRemoteConfig.Info;
            // The branch follows Info.LastFetchStatus, not the task state logged above.
            switch (info.LastFetchStatus) {
            case LastFetchStatus.Success:
                // Fetched values are made live before listeners are told, so reads in their
                // handlers see the new config.
                FirebaseRemoteConfig.ActivateFetched ();
                updateData ();
                break;
            case LastFetchStatus.Failure:
                switch (info.LastFetchFailureReason) {
                case FetchFailureReason.Error:
                    Debug.Log ("Fetch failed for unknown reason");
                    break;
                case FetchFailureReason.Throttled:
                    Debug.Log ("Fetch throttled until " + info.ThrottledEndTime);
                    break;
                }
                break;
            case LastFetchStatus.Pending:
                Debug.Log ("Latest Fetch call still pending.");
                break;
            }
        }

        private void updateData ()
        {
            if (OnFetchDataCompleted != null)
            {
                OnFetchDataCompleted();
            }
        }
    }
}
