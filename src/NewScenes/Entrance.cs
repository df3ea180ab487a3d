/*
 * Starts the app. Awake sets the scene manager's shared timing, shield colour, scene names and the
 * frame rate. OnActive launches game initialisation and a country lookup, and OnShown sets up push
 * notifications and the banner, shows loading and waits for initialisation before choosing the
 * first scene. _isLoaded is the link between the two coroutines.
 */
using UnityEngine;

using Cloud;

namespace NewScenes
{
	public class Entrance : ALNOVIK.Controller
	{
		/// <summary>
		/// Set only by initGame once G.Init finishes; waitToLoadScene polls it every frame until
		/// then.
		/// </summary>
		bool _isLoaded;

		public override string SceneName()
		{
			return "Entrance";
		}

		// Use this for initialization
		public void Awake ()
		{
			ALNOVIK.SceneManager.ShieldColor = new Color (0, 0, 0, 0.6f);
			ALNOVIK.SceneManager.SceneFadeTime = 0.05f;
			ALNOVIK.SceneManager.SceneAnimationTime = 0.15f;
			ALNOVIK.SceneManager.AddAudioListener ();
			ALNOVIK.SceneManager.TabSceneName = "Overlay";
			ALNOVIK.SceneManager.Tab (true);
			ALNOVIK.SceneManager.LoadingSceneName = "Loading";

			Application.targetFrameRate = 60;
			QualitySettings.vSyncCount = 0;
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
		}

		public override void OnActive (ALNOVIK.Data data)
		{
			StartCoroutine (initGame ());
			StartCoroutine (Util.NativeHelper.RequestGetCountry ());
		}

		public override void OnShown ()
		{
			// The OneSignal auto prompt is off, so init itself does not ask for notification
			// permission.
			OneSignal.StartInit ("YOUR_ONESIGNAL_APP_ID", null)
				.Settings (new System.Collections.Generic.Dictionary<string, bool> () {
					{ "kOSSettingsAutoPrompt", false }
				})
				.HandleNotificationOpened (result =>
				{
				}).EndInit ();
			Framework.Ad.AdManager.Instance.AutoLoadAndShowBanner = false;
			Framework.Ad.AdManager.Instance.LoadBanner();

			StartCoroutine (waitToLoadScene ());

			ALNOVIK.SceneManager.Loading (true);
		}

		System.Collections.IEnumerator initGame ()
		{
			Util.GameServiceManager.Authenticate ();
			yield return Util.CoroutineExtensions.StartCoroutine (this,G.Init ()).coroutine;
			_isLoaded = true;
		}

		System.Collections.IEnumerator waitToLoadScene ()
		{
			while (!_isLoaded)
				yield return null;

			// Tutorial step 1 is advanced to step 2 before gameplay opens. Otherwise, a saved game
			// resumes on MainUI page 1 with hold-to-resume, and the saved data is cleared after
			// the scene call.
			if (G.ProfileService.TutorialCurrentStep () == 1) {
				G.ProfileService.SaveTutorialCurrentStep (2);
				string gameplay = "Gameplay";
				if (Util.LocalDataHelper.UsePullControl ())
					gameplay = "Gameplay2";
				ALNOVIK.SceneManager.Scene (gameplay, true);
			} else if (G.GameDataService.HasSaved) {
				ALNOVIK.SceneManager.Scene ("MainUI", true, new MainUIController.MainUIData () {
					PageIndexToGo = 1,
					HoldToResume = true,
					LevelData = G.GameDataService.GetGameData
				});
				G.GameDataService.ClearGameData ();
			} else {
				ALNOVIK.SceneManager.Scene ("MainUI", true);
			}
		}
	}
}
