/*
 * Runs one ball-and-block match inside a scene controller: it wires the UI buttons and labels,
 * drives the turn loop, changes time speed for pausing and fast forward, and handles loss, the
 * continue offer, game over and restart. The gameLoop coroutine is the spine. Each turn it waits
 * for aiming, shoots, waits for the last ball, adds new balls, then asks BlockGenerator for a new
 * row and a loss check. Coins picked up in a turn sit in _collectedCoinInLevel until the turn ends
 * or the game is saved, and only then move into the profile. A loss hands control to dialogs whose
 * callbacks restart the loop through oneMoreChance, rebuild it through onReset, or leave the
 * scene, while match duration and coin totals persist in PlayerPrefs for tracking.
 */
namespace NewScenes
{

	using ALNOVIK;
	using Framework;
	using UnityEngine;
	using System;
	using System.Collections;
	using UnityEngine.UI;
	using DG.Tweening;
	using Profile;
	using Util;

	using Battle.Menu;
	using Battle.Controllers;
	using Battle.Components;

    using System.Collections.Generic;
    using Battle.Statistics;

    // ReSharper disable once InconsistentNaming
    public class GameplayController : Controller
    {
        #region Nested Types
        /// <summary>
        /// Passed to OnActive; when NeedResumeGame is set, LevelData is kept and later restored by
        /// gameLoop instead of starting a new match.
        /// </summary>
        public class GameplayData : Data
        {
            public bool NeedResumeGame;
            public BlockGenerator.LevelData LevelData;
        }
        #endregion

        #region Fields
        /// <summary>
        /// Set in Awake to this controller's transform so other code can reach the gameplay
        /// hierarchy through a static; it holds whichever instance woke last.
        /// </summary>
        public static Transform GameplayRoot;

        public BallController BallController;
        public BlockGenerator BlockGenerator;
        public InputController InputController;
        public HighScoreEffect HighScoreEffect;
        public HighScoreEffect BoardClearedEffect;
        public MenuController MenuController;
        public TutorialController TutorialController;
        public Floor Floor;

        public Camera GameplayCamera;
        public RectTransform CanvasRectTransform;

        public GameObject FastForwardButton;
        public GameObject MagnetButton;

        public Image FastForwardSmallCircle;
        public Image MagnetIcon;
        public Image BallIcon;

        [Header("Collecting Effects")]
        [SerializeField]
        private global::UI.CollectCoinEffect _addCoinEffect;

        [SerializeField]
        private Transform _coinImage;

        [SerializeField]
        private global::UI.CollectBallEffect _addBalLEffect;
        [SerializeField]
        private Transform _addBallTarget;

        public global::UI.Presenters.XButton PausedBt;
        public global::UI.Presenters.XButton PauseTextBtn;

        public global::UI.Presenters.XButton HomeBt;
        private global::UI.Logic.XButton _pausedBt;
        private global::UI.Logic.XButton _homeBt;

        public global::UI.Presenters.XButton ResetBt;
        private global::UI.Logic.XButton _resetBt;

        public global::UI.Presenters.XLabel HighScore;
        private global::UI.Logic.XLabel _highScore;

        public global::UI.Presenters.XLabel Coin;
        private global::UI.Logic.XLabel _coin;

        public global::UI.Presenters.XLabel CollectedBalls;
        private global::UI.Logic.XLabel _collectedBalls;

        public global::UI.Presenters.XButton HelpBt;
        private global::UI.Logic.XButton _helpBt;

        /// <summary>
        /// _needUpdateTurnDuration is true from the moment a shot starts until its last ball is
        /// gone. While it is true, Update adds scaled frame time to _currentTurnDuration, which
        /// drives the 6-second fast-forward and 8-second magnet thresholds.
        /// </summary>
        private bool _needUpdateTurnDuration;
        private float _currentTurnDuration;
        /// <summary>
        /// Captured from BallIcon on the first focus that has a ball sprite; Vector2.zero marks it
        /// as not yet recorded.
        /// </summary>
        private Vector2 _originalBallIconSize = Vector2.zero;

        #endregion

        #region Fields - Gameplay
        /// <summary>
        /// Set by OnActive from resume data and consumed once by gameLoop; both are cleared there
        /// and in onReset, so a later loop starts a fresh match.
        /// </summary>
        private bool _isResume;
        private BlockGenerator.LevelData _levelCache;

        /// <summary>
        /// True once the new-high-score effect has played in this match; it is saved with the
        /// board, so a resumed match does not play it again.
        /// </summary>
        private bool _isShowedHighScore;

        private bool _isPaused;
        private bool _needUpdateMagnetPosition = false;

        /// <summary>
        /// Holds the magnet button's looping pulse. It is killed before a new one is built and when
        /// the magnet button is released.
        /// </summary>
        private Sequence _ffSmallCircleScaleSequence;

        private Tweener _ffTweener;

        /// <summary>
        /// _isOneMoreChance means the next loss offers a continue. gameLoop flips it at every loss,
        /// so losses alternate between the offer and game over, and onReset sets it back to true.
        /// _needSave decides whether saveGame writes the board; it is false while a lost board is
        /// on screen.
        /// </summary>
        private bool _isOneMoreChance = true;
        private bool _needSave = true;

        private bool _needResumeAfterShowHowToPlay;

        private int _currentCoin;
        private int _collectedCoinInLevel;

        /// <summary>
        /// Holds oneMoreChance back until OnFocus(true) or OnShown clears it, so rows are removed
        /// only after this controller is in front again.
        /// </summary>
        private bool _waitDoOneMoreChance;

        private bool _isGoingHome;
        private bool _isShowingWarningDialog;

        /// <summary>
        /// True when the continue was paid for with a rewarded ad; it is passed to the game over
        /// screen and saved with the board.
        /// </summary>
        private bool _isDoOMC;

        /// <summary>
        /// Scaled seconds not yet counted toward the play-time achievement; countTimePlayed keeps
        /// it near or below one second.
        /// </summary>
        private float _timePlayed = 0;
        #endregion

        #region Profile Reference
        public ProfileService ProfileService { get { return G.ProfileService; } }

        public StatisticsCenter StatisticsCenter
        {
            get
            {
                return G.StatisticsCenter;
            }
        }
        #endregion

        #region Gameplay
        /// <summary>
        /// The game loop coroutine.
        /// </summary>
        private Coroutine _gameLoopCoroutine;

        private bool _activeGameplay;

        /// <summary>
        /// average time for block to move in seconds. Use as reference to calculate when to shoot
        /// </summary>
        private float _blockFinishMoveInSeconds;
        #endregion

        /// <summary>
        /// Time.time when this screen last gained focus. Zero means no open span, so no close event
        /// is sent.
        /// </summary>
        private float _focusStartTime;
        #region Unity Behaviours

        public override string SceneName()
        {
            return "Gameplay";
        }

        public void Awake()
        {
            GameplayRoot = transform;
        }

