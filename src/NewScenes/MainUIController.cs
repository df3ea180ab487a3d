/*
 * Runs the main menu, which holds five tab views and switches between them through a tab group.
 * OnActive registers the views in a fixed order, so a view's position in _tabViews is the page
 * index the tab group reports; index 1 is home and 2 is shop. The views get callbacks that read
 * resume state and level data from the optional MainUIData passed in. OnShown doubles the drag
 * threshold, shows the banner, preloads ads, and after a short delay starts the menu music and
 * selects the page. OnHidden restores the threshold, and the back key needs two presses within two
 * seconds to quit.
 */
using System.Collections;
using System.Collections.Generic;
using static Battle.Controllers.BlockGenerator;
using DG.Tweening;
using NewScenes.UI;
using UI.Logic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Util;

namespace NewScenes
{
    public class MainUIController : ALNOVIK.Controller
    {
        /// <summary>
        /// Index 1 is HomeViewController because addView registers CollectionViewController first
        /// at index 0; pageChanged hides the frame only on this page.
        /// </summary>
        private const int PAGE_INDEX_START = 1;

        /// <summary>
        /// Tab group
        /// </summary>
        public MenuTabGroupController TabGroupController;

        [Header("TabViews")]
        public HomeViewController HomeViewController;
        public CollectionViewController CollectionViewController;
        public ShopViewController ShopViewController;
        public GachaViewController GachaViewController;
        public AchievementViewController AchievementViewController;

        public CanvasGroup FrameCanvasGroup;

        [Header("Tutorial")]
        public Image _blockPageRaycast;
        public Text _blockScrollRaycast;

        [Header("Texts")]
        [SerializeField]
        private Text _collectionTitle;

        [SerializeField]
        private Text _shopTitle;

        /// <summary>
        /// Null when the scene was opened without MainUIData; every getter below checks for that
        /// before reading it.
        /// </summary>
        private MainUIData _data;

        /// <summary>
        /// The order of addView calls fixes the index-to-view mapping that pageChanged relies on.
        /// </summary>
        private List<ITabView> _tabViews = new List<ITabView>();

        private int _currentPageIndex;

        /// <summary>
        /// True means the next back press only shows the exit toast; false marks the two-second
        /// window in which the next back press quits.
        /// </summary>
        private bool _isNeedShowToastExit;

        /// <summary>
        /// Kept so a new back press can stop the pending reset of _isNeedShowToastExit before
        /// starting another.
        /// </summary>
        private Coroutine _corWaitForExit;

        /// <summary>
        /// Saved in OnShown and written back in OnHidden, so the doubled threshold applies only
        /// while this menu is shown.
        /// </summary>
        private int _originalDragThreshold;

        public override string SceneName()
        {
            return "MainUI";
        }

        public override void OnActive(ALNOVIK.Data data)
        {
            // This order defines the page indexes: collection 0, home 1, shop 2, gacha 3,
            // achievement 4.
            addView(CollectionViewController);
            addView(HomeViewController);
            addView(ShopViewController);
            addView(GachaViewController);
            addView(AchievementViewController);
            GachaViewController.OnCompleteTutorial += onCompleteTutorial;
            // While a gacha roll runs, the page is dimmed by the blocking image and tab scrolling
            // is off; OnEndGacha undoes both.
            GachaViewController.OnStartGacha += () => { blockPageRaycast(); disableScroll(); };
            GachaViewController.OnEndGacha += () => { enablePageRaycast(); enableScroll(); };
            HomeViewController.IsResume = isResume;
            HomeViewController.GetLevelData = getLevelData;
            CollectionViewController.IsResume = isResume;
            CollectionViewController.GetLevelData = getLevelData;
            // Yields the ball id to resume only when resuming was requested and level data exists;
            // otherwise it yields an empty string.
            CollectionViewController.GetBallIsToResume = () =>
            {
                if (_data != null && _data.HoldToResume && _data.LevelData != null)
                {
                    return _data.LevelData.CurrentBallId;
                }
                return string.Empty;
            };

            TabGroupController.Init();
            TabGroupController.OnTabSelected = pageChanged;

            // The type test is false for null, so a missing or foreign data object falls back to
            // the home page.
            if (data != null && data is MainUIData)
            {
                _data = (MainUIData)data;
                _currentPageIndex = _data.PageIndexToGo;
            }
            else
            {
                _currentPageIndex = PAGE_INDEX_START;
            }

            _blockScrollRaycast.raycastTarget = true;

            enablePageRaycast();

            _collectionTitle.text = "COLLECTION";
            _shopTitle.text = "SHOP";

            _isNeedShowToastExit = true;
        }

        /// <summary>
        /// Waits 0.6 seconds and then the end of a frame before starting the menu loop and handing
        /// the stored page index to the tab group.
        /// </summary>
        IEnumerator showPage()
        {
            yield return new WaitForSeconds(0.6f);
            yield return new WaitForEndOfFrame();
            SoundManager.Instance.UnPauseLoop();
            SoundManager.Instance.PlayLoop(AudioTag.MENU_LOOP);

            TabGroupController.CurrentTabActive = _currentPageIndex;
        }

