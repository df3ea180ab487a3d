using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Data.Achievement;
using Data.Shop;
using Firebase.RemoteConfig;
using Framework.Ad;
using NewScenes;
using NewScenes.UI;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Util;
using Xunit;
using static Game.Tests.Scenes;
using XButtonView = UI.Presenters.XButton;

namespace Game.Tests
{
    /// <summary>
    /// Ads, feedback, rating and sound, through the game's own controllers and services.
    /// </summary>
    public class ServiceTests
    {
        [Fact]
        public void RemoteConfigAdIdsReachAdManagerAndAreKeptForTheNextStart()
        {
            World.Fresh();
            using (var server = new LocalServer(""))
            {
                FirebaseRemoteConfig.SetDefaults(new Dictionary<string, object>
                {
                    { "update_url_android", server.Url },
                    { "admob_banner_id_android", "remote-banner" },
                    { "admob_interstitial_id_android", "remote-interstitial" },
                    { "admob_reward_id_android", "remote-video" },
                });
                try
                {
                    // The first scene holds the AdManager before G.Init fetches the remote config;
                    // the fetch ends on a thread-pool thread.
                    Make<AdManager>("AdManager");
                    World.Run(G.Init());
                    // The fetch finishes on a thread-pool thread, so this waits by wall-clock time
                    // rather than by frames.
                    Assert.True(Until(() => PlayerPrefs.GetString("AdConfigurationKey").Contains("remote-video")));

                    // The saved ad configuration is JSON under this PlayerPrefs key.
                    var config = JObject.Parse(PlayerPrefs.GetString("AdConfigurationKey"));
                    Assert.Equal(server.Url, (string)config["Remote_URL"]);
                    Assert.Equal("remote-banner", (string)config["Admob_Banner_AUID"]);
                    Assert.Equal("remote-interstitial", (string)config["Admob_Interstitial_AUID"]);
                    Assert.Equal("remote-video", AdManager.Instance.ConfigData.Admob_Rewarded_AUID);

                    // PlayerPrefs are saved as the app ends; the next start reads them back, and its
                    // rewarded ad is the remote one.
                    PlayerPrefs.Save();
                    PlayerLoop.Reset();
                    Make<AdManager>("AdManager");
                    Assert.Equal(new[] { "remote-video" }, LoadRewardedAds(1));
                }
                finally
                {
                    // The defaults are cleared in finally, so later tests do not receive these
                    // ids.
                    FirebaseRemoteConfig.SetDefaults(new Dictionary<string, object>());
                }
            }
        }