        /// <summary>
        /// On mobile a paused app may be ended without a quit callback, so the game is also saved
        /// when the app is paused.
        /// </summary>
        public void OnApplicationQuit()
        {
            saveGame();
        }

        public void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus)
                saveGame();
        }

        /// <summary>
        /// Commits turn coins and the best level to the profile. Then, unless a lost board is
        /// showing, it stores the board snapshot with the continue, high-score and ad-continue
        /// flags so a later OnActive can resume it.
        /// </summary>
        private void saveGame()
        {
            // Coins from the current turn are not yet in the profile, so they are committed and
            // cleared before the profile is saved, so they are not counted twice.
            if (_collectedCoinInLevel > 0)
            {
                G.ProfileService.AddCoin(_collectedCoinInLevel);
                addMatchCollectedCoins(_collectedCoinInLevel);
                _collectedCoinInLevel = 0;
            }
            updateBestLevel();
            G.ProfileService.Save();
            if (_needSave)
            {
                BlockGenerator.LevelData data = BlockGenerator.CacheData;
                data.IsOneMoreChance = _isOneMoreChance;
                data.IsShowHighScore = _isShowedHighScore;
                data.IsDoOMC = _isDoOMC;
                G.GameDataService.SetGameData(data);
                G.GameDataService.Save();
            }
        }

        /// <summary>
        /// Sends the play-span event when the app loses focus. Gaining app focus sets the start to
        /// zero, so after a return the next loss sends nothing until OnFocus(true) opens a new
        /// span. Example: focus at 100 s and loss at 250.7 s gives int 150, which is 2.5 minutes; a
        /// span under one second truncates to 0 and is skipped.
        /// </summary>
        private void OnApplicationFocus(bool focus)
        {
            if (focus)
            {
                _focusStartTime = 0;
            }
            else
            {
                var playTime = (int)(Time.time - _focusStartTime);
                if (playTime > 0 && _focusStartTime > 0)
                {
                    var parameters = new Dictionary<string, object>();
                    var durationInMinutes = playTime / 60f;
                    parameters[TrackingManager.ParameterName.VALUE_TO_SUM] = durationInMinutes;

                    // The minutes value fills both the summed value and the content id; the
                    // content type is the bucket from GetDurationGroup.
                    parameters[TrackingManager.ParameterName.CONTENT_ID] = durationInMinutes;
                    parameters[TrackingManager.ParameterName.CONTENT_TYPE] = TrackingManager.GetDurationGroup(durationInMinutes);
                    TrackingManager.TrackEvent(TrackingManager.EventType.screen_close_action_phase, parameters);
                }
            }
        }

        /// <summary>
        /// Registers the floor with GameObjectMapper, marks the frequent collision sounds as
        /// regular tags, and routes BlockGenerator's coin and ball pickups to CollectedCoin and
        /// CollectedBall.
        /// </summary>
        public void Start()
        {
            MenuController.HideAll();
            GameObjectMapper.Instance.Init();
            GameObjectMapper.Instance.Add(Floor.gameObject, Floor);

            SoundManager.Instance.AddRegularTag(AudioTag.BALL_HIT_BLOCK);
            SoundManager.Instance.AddRegularTag(AudioTag.LASER);
            SoundManager.Instance.AddRegularTag(AudioTag.SPLIT_BALL);

            BlockGenerator.OnCoinCollected = CollectedCoin;
            BlockGenerator.OnBallCollected = CollectedBall;

            Application.targetFrameRate = 60; //set default frame rate
        }

        /// <summary>
        /// Starts the first game loop and clears the continue wait. The welcome achievement is
        /// granted only while its count is below one, so it is given once. Rewarded and
        /// interstitial ads are requested only if they are not already loaded.
        /// </summary>
        public override void OnShown()
        {
            TutorialController.Init();
            _waitDoOneMoreChance = false;
            startCoroutineGameLoop();

            var welcomeAchievementUnit = G.ProfileService.GetAchievementUnit(global::Data.Achievement.AchievementID.WELCOME_ON_BOARD);
            if (welcomeAchievementUnit < 1)
            {
                 G.ProfileService.AddAchievementUnit(global::Data.Achievement.AchievementID.WELCOME_ON_BOARD, 1);
            }

            Framework.Ad.AdManager.Instance.ShowBanner();

            if (!Framework.Ad.AdManager.Instance.IsRewardedAdLoaded())
                Framework.Ad.AdManager.Instance.LoadRewardedAd();
            if (!Framework.Ad.AdManager.Instance.IsInterstitialLoaded())
                Framework.Ad.AdManager.Instance.LoadInterstitial();
        }

        /// <summary>
        /// Data that is not GameplayData, or that has NeedResumeGame false, leaves _isResume
        /// unchanged and a new match follows. The remote score check runs later through a
        /// coroutine, and the presenters are built here.
        /// </summary>
        public override void OnActive(Data data)
        {
            if (data != null && data is GameplayData)
            {
                var gameData = (GameplayData)data;
                if (gameData.NeedResumeGame)
                {
                    _isResume = true;
                    _levelCache = gameData.LevelData;
                }
            }
            StartCoroutine(loadScore());
            initPresenters();
        }

        /// <summary>
        /// Waits one second before asking the game service for the remote score; the answer arrives
        /// through onLoadScoreCallback.
        /// </summary>
        private IEnumerator loadScore()
        {
            yield return new WaitForSeconds(1);
            GameServiceManager.SetLoadScoreCallback(onLoadScoreCallback);
            GameServiceManager.LoadScore();
        }

        /// <summary>
        /// Unregisters itself so it handles a single answer. A remote score above the local best
        /// replaces the best and updates the label, a lower one is answered by sending the local
        /// best up, and equal scores change nothing. Example: remote 55 and local 40 make the best
        /// 55.
        /// </summary>
        private void onLoadScoreCallback(int score)
        {
            GameServiceManager.SetLoadScoreCallback(null);
            if (score > G.ProfileService.BestLevel)
            {
                G.ProfileService.SetBestLevel(score);
                G.ProfileService.Save();
                _highScore.Value = ProfileService.BestLevel.ToString();
            }
            else if (score < G.ProfileService.BestLevel)
            {
                GameServiceManager.SendScore(G.ProfileService.BestLevel);
            }
        }

        /// <summary>
        /// On regaining focus it shows the chosen ball's sprite, refreshes the coin label and opens
        /// the play span. It also clears _waitDoOneMoreChance, which lets a pending oneMoreChance
        /// coroutine proceed once focus returns.
        /// </summary>
        public override void OnFocus(bool isFocus)
        {
            if (isFocus)
            {
                var ballData = G.ProfileService.CurrentBallData();
                if (ballData != null && ballData.BallSprite != null)
                {
                    if (_originalBallIconSize == Vector2.zero)
                        _originalBallIconSize = BallIcon.rectTransform.sizeDelta;
                    var sprite = AssetPath.Load<Sprite>(ballData.BallSprite);
                    BallIcon.sprite = sprite;
                }
                updateCoin();
                _waitDoOneMoreChance = false;
                TrackingManager.TrackEvent(TrackingManager.EventType.screen_action_phase);
                _focusStartTime = Time.time;
            }
        }

        /// <summary>
        /// Hides the banner and closes the play span opened by OnFocus, using the same minute math
        /// as OnApplicationFocus. It then zeroes the start so the span is not sent twice.
        /// </summary>
        public override void OnHidden()
        {
            Framework.Ad.AdManager.Instance.HideBanner();
            
            var playTime = (int)(Time.time - _focusStartTime);
            if (playTime > 0 && _focusStartTime > 0)
            {
                var parameters = new Dictionary<string, object>();
                var durationInMinutes = playTime / 60f;
                parameters[TrackingManager.ParameterName.VALUE_TO_SUM] = durationInMinutes;

                parameters[TrackingManager.ParameterName.CONTENT_ID] = durationInMinutes;
                parameters[TrackingManager.ParameterName.CONTENT_TYPE] = TrackingManager.GetDurationGroup(durationInMinutes);
                TrackingManager.TrackEvent(TrackingManager.EventType.screen_close_action_phase, parameters);
                _focusStartTime = 0;
            }
        }

        /// <summary>
        /// Empty, so the back key does nothing on this screen.
        /// </summary>
        public override void OnKeyBack()
        {
        }

        /// <summary>
        /// Builds the logic object behind each presenter and binds them all at the end. The pause
        /// icon and pause text share one logic button, so both toggle the same state.
        /// </summary>
        private void initPresenters()
        {
            //Pause game
            _pausedBt = new global::UI.Logic.XButton();
            // Passes the opposite of the current state, so one button both pauses and resumes.
            _pausedBt.OnClick += _ => pauseGame(!_isPaused);
            //Home
            _homeBt = new global::UI.Logic.XButton();
            _homeBt.OnClick += _ =>
            {
                // Ignores taps while the reset warning is open or a trip home has begun, so only
                // one scene change is issued.
                if (_isShowingWarningDialog || _isGoingHome)
                    return;
                _isGoingHome = true;
                // Time.timeScale is global and pausing leaves it at 0, so it is restored before
                // leaving the scene.
                Time.timeScale = 1;
                saveGame();
                // The flags are copied onto the cache again, and the cache goes to MainUI with
                // HoldToResume so the board can be resumed from there.
                var cacheData = BlockGenerator.CacheData;
                cacheData.IsOneMoreChance = _isOneMoreChance;
                cacheData.IsShowHighScore = _isShowedHighScore;
                cacheData.IsDoOMC = _isDoOMC;
                SceneManager.Scene("MainUI", true, new MainUIController.MainUIData
                {
                    PageIndexToGo = 1,
                    HoldToResume = true,
                    LevelData = BlockGenerator.CacheData
                });
                TrackingManager.TrackEvent(TrackingManager.EventType.button_home_from_pause);
            };
            //Reset
            _resetBt = new global::UI.Logic.XButton();
            _resetBt.OnClick += _ =>
            {
                // Blocked once going home has started. _isShowingWarningDialog stays true until
                // the dialog is hidden, which blocks the home button meanwhile.
                if (_isGoingHome)
                    return;
                _isShowingWarningDialog = true;
                SceneManager.View("YesNoDialog", false, true, new YesNoDialog.YesNoDialogData
                {
                    Content = "Your current game will be cleared, all items will not be saved",
                    Title = "ARE YOU SURE?",
                    OnShown = ctrl =>
                    {
                        var parameters = new Dictionary<string, object>();
                        parameters[TrackingManager.ParameterName.CONTENT_TYPE] = "PauseMenu";
                        TrackingManager.TrackEvent(TrackingManager.EventType.button_retry, parameters);
                        var diag = (YesNoDialog)ctrl;
                        diag.OnResult = result =>
                        {
                            // On yes, the saved board is dropped and the best level kept. The
                            // pause state is undone for sound, input, menu and time scale, and the
                            // match statistics session is closed and stored. onReset then rebuilds
                            // the board after the dialog closes.
                            if (result == YesNoDialog.PopupYesNoResult.Yes)
                            {
                                Time.timeScale = 1;
                                G.GameDataService.ClearGameData();
                                updateBestLevel();
                                SoundManager.Instance.UnPauseLoop();
                                _isPaused = false;
                                InputController.OnResume();
                                MenuController.ForceHide();
                                var session = StatisticsCenter.EndMatch(BlockGenerator.Level);
                                G.MatchSessionService.AddNewSession(session);
                                SceneManager.Close(true);
                                StartCoroutine(onReset());
                            }
                            else
                            {
                                SceneManager.Close(true);
                            }
                        };
                    },
                    OnHidden = ctrl =>
                    {
                        // Runs on either answer: it clears the guard and saves the profile.
                        _isShowingWarningDialog = false;
                        G.ProfileService.Save();
                    }
                });
            };
            //Collected Coin
            _highScore = new global::UI.Logic.XLabel();
            _highScore.Value = ProfileService.BestLevel.ToString();
            //Coin
            _coin = new global::UI.Logic.XLabel();
            // Starts from the profile; later calls to updateCoin add the coins collected in the
            // current turn.
            _currentCoin = ProfileService.Coin;
            // N0 formats with group separators and no decimals, so 12345 shows as 12,345 in an
            // English culture.
            _coin.Value = _currentCoin.ToString("N0");
            //Collected Ball
            _collectedBalls = new global::UI.Logic.XLabel();
            _collectedBalls.Value = string.Empty;

            _helpBt = new global::UI.Logic.XButton();
            _helpBt.OnClick += delegate {
                // Remembers whether the game was running. Only then is it paused while the help
                // view shows and resumed when it hides, so a game that was already paused stays
                // paused.
                _needResumeAfterShowHowToPlay = !_isPaused;
                SceneManager.View("HowToPlay", false, true, new Data
                {
                    OnShown = (ctrl) =>
                    {
                        if (_needResumeAfterShowHowToPlay)
                            pauseGame();
                    },
                    OnHidden = (ctrl) =>
                    {
                        if (_needResumeAfterShowHowToPlay)
                            resumeGame();
                    }
                });
                TrackingManager.TrackEvent(TrackingManager.EventType.button_tutorial_ap);
            };
            //Bind Action
            PausedBt.AcceptLogic(_pausedBt);
            PauseTextBtn.AcceptLogic(_pausedBt);
            HomeBt.AcceptLogic(_homeBt);
            ResetBt.AcceptLogic(_resetBt);
            HighScore.AcceptLogic(_highScore);
            Coin.AcceptLogic(_coin);
            CollectedBalls.AcceptLogic(_collectedBalls);
            HelpBt.AcceptLogic(_helpBt);
        }
        #endregion

        #region Knee Boost?
        /// <summary>
        /// Counts scaled play time in whole seconds toward the ALL_THIS_TIME achievement and the
        /// stored match duration. Because Time.deltaTime is scaled, nothing accrues at time scale 0
        /// and it accrues twice as fast during fast forward. Example: 0.98 plus a 0.03 frame is
        /// 1.01, so one unit is added and 0.01 carries over; at most one unit is added per frame.
        /// </summary>
        private void countTimePlayed()
        {
            _timePlayed += Time.deltaTime;
            if (_timePlayed - 1 > 0)
            {
                _timePlayed -= 1;
                G.ProfileService.AddAchievementUnit(global::Data.Achievement.AchievementID.ALL_THIS_TIME, 1);
                addMatchDuration(1f);
            }
        }

        /// <summary>
        /// While not paused, each frame times the current shot for the helper buttons, hides those
        /// buttons between shots, and counts down the shoot lock set after each new row. Play time
        /// is counted even when paused, where scaled time adds nothing.
        /// </summary>
        private void Update()
        {
            if (!_isPaused)
            {
                if (_needUpdateTurnDuration)
                {
                    _currentTurnDuration += Time.deltaTime;
                    // Example: after 6 s of a shot in flight the fast-forward button appears and
                    // time doubles, which also speeds this timer. At 8 s the magnet button
                    // appears; if it was placed before the first ball left, it is re-aligned once
                    // BallController reports that ball removed.
                    if (_currentTurnDuration >= 6f && FastForwardButton != null)
                    {
                        ShowFastForward();
                    }
                    if (_currentTurnDuration >= 8f && MagnetButton != null)
                    {
                        if (!MagnetButton.activeSelf)
                        {
                            ShowMagnetButton();
                        }
                        else if (_needUpdateMagnetPosition && BallController.IsFirstBallRemoved)
                        {
                            UpdateMagnetPosition();
                        }
                    }
                }
                else
                {
                    if (FastForwardButton != null && FastForwardButton.activeSelf)
                        HideFastForward();
                    if (MagnetButton != null && MagnetButton.activeSelf)
                        HideMagnet();
                }
                // Counts down the lock from gameLoop, clamped at zero so this branch goes idle.
                if (_blockFinishMoveInSeconds > 0)
                {
                    _blockFinishMoveInSeconds -= Time.deltaTime;
                    if (_blockFinishMoveInSeconds <= 0)
                        _blockFinishMoveInSeconds = 0;
                }
            }
            countTimePlayed();
        }

        /// <summary>
        /// Runs its body once per turn. The fade loop is rebuilt from full alpha, pulsing to clear
        /// over 2 s and back forever, and fast forward starts at once without a press.
        /// </summary>
        void ShowFastForward()
        {
            if (!FastForwardButton.activeSelf)
            {
                FastForwardButton.SetActive(true);
                if (_ffTweener != null)
                {
                    _ffTweener.Kill();
                    _ffTweener = null;
                }
                var image = FastForwardButton.GetComponent<Image>();
                if (image != null)
                {
                    image.DOFade(1f, 0f);
                    _ffTweener = image.DOFade(0f, 2f);
                    _ffTweener.SetLoops(-1, LoopType.Yoyo);
                }
                StartFastForward();
            }
        }

        /// <summary>
        /// Hiding also ends fast forward and kills the fade loop; nothing happens if the button is
        /// already hidden.
        /// </summary>
        void HideFastForward()
        {
            if (FastForwardButton != null)
            {
                if (FastForwardButton.activeSelf)
                {
                    FastForwardButton.SetActive(false);
                    EndFastForward();
                    if (_ffTweener != null)
                    {
                        _ffTweener.Kill();
                        _ffTweener = null;
                    }
                }
            }
        }
        void HideMagnet()
        {
            if (MagnetButton != null)
            {
                if (MagnetButton.activeSelf)
                {
                    MagnetButton.SetActive(false);
                    _currentTurnDuration = 0;
                }
            }
        }

        /// <summary>
        /// Places the magnet button horizontally over the ball start point once the first ball has
        /// left; until then it stays centred and _needUpdateMagnetPosition asks Update to retry.
        /// The viewport x, from 0 to 1, is shifted by half and scaled by the canvas width, so 0.75
        /// on a 1080-wide canvas gives x = 270. Only x is recomputed.
        /// </summary>
        void UpdateMagnetPosition()
        {
            Vector2 localPosition = MagnetButton.transform.localPosition;
            if (BallController.IsFirstBallRemoved)
            {
                _needUpdateMagnetPosition = false;
                Vector3 ballPosition = BallController.StartPosition.position;
                Vector3 viewPos = GameplayCamera.WorldToViewportPoint(ballPosition);
                float x = (viewPos.x - 0.5f) * CanvasRectTransform.sizeDelta.x;
                localPosition.x = x;
            }
            else
            {
                _needUpdateMagnetPosition = true;
                localPosition.x = 0;
            }
            MagnetButton.transform.localPosition = localPosition;
        }

        /// <summary>
        /// Positions and shows the magnet button, then starts a looping sequence. The small
        /// fast-forward circle shrinks from 0.8 to 0.4 scale over 1.2 s, followed by the magnet
        /// icon fading out and in every 0.5 s. Any earlier sequence is killed first.
        /// </summary>
        public void ShowMagnetButton()
        {
            UpdateMagnetPosition();
            MagnetButton.SetActive(true);
            FastForwardSmallCircle.transform.localScale = Vector3.one * 0.8f;
            if (_ffSmallCircleScaleSequence != null)
            {
                _ffSmallCircleScaleSequence.Kill();
                _ffSmallCircleScaleSequence = null;
            }
            MagnetIcon.DOFade(1f, 0f);
            _ffSmallCircleScaleSequence = DOTween.Sequence();
            _ffSmallCircleScaleSequence.Append(FastForwardSmallCircle.transform.DOScale(Vector3.one * 0.4f, 1.2f));
            _ffSmallCircleScaleSequence.Append(MagnetIcon.DOFade(0f, 0.5f).SetLoops(-1, LoopType.Yoyo));
            _ffSmallCircleScaleSequence.SetLoops(-1, LoopType.Yoyo);
        }

        /// <summary>
        /// Press and release handlers. Fast forward from the button lasts while it is held, and the
        /// _isPaused checks make a paused game ignore both.
        /// </summary>
        public void OnFastForwardButtonDown()
        {
            StartFastForward();
        }

        public void OnFastForwardButtonUp()
        {
            EndFastForward();
        }

        public void OnMagnetButtonDown()
        {
            SoundManager.Instance.PlayOneShot(AudioTag.MAGNET_USE);
            BallController.CollectAllBalls();
        }

        /// <summary>
        /// Releasing kills the pulse started by ShowMagnetButton; the button itself stays until
        /// Update hides it between shots.
        /// </summary>
        public void OnMagnetButtonUp()
        {
            if (_ffSmallCircleScaleSequence != null)
            {
                _ffSmallCircleScaleSequence.Kill();
                _ffSmallCircleScaleSequence = null;
            }
        }

        /// <summary>
        /// Both speed changes are skipped while paused, so they never override the 0 time scale set
        /// by pauseGame.
        /// </summary>
        public void StartFastForward()
        {
            if (!_isPaused)
            {
                Time.timeScale = 2f;
            }
        }

        public void EndFastForward()
        {
            if (!_isPaused)
            {
                Time.timeScale = 1;
            }
        }
        #endregion

        #region Game Loop
        /// <summary>
        /// One run of the match. A plain start either resumes a cached board or starts a new match.
        /// A continue start keeps the board and only adds a row and the pending balls. The loop
        /// then repeats turns until a loss, hands off to the continue offer or game over, and ends;
        /// the next loop comes from oneMoreChance or onReset.
        /// </summary>
        private IEnumerator gameLoop(bool doOneMoreChance)
        {
            BlockGenerator.OnBoardCleared = BoardClearedEffect.Show;
            yield return null;
            if (!doOneMoreChance)
            {
                BlockGenerator.Init();
                MenuController.Show();
                // A cached board made with a different ball than the one now selected is
                // discarded, and a new match starts instead.
                if (_isResume && _levelCache.CurrentBallId != G.ProfileService.CurrentBallData().Id)
                {
                    _isResume = false;
                }
                if (_isResume)
                {
                    _isDoOMC = _levelCache.IsDoOMC;
                    _isOneMoreChance = _levelCache.IsOneMoreChance;
                    _isShowedHighScore = _levelCache.IsShowHighScore;
                    // Only x comes from the cache; y and z keep the scene's values.
                    BallController.StartPosition.position = new Vector3(_levelCache.LastStartPosition.x, BallController.StartPosition.position.y, BallController.StartPosition.position.z);
                    InputController.UpdateStartPosition();
                    BallController.Init(_levelCache.BallCount);
                    InputController.Arrow.UpdateArrow(BallController.CurrentBall.AimingBounceCount,true,BallController.CurrentBall.Size);
                    BlockGenerator.LoadBlocksFromCache(_levelCache);
                    _isResume = false;
                    _levelCache = null;
                    InputController.TouchBegan();
                }
                else
                {
                    G.StatisticsCenter.NewMatch();
                    BallController.Init(1);
                    InputController.Arrow.UpdateArrow(BallController.CurrentBall.AimingBounceCount, true, BallController.CurrentBall.Size);
                    yield return new WaitForSeconds(0.2f); //wait for ball pop up
                    BlockGenerator.AddNewRowAndMoveDownThenCheckLose();
                    var parameters = new Dictionary<string, object>();
                    parameters[TrackingManager.ParameterName.CONTENT_ID] = ProfileService.CurrentBallData().Id;
                    parameters[TrackingManager.ParameterName.CONTENT_TYPE] = ProfileService.CurrentBallData().Type;
                    TrackingManager.TrackEvent(TrackingManager.EventType.screen_action_phase_new, parameters);

                    // A new match clears the stored duration and coin totals. A resumed match
                    // keeps them, since they live in PlayerPrefs.
                    resetMatchDuration();
                    resetMatchCollectedCoins();
                }
            }
            else
            {
                // On the continue path there is no reset and no new match. After a short pause a
                // row is added and BallController.AddNewBalls runs, as at a turn's end.
                yield return new WaitForSeconds(0.05f);
                BlockGenerator.AddNewRowAndMoveDownThenCheckLose();
                BallController.AddNewBalls();
                updateCollectedBall();
            }
            setLoopAudioGamePlay();
            while (true)
            {
                // Turn coins start at zero; by now they were committed either after the last row
                // or by saveGame.
                _collectedCoinInLevel = 0;
                // If balls are still moving, aiming is skipped and the loop goes straight to
                // waiting for the last ball.
                if (!BallController.HaveMovingBalls)
                {
                    //Wait for aiming
                    var inputCoroutine = CoroutineExtensions.StartCoroutine<Vector2>(this, InputController.WaitForAiming());
                    yield return inputCoroutine.coroutine;
                    var dir = inputCoroutine.Value;
                    // A cancelled aim, or an aim during the 0.6 s lock after a row, goes back to
                    // waiting for a new aim without shooting.
                    if (dir != InputController.InputCancel && canShoot())
                    {
                        // The direction is the aim point minus the start position, passed on
                        // without normalising.
                        var direction = inputCoroutine.Value - new Vector2(BallController.StartPosition.position.x, BallController.StartPosition.position.y);
                        _needUpdateTurnDuration = true;
                        yield return BallController.ShootAllBallFinish(direction);
                    }
                    else
                    {
                        continue;
                    }
                }
                //Wait for last ball in air
                yield return BallController.WaitForLastBallRemove();
                _needUpdateTurnDuration = false;
                _currentTurnDuration = 0;
                HideFastForward();
                BallController.AddNewBalls();
                updateCollectedBall();
                // Polls every 0.1 s until the menu's tween ends, so the row is not added
                // mid-animation.
                while (!MenuController.IsFinishedTween())
                {
                    yield return new WaitForSeconds(0.1f);
                }
                // The generator returns the string "lose" to signal a loss; any other value lets
                // the loop continue.
                var result = BlockGenerator.AddNewRowAndMoveDownThenCheckLose();
                // Locks shooting for 0.6 s while the blocks move; on a loss the same value is the
                // wait before the loss screens.
                _blockFinishMoveInSeconds = 0.6f;
                // Coins reach the profile only after the row check, so a quit in mid-turn relies
                // on saveGame to commit them.
                if (_collectedCoinInLevel > 0)
                {
                    G.ProfileService.AddCoin(_collectedCoinInLevel);
                    addMatchCollectedCoins(_collectedCoinInLevel);
                }
                _collectedCoinInLevel = 0;
                if (result == "lose")
                {
                    SoundManager.Instance.PauseLoop();
                    SoundManager.Instance.PlayOneShot(AudioTag.DIE);
                    yield return new WaitForSeconds(_blockFinishMoveInSeconds);
                    BallController.EnableDefaultBall(false);
                    // Example: the first loss of a match shows the continue offer and flips the
                    // flag to false. If the continued game is lost, game over follows and the flag
                    // returns to true.
                    if (_isOneMoreChance)
                    {
                        showOneMoreChance();
                    }
                    else
                    {
                        calcGameOver();
                    }
                    _isOneMoreChance = !_isOneMoreChance;
                    yield break;
                }
                // Plays at most once per match, when the level first passes a positive best level,
                // pausing the music for 0.5 s.
                if (needShowHighScore())
                {
                    SoundManager.Instance.PauseLoop();
                    showHighScoreEffect();
                    yield return new WaitForSeconds(0.5f);
                    SoundManager.Instance.UnPauseLoop();
                }
            }
        }

        /// <summary>
        /// The first-gift view's game over callback opens the regular game over screen, and its
        /// coin callback refreshes the label.
        /// </summary>
        private void showFirstGift()
        {
            SceneManager.View("FirstGift", false, true, new FirstGiftController.FirstGiftData
            {
                OnShown = controller => { },
                OnHidden = controller => { },
                OnShowGameOver = () => { showGameOver(); },
                OnReceivedCoin = () => { updateCoin(); }
            });
        }

        /// <summary>
        /// Keeps the handle so doOneMoreChance and onReset can stop this loop.
        /// </summary>
        private void startCoroutineGameLoop(bool doOneMoreChance = false)
        {
            _gameLoopCoroutine = StartCoroutine(gameLoop(doOneMoreChance));
        }

        /// <summary>
        /// True once the post-row lock counted down by Update has run out.
        /// </summary>
        private bool canShoot()
        {
            return _blockFinishMoveInSeconds <= 0;
        }
        #endregion

        /// <summary>
        /// Shows profile coins plus coins collected this turn; for example, 1200 in the profile and
        /// 15 this turn shows 1,215.
        /// </summary>
        private void updateCoin()
        {
            _currentCoin = ProfileService.Coin + _collectedCoinInLevel;
            _coin.Value = _currentCoin.ToString("N0");
        }

        /// <summary>
        /// Shows "+3" for a NewBallCount of 3, or nothing when the count is zero.
        /// </summary>
        private void updateCollectedBall()
        {
            if (BallController.NewBallCount > 0)
            {
                _collectedBalls.Value = "+" + BallController.NewBallCount;
            }
            else
            {
                _collectedBalls.Value = string.Empty;
            }
        }

        /// <summary>
        /// The count rises at once, so a save during the animation keeps the coins; the label
        /// changes only when the flying-coin effect calls back.
        /// </summary>
        public void CollectedCoin(Vector3 startPos, int coin)
        {
            _collectedCoinInLevel += coin;
            var effectObject = Assets.Clone(_addCoinEffect.gameObject);
            var effect = effectObject.GetComponent<global::UI.CollectCoinEffect>();
            effect.StartAnim(coin,startPos,_coinImage.position,2f, () =>
            {
                    updateCoin();
            });
        }

        /// <summary>
        /// Bumps the new-ball count at once. The label is updated when the effect ends, or
        /// immediately if the add-ball effect is switched off in local settings.
        /// </summary>
        public void CollectedBall(Vector3 startPos, int ballCount)
        {
            BallController.IncreaseNewBallCount();
            if (LocalDataHelper.EnableVFX(LocalDataHelper.EffectType.AddBallEffect))
            {
                var effectObject = Assets.Clone(_addBalLEffect.gameObject);
                var effect = effectObject.GetComponent<global::UI.CollectBallEffect>();
                effect.StartAnim(startPos, _addBallTarget.position, 2f, () => { updateCollectedBall(); });
            }
            else
            {
                updateCollectedBall();
            }
        }

        private void setLoopAudioGamePlay()
        {
            SoundManager.Instance.PlayLoop(AudioTag.INGAME_LOOP);
        }

        #region Gameplay Controller
        /// <summary>
        /// Pauses the game.
        /// </summary>
        /// <param name='isPaused'>
        /// If set to <c>true</c> is paused.
        /// </param>
        private void pauseGame(bool isPaused)
        {
            if (isPaused)
            {
                // Hides fast forward first, so the button is gone and its fade loop killed before
                // time stops.
                HideFastForward();
                pauseGame();
                MenuController.ShowPausedMenu();
            }
            else
            {
                resumeGame();
                MenuController.HidePausedMenu();
            }
        }

        /// <summary>
        /// Resets time to 1 rather than to the previous speed, so fast forward does not survive a
        /// pause.
        /// </summary>
        private void resumeGame()
        {
            _isPaused = false;
            Time.timeScale = 1;
            SoundManager.Instance.UnPauseLoop();
            InputController.OnResume();
        }

        /// <summary>
        /// Public form of resuming that also hides the paused menu.
        /// </summary>
        public void Resume()
        {
            resumeGame();
            MenuController.HidePausedMenu();
        }

        /// <summary>
        /// Time scale 0 freezes scaled time, so Update's timers, the shoot lock and the play-time
        /// count all stop.
        /// </summary>
        private void pauseGame()
        {
            _isPaused = true;
            Time.timeScale = 0;
            SoundManager.Instance.PauseLoop();
            InputController.OnPaused();
        }
        #endregion

        #region RESET

        #region Do One More Chance
        /// <summary>
        /// Stops board saving and deletes the saved game, so quitting during the offer cannot
        /// restore the lost board; a continue sets _needSave back to true. The dialog's time-up,
        /// coin payment and ad reward callbacks lead to game over, a four-row continue or a
        /// five-row continue.
        /// </summary>
        private void showOneMoreChance()
        {
            _needSave = false;
            G.GameDataService.ClearGameData();

            SceneManager.View("OneMoreChance", false, true, new OneMoreChanceObjectData
            {
                BestLevel = G.ProfileService.BestLevel,
                Cost = getOneMoreChanceCost(),
                CurrentLevel = BlockGenerator.Level,
                Coin = G.ProfileService.Coin,
                OnShown = ctrl =>
                {
                    var omc = (OMCController)ctrl;
                    omc.TimeUpAction = () => { calcGameOver(); };
                    omc.PayCoinAction = () => { payCoinSuccess(); };
                    omc.WatchAdsSuccessAction = () => { watchAdsSuccess(); };
                    omc.UpdateCoin = () => { updateCoin(); };
                }
            });

            var parameters = new Dictionary<string, object>();
            parameters["level"] = TrackingManager.GetLevelGroup(BlockGenerator.Level);
            parameters[TrackingManager.ParameterName.CONTENT_ID] = G.ProfileService.CurrentBallData().Id;
            parameters["duration"] = TrackingManager.GetDurationGroup(getMatchDurationInMinutes());
            TrackingManager.TrackEvent(TrackingManager.EventType.screen_gameover_continue_omc, parameters);
        }

        /// <summary>
        /// The product and sum are cut to int. For instance, with a multiplier of 1.5 and a base of
        /// 10, level 21 would give 41.5, cut to 41.
        /// </summary>
        private int getOneMoreChanceCost()
        {
            return (int)((BlockGenerator.Level * global::Data.C.OneMoreChanceMultiplier) + global::Data.C.OneMoreChanceBaseCoin);
        }

        private void payCoinSuccess()
        {
            updateCoin();
            // Refreshes the label for the spent coins, then continues with four rows removed.
            doOneMoreChance(4);
        }

        private void watchAdsSuccess()
        {
            // Ad continues remove five rows and are flagged for the game over screen.
            _isDoOMC = true;
            doOneMoreChance(5);
        }

        /// <summary>
        /// Stops the old loop if its handle is still set, then queues oneMoreChance, which waits
        /// until _waitDoOneMoreChance is cleared by this controller regaining focus.
        /// </summary>
        private void doOneMoreChance(int numOfRowsToRemove)
        {
            _needSave = true;
            _waitDoOneMoreChance = true;
            if (_gameLoopCoroutine != null)
            {
                StopCoroutine(_gameLoopCoroutine);
                _gameLoopCoroutine = null;
            }

            StartCoroutine(oneMoreChance(numOfRowsToRemove));
        }
        #endregion

        #region GAME OVER

        /// <summary>
        /// Saves the profile only when SetBestLevel reports a change.
        /// </summary>
        private void updateBestLevel()
        {
            if (G.ProfileService.SetBestLevel(BlockGenerator.Level))
            {
                
                G.ProfileService.Save();
            }
        }

        /// <summary>
        /// Returns false, so calcGameOver always goes on to the rating check.
        /// </summary>
        private bool isCanShowNotif()
        {
            return false;
        }

        /// <summary>
        /// The rating prompt needs all of these, checked in order: no positive need_show_rating
        /// value, at least 10 coins, at least 100 levels across all games, and either no stored
        /// show time or one old enough.
        /// </summary>
        private bool isCanShowRating()
        {
            if (PlayerPrefs.GetInt("need_show_rating", 0) > 0)
            {
                return false;
            }

            int totalGamePlayed = PlayerPrefs.GetInt("total_game_played", 0);

            if (G.ProfileService.Coin < 10)
            {
                return false;
            }

            if (G.ProfileService.LifeTimeLevel < 100)
            {
                return false;
            }

            string strLastTimeShowed = PlayerPrefs.GetString("last_time_show_rating", string.Empty);

            if (strLastTimeShowed == string.Empty)
            {
                return true;
            }
            else
            {
                // showRating writes the time in the invariant culture, so a change of the device's
                // language or region doesn't matter; a time it can't read counts as long ago.
                DateTime lastTime;
                DateTime.TryParse(strLastTimeShowed, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out lastTime);
                double secondsPassed = DateTime.Now.Subtract(lastTime).TotalSeconds;

                // Compares seconds; RepeatShowRatingInSeconds is one day. The prompt comes back
                // only after a day has passed since it was last shown.
                if (secondsPassed > global::Data.C.RepeatShowRatingInSeconds)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Ends a match for good. The saved board is dropped and saving stopped, the games-played
        /// count and lifetime levels are raised, and the best level is stored. Then one view is
        /// chosen, and game over is shown after it closes.
        /// </summary>
        private void calcGameOver()
        {
            _needSave = false;
            G.GameDataService.ClearGameData();

            int totalGamePlayed = PlayerPrefs.GetInt("total_game_played", 0) + 1;
            PlayerPrefs.SetInt("total_game_played", totalGamePlayed);
            PlayerPrefs.Save();

            //add total level
            G.ProfileService.LifeTimeLevel += BlockGenerator.Level;

            updateBestLevel();

            if (isCanShowNotif())
            {
                showNotif();
            }
            else
            {
                if (isCanShowRating())
                {
                    showRating();
                }
                else
                {
                    showGameOver();
                }
            }
        }

        /// <summary>
        /// Records the time, shows the permission view, and saves preferences and opens game over
        /// when it hides.
        /// </summary>
        private void showNotif()
        {
            PlayerPrefs.SetString("last_time_show_notif", DateTime.Now.ToString());

            SceneManager.View("AskPermission", false, true, new Data
            {
                OnHidden = (_) =>
                {
                    PlayerPrefs.Save();
                    showGameOver();
                }
            });
            TrackingManager.TrackEvent(TrackingManager.EventType.screen_allow_to_enable_pn);
        }

        /// <summary>
        /// Stores the show time in the invariant culture that isCanShowRating reads back, then
        /// opens game over when the rating view hides.
        /// </summary>
        private void showRating()
        {
            PlayerPrefs.SetString("last_time_show_rating", DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture));
            PlayerPrefs.Save();

            SceneManager.View("Rating", false, true, new Data
            {
                OnHidden = ctrl =>
                {
                    showGameOver();
                }
            });
        }

        /// <summary>
        /// Match statistics end when the screen is shown, not when it is requested. The two events
        /// share one dictionary, and the second replaces only the content type with the duration
        /// bucket. Stored duration and coin totals are cleared afterwards. Replay rebuilds the
        /// board here, while switching ball or closing goes to MainUI pages 0 and 1 with nothing to
        /// resume.
        /// </summary>
        private void showGameOver()
        {
            SceneManager.View("GameOver", false, true, new GameoverController.GameOverObjectData
            {
                CurrentLevel = BlockGenerator.Level,
                IsDoOMC = _isDoOMC,
                OnShown = ctrl =>
                {
                    var session = StatisticsCenter.EndMatch(BlockGenerator.Level);
                    G.MatchSessionService.AddNewSession(session);
                    var parameters = new Dictionary<string, object>();
                    parameters["level"] = BlockGenerator.Level;
                    parameters[TrackingManager.ParameterName.CONTENT_ID] = G.ProfileService.CurrentBallData().Id;
                    parameters["duration"] = getMatchDurationInMinutes();
                    parameters["collected_coin_amount"] = getMatchCollectedCoins();
                    parameters[TrackingManager.ParameterName.CONTENT_TYPE] = TrackingManager.GetLevelGroup(BlockGenerator.Level);
                    TrackingManager.TrackEvent(TrackingManager.EventType.screen_gameover_end_game_level, parameters);

                    parameters[TrackingManager.ParameterName.CONTENT_TYPE] = TrackingManager.GetDurationGroup(getMatchDurationInMinutes());
                    TrackingManager.TrackEvent(TrackingManager.EventType.screen_gameover_end_game_duration, parameters);

                    resetMatchDuration();
                    resetMatchCollectedCoins();

                    var gameOverCtrl = (GameoverController)ctrl;
                    gameOverCtrl.Replay = () =>
                    {
                        SceneManager.Close(true);
                        StartCoroutine(onReset());
                        parameters = new Dictionary<string, object>();
                        parameters[TrackingManager.ParameterName.CONTENT_TYPE] = "GameOver";
                        TrackingManager.TrackEvent(TrackingManager.EventType.button_retry, parameters);
                    };
                    gameOverCtrl.SwitchBall = () =>
                    {
                        SceneManager.Scene("MainUI", true, new MainUIController.MainUIData
                        {
                            PageIndexToGo = 0,
                            HoldToResume = false,
                            LevelData = null
                        });
                    };
                    gameOverCtrl.Close = () =>
                    {
                        SceneManager.Scene("MainUI", true, new MainUIController.MainUIData
                        {
                            PageIndexToGo = 1,
                            HoldToResume = false,
                            LevelData = null
                        });
                    };
                }
            });
        }

        #endregion

        /// <summary>
        /// Rebuilds a fresh match in place. It waits 1.1 times the scene animation plus a frame,
        /// clears the balls and all rows, and resets the generator and every match flag. It then
        /// refreshes labels and ads and starts a new loop, which hooks OnBoardCleared again.
        /// </summary>
        private IEnumerator onReset()
        {
            // Unhooks the board-cleared effect so it is not attached while the rows are cleared
            // here.
            BlockGenerator.OnBoardCleared = null;
            // Stops any loop still running before the board is cleared, so that it adds no row,
            // coins or loss meanwhile and the new one is the only loop.
            if (_gameLoopCoroutine != null)
            {
                StopCoroutine(_gameLoopCoroutine);
                _gameLoopCoroutine = null;
                BallController.Reset();
            }
            yield return new WaitForSeconds(SceneManager.SceneAnimationTime * 1.1f);
            yield return new WaitForEndOfFrame();

            BallController.Reset();
            yield return BlockGenerator.RemoveRows(0, 9, false);
            yield return new WaitForEndOfFrame();

            BlockGenerator.Reset();
            _isShowedHighScore = false;
            _isOneMoreChance = true;
            _needSave = true;
            _isDoOMC = false;
            _isResume = false;
            _levelCache = null;
            _currentTurnDuration = 0;
            _needUpdateTurnDuration = false;
            _waitDoOneMoreChance = false;
            _blockFinishMoveInSeconds = 0;

            _highScore.Value = ProfileService.BestLevel.ToString();
            FastForwardButton.SetActive(false);
            EndFastForward();
            updateCollectedBall();
            if (!Framework.Ad.AdManager.Instance.IsRewardedAdLoaded())
                Framework.Ad.AdManager.Instance.LoadRewardedAd();
            if (!Framework.Ad.AdManager.Instance.IsInterstitialLoaded())
                Framework.Ad.AdManager.Instance.LoadInterstitial();
            startCoroutineGameLoop();
        }

        /// <summary>
        /// Waits each frame until _waitDoOneMoreChance is false, then removes the rows with the
        /// highest indices. For 4 rows it passes start 5 and count 4, and for 5 rows start 4 and
        /// count 5, against the 0 and 9 that onReset uses for the whole board. The default ball is
        /// then re-enabled and a continue loop starts.
        /// </summary>
        private IEnumerator oneMoreChance(int numOfRowsToRemove)
        {
            while (_waitDoOneMoreChance)
            {
                yield return null;
            }

            yield return BlockGenerator.RemoveRows(9 - numOfRowsToRemove, numOfRowsToRemove, true);

            BallController.EnableDefaultBall(true);
            startCoroutineGameLoop(true);
        }
        #endregion


        #region Effects
        /// <summary>
        /// Throws if the effect was already shown this match, so callers check needShowHighScore
        /// first.
        /// </summary>
        private void showHighScoreEffect()
        {
            if (_isShowedHighScore)
            {
                throw new InvalidOperationException();
            }
            SoundManager.Instance.PlayOneShot(AudioTag.HIGH_SCORE);
            _isShowedHighScore = true;
            HighScoreEffect.Show();
        }

        /// <summary>
        /// Example: a best of 40 and level 41 gives true once per match. With a best of 0 there is
        /// no record to beat, so no effect plays in a first game.
        /// </summary>
        private bool needShowHighScore()
        {
            return !_isShowedHighScore && BlockGenerator.Level > ProfileService.BestLevel && ProfileService.BestLevel > 0;
        }

        /// <summary>
        /// Walks every grid cell, starting each block's FadeBlock fade-out and fading its text to
        /// clear over the given time; empty cells and missing components are skipped.
        /// </summary>
        private void fadeOutGameElements(float time)
        {
            var grid = BlockGenerator.Grid;
            var rowLength = grid.GetLength(0);
            var colLength = grid.GetLength(1);
            for (var i = 0; i < rowLength; i++)
            {
                for (var j = 0; j < colLength; j++)
                {
                    var block = grid[i, j];
                    if (block != null)
                    {
                        var fadeBlock = block.gameObject.GetComponent<FadeBlock>();
                        if (fadeBlock != null)
                            fadeBlock.DoFadeOut();
                        var blockComponent = block.gameObject.GetComponent<Block>();
                        if (blockComponent != null)
                        {
                            blockComponent.Text.DOFade(0f, time);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of fadeOutGameElements: starts each block's fade-in and brings its text back to
        /// full alpha over the given time.
        /// </summary>
        private void fadeInGameElements(float time)
        {
            var grid = BlockGenerator.Grid;
            var rowLength = grid.GetLength(0);
            var colLength = grid.GetLength(1);
            for (var i = 0; i < rowLength; i++)
            {
                for (var j = 0; j < colLength; j++)
                {
                    var block = grid[i, j];
                    if (block != null)
                    {
                        var fadeBlock = block.gameObject.GetComponent<FadeBlock>();
                        if (fadeBlock != null)
                            fadeBlock.DoFadeIn();
                        var blockComponent = block.gameObject.GetComponent<Block>();
                        if (blockComponent != null)
                        {
                            blockComponent.Text.DOFade(1f, time);
                        }
                    }
                }
            }
        }
        #endregion

        #region Match Session Statistics
        /// <summary>
        /// Match totals live in PlayerPrefs, so a resumed match keeps counting. addMatchDuration
        /// takes seconds, and getMatchDurationInMinutes divides by 60, so 90 s gives 1.5.
        /// </summary>
        private void addMatchDuration(float time)
        {
            var currentDuration = PlayerPrefs.GetFloat("game_match_duration", 0);
            currentDuration += time;
            PlayerPrefs.SetFloat("game_match_duration", currentDuration);
        }

        private void resetMatchDuration()
        {
            PlayerPrefs.SetFloat("game_match_duration", 0);
        }

        private float getMatchDuration()
        {
            return PlayerPrefs.GetFloat("game_match_duration", 0);
        }

        private float getMatchDurationInMinutes()
        {
            return getMatchDuration() / 60f;
        }

        /// <summary>
        /// The match coin total is fed at turn ends and by saveGame and read by the game over
        /// event. It is cleared when a new match starts and after game over is shown.
        /// </summary>
        private void addMatchCollectedCoins(int coins)
        {
            var currentCollectedCoins = PlayerPrefs.GetInt("game_match_collected_coins", 0);
            currentCollectedCoins += coins;
            PlayerPrefs.SetInt("game_match_collected_coins", currentCollectedCoins);
        }

        private void resetMatchCollectedCoins()
        {
            PlayerPrefs.SetInt("game_match_collected_coins", 0);
        }

        private int getMatchCollectedCoins()
        {
            return PlayerPrefs.GetInt("game_match_collected_coins", 0);
        }
        #endregion
    }
}