        private void onCompleteTutorial()
        {
            _blockScrollRaycast.raycastTarget = true;

            TabGroupController.DisableTutorialUI();

            enablePageRaycast();
        }

        private void blockPageRaycast()
        {
            _blockPageRaycast.gameObject.SetActive(true);
            // Activates the blocker and fades it to 75% alpha over 0.25 seconds; the active image
            // blocks input to the page beneath.
            _blockPageRaycast.DOFade(0.75f, 0.25f);
        }

        private void enablePageRaycast()
        {
            // Returns early when no blocking image is assigned.
            if (_blockPageRaycast == null)
            {
                return;
            }
            // Fades out only when the blocker is visible, and deactivates it once the 0.25-second
            // fade completes so it stops catching input.
            if (_blockPageRaycast.gameObject.activeSelf)
            {
                _blockPageRaycast.DOFade(0, 0.25f).OnComplete(() =>
                {
                    _blockPageRaycast.gameObject.SetActive(false);
                });
            }
        }

        public override void OnShown()
        {
            _originalDragThreshold = EventSystem.current.pixelDragThreshold;
            // For example, a threshold of 10 pixels becomes 20, so a touch must move farther
            // before it counts as a drag instead of a tap.
            EventSystem.current.pixelDragThreshold = _originalDragThreshold * 2;
            Framework.Ad.AdManager.Instance.ShowBanner();
            // Rewarded and interstitial ads are requested only when not already loaded, so each
            // showing of the menu leaves one of each ready.
            if (!Framework.Ad.AdManager.Instance.IsRewardedAdLoaded())
            {
                Framework.Ad.AdManager.Instance.LoadRewardedAd();
            }
            if (!Framework.Ad.AdManager.Instance.IsInterstitialLoaded())
            {
                Framework.Ad.AdManager.Instance.LoadInterstitial();
            }
            StartCoroutine(showPage());
        }

        public override void OnHidden()
        {
            EventSystem.current.pixelDragThreshold = _originalDragThreshold;
            Framework.Ad.AdManager.Instance.HideBanner();
        }

        private void addView(ITabView tabView)
        {
            _tabViews.Add(tabView);
            tabView.OnCreateView();
        }

        private void pageChanged(int nextPageIndex)
        {
            _currentPageIndex = nextPageIndex;
            // The view whose index matches gets OnFocus and every other view gets OnLoseFocus; an
            // index outside the list makes all of them lose focus.
            for (int i = 0, count = _tabViews.Count; i < count; i++)
            {
                ITabView tabView = _tabViews[i];
                if (nextPageIndex == i)
                {
                    tabView.OnFocus();
                }
                else
                {
                    tabView.OnLoseFocus();
                }
            }

            // The frame fades out over 0.5 seconds on the home page and back in on any other page.
            if (nextPageIndex == PAGE_INDEX_START)
            {
                FrameCanvasGroup.DOFade(0.0f, 0.5f);
            }
            else
            {
                FrameCanvasGroup.DOFade(1.0f, 0.5f);
            }

            trackingOpenTabView(nextPageIndex);
        }

        private void trackingOpenTabView(int pageIndex)
        {
            // Index 2 is ShopViewController, so only opening the shop tab sends this event.
            if (pageIndex == 2)
            {
                TrackingManager.TrackEvent(TrackingManager.EventType.button_shop);
            }
        }

        private bool isResume()
        {
            if (_data != null && _data.HoldToResume)
            {
                // Resuming applies only when the profile's current ball is the ball stored in the
                // level data.
                return G.ProfileService.CurrentBallData().Id == _data.LevelData.CurrentBallId;
            }
            return false;
        }

        private bool isProfileChanged()
        {
            return G.ProfileService.IsProfileChanged;
        }

        private void disableScroll()
        {
            TabGroupController.EnableScroll(false);
        }

        private void enableScroll()
        {
            TabGroupController.EnableScroll(true);
        }

        public override void OnKeyBack()
        {
            // Any pending reset is stopped first, so each toast gets a fresh two-second window.
            if (_corWaitForExit != null)
            {
                StopCoroutine(_corWaitForExit);
                _corWaitForExit = null;
            }
            // Example: a press at 0 s shows the toast, a press at 1.5 s quits, and a press at 3 s
            // would show the toast again instead.
            if (_isNeedShowToastExit)
            {
                _isNeedShowToastExit = false;
                _corWaitForExit = StartCoroutine(waitForExitGame(2.0f));
                NativeHelper.ShowToast("Press back again to exit.");
            }
            else
            {
                Application.Quit();
            }
        }

        private IEnumerator waitForExitGame(float time)
        {
            yield return new WaitForSeconds(time);
            _isNeedShowToastExit = true;
        }

        private LevelData getLevelData()
        {
            if (_data != null)
            {
                return _data.LevelData;
            }
            return null;
        }

        /// <summary>
        /// Optional data for opening this scene: the page to select, whether to resume, and the
        /// level data to resume from.
        /// </summary>
        public class MainUIData : ALNOVIK.Data
        {
            public int PageIndexToGo;
            public bool HoldToResume;
            public LevelData LevelData;
        }
    }
}