        [Fact]
        public void AdManagerReadsTheMediationFromItsRemoteUrlAndPicksRewardedUnitsByTheirRatios()
        {
            World.Fresh();
            const string mediation = @"{ ""adnetwork_incentive"": [ { ""ad_host"": ""admob"", ""ad_ratio"": 100,
                ""ad_video_list"": [ { ""ad_unit_id"": ""video-a"", ""ad_unit_ratio"": 1 },
                                     { ""ad_unit_id"": ""video-b"", ""ad_unit_ratio"": 3 },
                                     { ""ad_unit_id"": ""video-off"", ""ad_unit_ratio"": 0 } ] } ] }";
            using (var server = new LocalServer(mediation))
            {
                StartWithMediationUrl(server.Url);

                // Until the mediation has arrived, the configured unit is used.
                Assert.True(Until(() => LoadRewardedAds(1)[0] != "config-video"));
                // The mediation URL is fetched exactly once, with GET.
                Assert.Equal("GET", server.Requests.Single().Method);

                // Ratios 1 : 3 : 0 mean video-b is expected 400 × 3/4 = 300 times, with a standard
                // deviation of √75 ≈ 8.7. The range of 240 to 360 is about seven of those.
                var picks = LoadRewardedAds(400);
                // A unit with ratio 0 is never picked.
                Assert.Equal(new[] { "video-a", "video-b" }, picks.Distinct().OrderBy(p => p));
                Assert.InRange(picks.Count(p => p == "video-b"), 240, 360);
            }
        }

        [Fact]
        public void AdManagerFailsTheAdLoadsWithoutThrowingWhenTheMediationGivesANetworkARatioButNoUnits()
        {
            World.Fresh();
            // Banners are given as an empty list, and the rewarded network has no video list at
            // all.
            const string mediation = @"{ ""adnetwork_nonincentive"": [ { ""ad_host"": ""admob"", ""ad_ratio"": 100, ""ad_banners"": [] } ],
                ""adnetwork_incentive"": [ { ""ad_host"": ""admob"", ""ad_ratio"": 100 } ] }";
            using (var server = new LocalServer(mediation))
            {
                StartWithMediationUrl(server.Url);

                // Once the mediation has arrived, each ad fails to load for want of a unit, and nothing throws.
                Assert.True(Until(() => LoadRewardedAds(1).Count == 0));
                Assert.False(AdManager.Instance.IsRewardedAdLoaded());
                AdManager.Instance.LoadBanner();
                AdManager.Instance.LoadInterstitial();
                Assert.False(AdManager.Instance.IsInterstitialLoaded());
            }
        }

        [Fact]
        public void ShopWatchVideoPaysAndSavesTheWatchAdCoinsWhenTheRewardedAdCompletes()
        {
            World.FreshWithData();
            Services();
            var shop = MakeShop();
            // MainUI builds and focuses its tabs, and loads a rewarded ad when it shows.
            shop.OnCreateView();
            shop.OnFocus();
            AdManager.Instance.LoadRewardedAd();
            int coins = G.ProfileService.Coin;
            int breaks = G.ProfileService.GetAchievementUnit(AchievementID.COMMERCIAL_BREAK);

            using (var scenes = new SceneWatch())
            {
                // The rows are built in ListIAPItem order, so the free item's index is also its
                // row's child index.
                int free = Array.FindIndex(IAPManager.Instance.ListIAPItem, i => i.Type == InAppType.FREE);
                var row = Get<UI.Presenters.Shop.ListShopItems>(shop, "_pListShopItems").ItemsParent.GetChild(free);
                Click(row.GetComponent<UI.Presenters.Shop.ShopItem>().PurchaseBtn);

                // The watch-ad reward varies within 16 to 23 coins.
                Assert.InRange(G.ProfileService.Coin - coins, 16, 23);
                Assert.Equal(breaks + 1, G.ProfileService.GetAchievementUnit(AchievementID.COMMERCIAL_BREAK));
                Assert.Equal(G.ProfileService.CoinText(), Get<Text>(shop, "_shopUserCoin").text);
                Assert.Equal(new[] { "ReceiveCoin" }, scenes.Loaded);
            }
            int paid = G.ProfileService.Coin - coins;
            G.Reload();
            // The reload shows that the paid amount was saved.
            Assert.Equal(coins + paid, G.ProfileService.Coin);
        }

        [Fact]
        public void OutOfCoinWatchOpensNoVideoUntilAnAdIsLoadedThenOnlyACompletedAdPaysTheCoins()
        {
            World.FreshWithData();
            Services();
            MainScene();
            using (var scenes = new SceneWatch())
            {
                OutOfCoinController popup = null;
                scenes.Build("OutOfCoin", () => popup = MakeOutOfCoin());
                ALNOVIK.SceneManager.View("OutOfCoin");
                int coins = G.ProfileService.Coin;
                int breaks = G.ProfileService.GetAchievementUnit(AchievementID.COMMERCIAL_BREAK);

                // No ad is loaded yet: NoVideo opens and a load starts.
                Click(popup.WatchAdBtn);
                Assert.Equal(new[] { "OutOfCoin", "NoVideo" }, scenes.Loaded);
                Assert.Equal(coins, G.ProfileService.Coin);

                // A video closed before its end pays nothing.
                GoogleMobileAds.Api.RewardBasedVideoAd.ClosedEarly = true;
                try
                {
                    Click(popup.WatchAdBtn);
                }
                finally
                {
                    GoogleMobileAds.Api.RewardBasedVideoAd.ClosedEarly = false;
                }
                // Neither coins nor the COMMERCIAL_BREAK unit move for an ad closed early.
                Assert.Equal(coins, G.ProfileService.Coin);
                Assert.Equal(breaks, G.ProfileService.GetAchievementUnit(AchievementID.COMMERCIAL_BREAK));

                // With an ad loaded, the next watch completes and pays.
                AdManager.Instance.LoadRewardedAd();
                Click(popup.WatchAdBtn);
                int paid = G.ProfileService.Coin - coins;
                Assert.InRange(paid, 16, 23);
                Assert.Equal(breaks + 1, G.ProfileService.GetAchievementUnit(AchievementID.COMMERCIAL_BREAK));
                Assert.Equal("ReceiveCoin", scenes.Loaded.Last());
                G.Reload();
                Assert.Equal(coins + paid, G.ProfileService.Coin);
            }
        }

        [Fact]
        public void FeedbackRefusesAnEmailWithoutAtOrAShortTextAndPostsAGoodOneAsJsonToTheSetUrl()
        {
            World.FreshWithData();
            Sound();
            MainScene();
            // The previous setting is kept and restored in finally, because environment variables
            // are process-wide.
            string setting = Environment.GetEnvironmentVariable("FEEDBACK_URL");
            using (var server = new LocalServer("ok"))
            using (var scenes = new SceneWatch())
            {
                Environment.SetEnvironmentVariable("FEEDBACK_URL", server.Url);
                try
                {
                    FeedbackForm form = null;
                    scenes.Build("Feedback", () => form = MakeFeedbackForm());
                    ALNOVIK.SceneManager.View("Feedback", false, true, new FeedbackForm.FeedbackFormData { Stars = 2 });
                    var email = Get<InputField>(form, "_email");
                    var text = Get<InputField>(form, "_content");
                    string forty = new string('x', 40);

                    // An email without "@" is refused, and so is a text of 39 characters, one
                    // below the 40 that is accepted.
                    foreach (var bad in new[] { new[] { "player.example.com", forty }, new[] { "player@example.com", forty.Substring(1) } })
                    {
                        email.text = bad[0];
                        text.text = bad[1];
                        form.OnSendFeedBackWithEffect();
                        // This gives the send effect time to play before checking that the form is
                        // still shown and nothing was posted.
                        Steps(1f);
                        Assert.True(Get<GameObject>(form, "_feedBackForm").activeSelf);
                        Assert.Empty(server.Requests);
                    }

                    email.text = "player@example.com";
                    text.text = forty;
                    form.OnSendFeedBackWithEffect();
                    // The post is made off the main thread, so this waits by wall-clock time.
                    Assert.True(Until(() => server.Requests.Count > 0));
                    var request = server.Requests.Single();
                    Assert.Equal("POST", request.Method);
                    var json = JObject.Parse(request.Body);
                    Assert.Equal("player@example.com", (string)json["Email"]);
                    Assert.Equal(forty, (string)json["Feedback"]);
                    // The rating is the star count the form was opened with.
                    Assert.Equal(2, (int)json["Rating"]);
                    Assert.Equal(Application.identifier, (string)json["PackageName"]);

                    // The thank-you panel shows, then the form closes itself.
                    Assert.True(Until(() => form == null));
                }
                finally
                {
                    Environment.SetEnvironmentVariable("FEEDBACK_URL", setting);
                }
            }
        }

        [Fact]
        public void RatingOneToThreeStarsOpensFeedbackAndFourOrFiveGoToTheStore()
        {
            World.FreshWithData();
            Sound();
            MainScene();
            var console = new StringWriter();
            TextWriter stdout = Console.Out;
            // The store link is seen as an "OpenURL:" line on the console, so the console output
            // is captured and restored in finally.
            Console.SetOut(console);
            try
            {
                using (var scenes = new SceneWatch())
                {
                    RatingController rating = null;
                    scenes.Build("Rating", () => rating = MakeRating());
                    ALNOVIK.SceneManager.View("Rating");
                    rating.OnUserRateGame(3);
                    Steps(2f);
                    Assert.Equal(new[] { "Rating", "Feedback" }, scenes.Loaded);
                    Assert.DoesNotContain("OpenURL", console.ToString());
                    // After three stars the flag is 0; after four it is 1.
                    Assert.Equal(0, PlayerPrefs.GetInt("need_show_rating"));

                    ALNOVIK.SceneManager.View("Rating");
                    rating.OnUserRateGame(4);
                    Steps(2f);
                    Assert.Equal(new[] { "Rating", "Feedback", "Rating" }, scenes.Loaded);
                    Assert.Contains("OpenURL: market://details?id=" + Application.identifier, console.ToString());
                    Assert.Equal(1, PlayerPrefs.GetInt("need_show_rating"));
                }
            }
            finally
            {
                Console.SetOut(stdout);
            }
        }

        [Fact]
        public void SoundAndMusicTogglesAreKeptInPlayerPrefsAndReadBackBySoundManager()
        {
            World.Fresh();
            Sound();
            var sound = MakeToggle<SoundButton>();
            // One frame runs the toggle's Start before it is clicked.
            PlayerLoop.Step();
            sound.onClick.Invoke();
            Assert.False(SoundManager.Instance.IsEnableSoundEffect);
            Assert.Equal("off", Get<Image>(sound.GetComponent<SoundButton>(), "_icon").sprite.name);

            // The next start reads the saved choice; music was left on.
            PlayerLoop.Reset();
            Sound();
            Assert.False(SoundManager.Instance.IsEnableSoundEffect);
            Assert.True(SoundManager.Instance.IsEnableMusicBG);
            var music = MakeToggle<MusicButton>();
            PlayerLoop.Step();
            // Music is switched off at this start; sound effects stay off from the last one.
            music.onClick.Invoke();

            PlayerLoop.Reset();
            Sound();
            Assert.False(SoundManager.Instance.IsEnableSoundEffect);
            Assert.False(SoundManager.Instance.IsEnableMusicBG);
        }

        // ---- building what a scene would hold ----

        private static T Make<T>(string name) where T : Component
        {
            return new GameObject(name).AddComponent<T>();
        }

        private static T Child<T>(Component parent, string name) where T : Component
        {
            var child = Make<T>(name);
            child.transform.SetParent(parent.transform, false);
            return child;
        }

        private static void Texts(Component target, params string[] fields)
        {
            foreach (var field in fields)
                Set(target, field, Child<Text>(target, field));
        }

        /// <summary>A panel that the popups scale and fade.</summary>
        private static GameObject Panel(Component parent, string name)
        {
            var panel = Child<RectTransform>(parent, name).gameObject;
            panel.AddComponent<CanvasGroup>();
            return panel;
        }

        private static XButtonView ButtonView(Component parent, string name)
        {
            return Child<Image>(parent, name).gameObject.AddComponent<XButtonView>();
        }

        /// <summary>The popups open over the main scene, as in the game.</summary>
        private static void MainScene()
        {
            ALNOVIK.SceneManager.Scene("MainUI", false);
        }

        private static ShopViewController MakeShop()
        {
            var row = Make<UI.Presenters.Shop.ShopItem>("ShopItem");
            // The row template is kept inactive, so its own Awake and OnEnable do not run.
            row.gameObject.SetActive(false);
            row.BundleImage = Child<UI.Presenters.XImage>(row, "Bundle");
            row.CoinValue = Child<UI.Presenters.XLabel>(row, "Coin");
            row.CostValue = Child<UI.Presenters.XLabel>(row, "Cost");
            row.BonusValue = Child<UI.Presenters.XLabel>(row, "Bonus");
            row.PurchaseBtn = ButtonView(row, "Purchase");
            row.Tag = Child<UI.Presenters.XImage>(row, "Tag");
            row.PurchaseImage = Child<UI.Presenters.XImage>(row, "PurchaseImage");
            row.WatchImage = Child<UI.Presenters.XImage>(row, "Watch");

            var shop = Make<ShopViewController>("Shop");
            var list = Child<UI.Presenters.Shop.ListShopItems>(shop, "List");
            Set(list, "_itemsParent", Child<Transform>(list, "Items"));
            Set(list, "_itemPrefab", row);
            Set(shop, "_pListShopItems", list);
            Texts(shop, "_shopUserCoin");
            return shop;
        }

        private static OutOfCoinController MakeOutOfCoin()
        {
            var popup = Make<OutOfCoinController>("OutOfCoin");
            popup.WatchAdBtn = ButtonView(popup, "Watch");
            popup.PurchaseBtn = ButtonView(popup, "Purchase");
            popup.CloseBtn = ButtonView(popup, "Close");
            popup.MainCanvas = popup.gameObject.AddComponent<Canvas>();
            Texts(popup, "_title", "_content", "_watch", "_buynow");
            return popup;
        }

        private static FeedbackForm MakeFeedbackForm()
        {
            var form = Make<FeedbackForm>("Feedback");
            Set(form, "_feedBackForm", Panel(form, "Form"));
            Set(form, "_thanksForYourFeedBack", Panel(form, "Thanks"));
            Texts(form, "_feedbackTitle", "_feedbackContent1", "_feedbackContent2", "_title",
                "_emailPlaceholder", "_feedbackPlaceholder", "_sendText");
            foreach (var field in new[] { "_email", "_content" })
            {
                var input = Child<InputField>(form, field);
                input.textComponent = Child<Text>(input, "Text");
                Set(form, field, input);
            }
            return form;
        }

        private static RatingController MakeRating()
        {
            var rating = Make<RatingController>("Rating");
            Set(rating, "_whatDoYouThink", Panel(rating, "WhatDoYouThink"));
            Set(rating, "_pleaseRateUsOnStore", Panel(rating, "RateOnStore"));
            Set(rating, "_listActiveStars", Enumerable.Range(1, 5).Select(i => Child<Transform>(rating, "Star" + i).gameObject).ToArray());
            Texts(rating, "_title", "_content", "_titleRate", "_contentHappy", "_contentRateOnStore");
            return rating;
        }

        /// <summary>A sound or music toggle on its button, with its icon and sprites; the button is returned.</summary>
        private static Button MakeToggle<T>() where T : MonoBehaviour
        {
            var button = Make<Button>(typeof(T).Name);
            // Kept inactive while the fields are set: Unity defers the toggle's Awake and OnEnable
            // until activation, so they see the icon and sprites.
            button.gameObject.SetActive(false);
            var toggle = button.gameObject.AddComponent<T>();
            Set(toggle, "_button", button);
            Set(toggle, "_icon", Child<Image>(toggle, "Icon"));
            foreach (var field in new[] { "_spriteOn", "_spriteHighlightOn", "_spriteOff", "_spriteHighlightOff" })
                Set(toggle, field, new Sprite { name = field == "_spriteOff" ? "off" : field });
            button.gameObject.SetActive(true);
            return button;
        }

        // ---- driving ----

        /// <summary>A tap on a button view: its press effect plays, then the click reaches the logic.</summary>
        private static void Click(XButtonView button)
        {
            button.OnPointerClick(null);
            Steps(0.5f);
        }

        private static void Steps(float seconds)
        {
            // One step per 1/60 s, so half a second is about 30 frames.
            for (float t = 0; t < seconds; t += 1f / 60f)
                PlayerLoop.Step();
        }

        /// <summary>Runs frames until done, for at most the given wall-clock time (for work off the main thread).</summary>
        private static bool Until(Func<bool> done, double seconds = 10)
        {
            var deadline = DateTime.UtcNow.AddSeconds(seconds);
            while (!done())
            {
                if (DateTime.UtcNow > deadline)
                    return false;
                PlayerLoop.Step();
                // The short sleep gives thread-pool work, such as a fetch or a post, time to
                // finish between frames.
                Thread.Sleep(2);
            }
            return true;
        }

        /// <summary>
        /// The remote config gives AdManager the mediation URL (with "config-video" as the
        /// rewarded unit), and the next start's AdManager reads it.
        /// </summary>
        private static void StartWithMediationUrl(string url)
        {
            // Saving and then restarting the loop stands for the next app start, whose AdManager
            // reads the saved data.
            Make<AdManager>("AdManager").UpdateAdsData(url, null, null, "config-video");
            PlayerPrefs.Save();
            PlayerLoop.Reset();
            Make<AdManager>("AdManager");
        }

        /// <summary>Loads that many rewarded ads and gives the ad unit each one loaded.</summary>
        private static List<string> LoadRewardedAds(int count)
        {
            var units = new List<string>();
            Action<string> loaded = units.Add;
            // The event is static, so the handler is removed in finally to keep later loads from
            // adding to this list.
            AdManager.OnRewardedAdLoadedEvent += loaded;
            try
            {
                for (int i = 0; i < count; i++)
                    AdManager.Instance.LoadRewardedAd();
            }
            finally
            {
                AdManager.OnRewardedAdLoadedEvent -= loaded;
            }
            return units;
        }

        /// <summary>
        /// An HTTP server on 127.0.0.1 and a free port, for this test only: it answers every
        /// request with the given body and keeps the requests it got.
        /// </summary>
        private sealed class LocalServer : IDisposable
        {
            public readonly string Url;
            private readonly ConcurrentQueue<(string Method, string Body)> _requests = new ConcurrentQueue<(string, string)>();
            private readonly HttpListener _listener = new HttpListener();

            public LocalServer(string body)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                // The probe only reserves a free port number and is stopped so that HttpListener
                // can bind it.
                probe.Stop();
                Url = "http://127.0.0.1:" + port + "/";
                _listener.Prefixes.Add(Url);
                _listener.Start();
                // Requests are served off the caller's thread, so the test's main loop keeps
                // running.
                Task.Run(() => serve(Encoding.UTF8.GetBytes(body)));
            }

            public List<(string Method, string Body)> Requests
            {
                // A copy is returned, so the caller's list does not change while later requests
                // arrive.
                get { return _requests.ToList(); }
            }

            private async Task serve(byte[] body)
            {
                try
                {
                    while (true)
                    {
                        // The loop ends when Dispose closes the listener: the pending
                        // GetContextAsync then throws, and the catch below ends the task.
                        var context = await _listener.GetContextAsync();
                        using (var reader = new StreamReader(context.Request.InputStream))
                            _requests.Enqueue((context.Request.HttpMethod, reader.ReadToEnd()));
                        // The length is set before the body is written, so the response is sent
                        // with that length.
                        context.Response.ContentLength64 = body.Length;
                        context.Response.OutputStream.Write(body, 0, body.Length);
                        context.Response.Close();
                    }
                }
                catch (Exception)
                {
                    // Stopped.
                }
            }

            public void Dispose()
            {
                _listener.Close();
            }
        }
    }
}
