/*
 * Runs the gameplay scene through a coroutine turn loop. Each turn waits for an aim, shoots, waits
 * until the balls are gone, adds balls and a block row, and checks for a loss. Update times each
 * turn and shows the fast-forward and magnet buttons. The first loss offers one more chance, which
 * stops the loop, removes rows and restarts it. A second loss leads to a rating prompt or the
 * game-over view. Board and profile state are saved on pause, quit and going home, and match
 * duration and coins are kept in PlayerPrefs for tracking.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using NewScenes;
using UI;
using UI.Presenters;
using UnityEngine;
using UnityEngine.UI;
using Logic = UI.Logic;

namespace NewScenes
{
    public class GameplayController2 : ALNOVIK.Controller
    {
        /// <summary>
        /// Set in Awake to this controller's transform; being static, each newly awakened instance
        /// overwrites it.
        /// </summary>
        public static Transform GameplayRoot;

        public Battle.Controllers.BallController BallController;
        public Battle.Controllers.BlockGenerator BlockGenerator;
        public Battle.Controllers.InputController2 InputController;
        public Battle.Components.HighScoreEffect HighScoreEffect;
        public Battle.Components.HighScoreEffect BoardClearedEffect;
        public Battle.Menu.MenuController MenuController;
        public Battle.Menu.TutorialController2 TutorialController;
        public Battle.Components.Floor Floor;
        public Camera GameplayCamera;
        public RectTransform CanvasRectTransform;
        public GameObject FastForwardButton;
        public GameObject MagnetButton;
        public Image FastForwardSmallCircle;
        public Image MagnetIcon;
        public Image BallIcon;
        public XButton PausedBt;
        public XButton PauseTextBtn;
        public XButton HomeBt;
        public XButton ResetBt;
        public XLabel HighScore;
        public XLabel Coin;
        public XLabel CollectedBalls;
        public XButton HelpBt;

        #region collect effect

        [Header("Collecting Effects")]
        [SerializeField]
        CollectCoinEffect _addCoinEffect;
        [SerializeField]
        Transform _coinImage;

        #endregion

        [SerializeField]
        CollectBallEffect _addBalLEffect;
        [SerializeField]
        Transform _addBallTarget;


        /// <summary>
        /// Logic-side button and label objects that the scene's XButton and XLabel components bind
        /// to in OnActive; handlers and label values are set on these.
        /// </summary>
        Logic.XButton _pausedBt;
        Logic.XButton _homeBt;
        Logic.XButton _resetBt;
        Logic.XLabel _highScore;
        Logic.XLabel _coin;
        Logic.XLabel _collectedBalls;
        Logic.XButton _helpBt;

        /// <summary>
        /// True while a shot is in flight; Update only accumulates _currentTurnDuration then, and
        /// hides the fast-forward and magnet buttons otherwise.
        /// </summary>
        bool _needUpdateTurnDuration;
        /// <summary>
        /// Scaled seconds since the shot; reaching 6 shows fast forward and 8 shows the magnet.
        /// </summary>
        float _currentTurnDuration;
        /// <summary>
        /// With _levelCache, set by OnActive when the caller asks to resume, and consumed once by
        /// gameLoop's first pass.
        /// </summary>
        bool _isResume;
        Battle.Controllers.BlockGenerator.LevelData _levelCache;
        bool _isShowedHighScore;
        /// <summary>
        /// True while the next loss will offer one more chance; gameLoop flips it on each loss and
        /// onReset sets it back to true.
        /// </summary>
        bool _isOneMoreChance = true;
        bool _isPaused;
        bool _isNeedShowUnlockedLastStar;
        bool _needUpdateMagnetPosition;
        Sequence _ffSmallCircleScaleSequence;
        Tweener _ffTweener;
        bool _needResumeAfterShowHowToPlay;
        Vector2 _originalBallIconSize = Vector2.zero;
        /// <summary>
        /// Coins picked up this turn and not yet added to the profile; updateCoin shows profile
        /// coins plus this amount, and gameLoop or saveGame commits it.
        /// </summary>
        int _currentCoin;
        int _collectedCoinInLevel;
        /// <summary>
        /// Holds oneMoreChance back until it turns false; OnShown and OnFocus(true) clear it.
        /// </summary>
        bool _waitDoOneMoreChance;
        bool _isGoingHome;
        bool _isShowingWarningDialog;
        /// <summary>
        /// False after a loss clears the saved game, so saveGame won't write the lost board; a
        /// one-more-chance continue or a reset turns it back on.
        /// </summary>
        bool _needSave = true;
        /// <summary>
        /// Set only when the continue came from a rewarded ad, and passed on to the game-over view
        /// and the save cache.
        /// </summary>
        bool _isDoOMC;
        /// <summary>
        /// Scaled seconds not yet counted in whole units by countTimePlayed.
        /// </summary>
        float _timePlayed;
        /// <summary>
        /// The running gameLoop, kept so doOneMoreChance and onReset can stop it before starting
        /// another.
        /// </summary>
        Coroutine _gameLoopCoroutine;
        bool _activeGameplay;
        /// <summary>
        /// Counts down from 0.6 after each row move; canShoot rejects aims until it reaches 0.
        /// </summary>
        float _blockFinishMoveInSeconds;
        /// <summary>
        /// Time.time when the screen last gained focus; zero means no open interval, so no
        /// screen-time event is sent.
        /// </summary>
        float _focusStartTime;

        public override string SceneName()
        {
            return "Gameplay2";
        }

        public Profile.ProfileService ProfileService
        {
            get
            {
                return G.ProfileService;
            }
        }

        public Battle.Statistics.StatisticsCenter StatisticsCenter
        {
            get
            {
                return G.StatisticsCenter;
            }
        }

        public void Awake()
        {
            GameplayRoot = transform;
        }

        public void OnApplicationQuit()
        {
            // Quitting and going into the background both go through saveGame, so a session can
            // later be resumed from the cached board.
            saveGame();
        }

        public void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus)
                saveGame();
        }

        /// <summary>
        /// Commits any pending coins first, so they are neither lost nor counted twice, then stores
        /// the best level and profile. The board snapshot, with the one-more-chance, high-score and
        /// ad-continue flags, is written only while _needSave holds.
        /// </summary>
        void saveGame()
        {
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
                var cache = BlockGenerator.CacheData;
                cache.IsOneMoreChance = _isOneMoreChance;
                cache.IsShowHighScore = _isShowedHighScore;
                cache.IsDoOMC = _isDoOMC;
                G.GameDataService.SetGameData(cache);
                G.GameDataService.Save();
            }
        }

        /// <summary>
        /// Unity's focus callback. Regaining focus zeroes the start time. Losing it sends a
        /// screen-close event only if a positive start time was recorded, which OnFocus(true) does,
        /// and the seconds are truncated before converting. For example, 150.9 s gives 150 and 2.5
        /// minutes.
        /// </summary>
        void OnApplicationFocus(bool focus)
        {
            if (focus)
                _focusStartTime = 0;
            else
            {
                int screenTime = (int)(Time.time - _focusStartTime);
                if (screenTime > 0 && _focusStartTime > 0)
                {
                    var parameters = new Dictionary<string, object>();
                    float screenTimeInMinutes = screenTime / 60f;
                    parameters[TrackingManager.ParameterName.VALUE_TO_SUM] = screenTimeInMinutes;
                    parameters[TrackingManager.ParameterName.CONTENT_ID] = screenTimeInMinutes;
                    parameters[TrackingManager.ParameterName.CONTENT_TYPE] = TrackingManager.GetDurationGroup(screenTimeInMinutes);
                    TrackingManager.TrackEvent(TrackingManager.EventType.screen_close_action_phase, parameters, null);
                }
            }
        }

        /// <summary>
        /// Registers the frequent collision, laser and split sounds as regular tags, routes coin
        /// and ball pickups from BlockGenerator to this controller, and caps the frame rate at 60.
        /// </summary>
        public void Start()
        {
            MenuController.HideAll();
            Battle.Controllers.GameObjectMapper.Instance.Init();
            Battle.Controllers.GameObjectMapper.Instance.Add(Floor.gameObject, Floor);
            Util.SoundManager.Instance.AddRegularTag(Util.AudioTag.BALL_HIT_BLOCK);
            Util.SoundManager.Instance.AddRegularTag(Util.AudioTag.LASER);
            Util.SoundManager.Instance.AddRegularTag(Util.AudioTag.SPLIT_BALL);

            BlockGenerator.OnCoinCollected = CollectedCoin;
            BlockGenerator.OnBallCollected = CollectedBall;

            Application.targetFrameRate = 60;
        }

        /// <summary>
        /// Starts a fresh game loop each time the scene is shown; clearing _waitDoOneMoreChance
        /// first releases any pending continue. The welcome achievement gets its single unit only
        /// when it has none. Ads are loaded ahead only if not already loaded.
        /// </summary>
        public override void OnShown()
        {
            TutorialController.Init();
            _waitDoOneMoreChance = false;
            startCoroutineGameLoop();
            int firstWelcome = G.ProfileService.GetAchievementUnit(Data.Achievement.AchievementID.WELCOME_ON_BOARD);
            if (firstWelcome < 1)
            {
                G.ProfileService.AddAchievementUnit(Data.Achievement.AchievementID.WELCOME_ON_BOARD, 1);
            }

            Framework.Ad.AdManager.Instance.ShowBanner();
            if (!Framework.Ad.AdManager.Instance.IsRewardedAdLoaded())
                Framework.Ad.AdManager.Instance.LoadRewardedAd();
            if (!Framework.Ad.AdManager.Instance.IsInterstitialLoaded())
                Framework.Ad.AdManager.Instance.LoadInterstitial();
        }

        /// <summary>
        /// Reads an optional resume request, starts the delayed remote-score check, then builds
        /// every button and label handler and binds each to its scene component. Both pause buttons
        /// share one logic button, so either toggles the same pause state.
        /// </summary>
        public override void OnActive(ALNOVIK.Data data)
        {
            if (data != null && data is GameplayController.GameplayData)
            {
                GameplayController.GameplayData gameData = data as GameplayController.GameplayData;
                if (gameData.NeedResumeGame)
                {
                    _isResume = true;
                    _levelCache = gameData.LevelData;
                }
            }

            StartCoroutine(loadScore());

            _pausedBt = new Logic.XButton();
            // Toggles pause, so the same button pauses and resumes.
            _pausedBt.OnClick += (Logic.XButton b) => pauseGame(!_isPaused);
            _homeBt = new Logic.XButton();
            _homeBt.OnClick += (Logic.XButton b) =>
            {
                // Ignored while the reset dialog is open or a home transition has already started,
                // which stops a double tap from saving and loading MainUI twice.
                if (_isShowingWarningDialog || _isGoingHome)
                    return;

                _isGoingHome = true;
                // Restores normal time before leaving, since the pause menu had set timeScale to
                // 0.
                Time.timeScale = 1f;
                saveGame();
                var cache = BlockGenerator.CacheData;
                cache.IsOneMoreChance = _isOneMoreChance;
                cache.IsShowHighScore = _isShowedHighScore;
                cache.IsDoOMC = _isDoOMC;
                // MainUI opens page 1 with the cached board and HoldToResume set, so the same
                // match can be continued later.
                ALNOVIK.SceneManager.Scene("MainUI", true, new MainUIController.MainUIData()
                {
                    PageIndexToGo = 1,
                    HoldToResume = true,
                    LevelData = BlockGenerator.CacheData
                });

                TrackingManager.TrackEvent(TrackingManager.EventType.button_home_from_pause, null);
            };
            _resetBt = new Logic.XButton();
            _resetBt.OnClick += (Logic.XButton b) =>
            {
                if (_isGoingHome)
                    return;

                // Blocks the home button until the dialog's OnHidden clears this flag.
                _isShowingWarningDialog = true;
                ALNOVIK.SceneManager.View("YesNoDialog", false, true, new YesNoDialog.YesNoDialogData()
                {
                    Content = "Your current game will be cleared, all items will <b>not</b> be saved",
                    Title = "ARE YOU SURE?",
                    OnShown = (ALNOVIK.Controller ctrl) =>
                    {
                        ///Track_018
                        var parameters = new Dictionary<string, object>();
                        parameters[TrackingManager.ParameterName.CONTENT_TYPE] = "PauseMenu";
                        TrackingManager.TrackEvent(TrackingManager.EventType.button_retry, parameters, null);
                        YesNoDialog yesNo = ctrl as YesNoDialog;
                        yesNo.OnResult = (YesNoDialog.PopupYesNoResult result) =>
                        {
                            // Yes discards the saved board and ends the match statistics. It
                            // unpauses sound, time and input before closing the dialog, then
                            // rebuilds the board through onReset.
                            if (result == YesNoDialog.PopupYesNoResult.Yes)
                            {
                                Time.timeScale = 1f;
                                G.GameDataService.ClearGameData();
                                updateBestLevel();
                                Util.SoundManager.Instance.UnPauseLoop();
                                _isPaused = false;
                                InputController.OnResume();
                                MenuController.ForceHide();
                                var session = StatisticsCenter.EndMatch(BlockGenerator.Level);
                                G.MatchSessionService.AddNewSession(session);
                                ALNOVIK.SceneManager.Close(true);
                                StartCoroutine(onReset());
                            }
                            else
                                ALNOVIK.SceneManager.Close(true);
                        };
                    },
                    OnHidden = (ALNOVIK.Controller ctrl) =>
                    {
                        _isShowingWarningDialog = false;
                        G.ProfileService.Save();
                    }
                });
            };
            _highScore = new Logic.XLabel();
            _highScore.Value = ProfileService.BestLevel.ToString();
            _coin = new Logic.XLabel();
            _currentCoin = ProfileService.Coin;
            // N0 adds group separators, so 12345 shows as 12,345 under an English culture.
            _coin.Value = _currentCoin.ToString("N0");
            _collectedBalls = new Logic.XLabel();
            _collectedBalls.Value = string.Empty;



            _helpBt = new Logic.XButton();
            _helpBt.OnClick += (Logic.XButton _) =>
            {
                // The game is paused for the tutorial view only if it was running, and resumed on
                // close only in that case. A game already paused by the player stays paused.
                _needResumeAfterShowHowToPlay = !_isPaused;
                ALNOVIK.SceneManager.View("HowToPlay", false, true, new ALNOVIK.Data()
                {
                    OnShown = (ALNOVIK.Controller ctrl) =>
                    {
                        if (_needResumeAfterShowHowToPlay)
                            pauseGame();
                    },
                    OnHidden = (ALNOVIK.Controller ctrl) =>
                    {
                        if (_needResumeAfterShowHowToPlay)
                            resumeGame();
                    }
                });
                TrackingManager.TrackEvent(TrackingManager.EventType.button_tutorial_ap, null);
            };

            PausedBt.AcceptLogic(_pausedBt);
            PauseTextBtn.AcceptLogic(_pausedBt);
            HomeBt.AcceptLogic(_homeBt);
            ResetBt.AcceptLogic(_resetBt);
            HighScore.AcceptLogic(_highScore);
            Coin.AcceptLogic(_coin);
            CollectedBalls.AcceptLogic(_collectedBalls);
            HelpBt.AcceptLogic(_helpBt);
        }

        /// <summary>
        /// On regaining focus, for example after another view closes, reloads the chosen ball's
        /// sprite and refreshes the coin label, which may have changed in a shop or dialog. It
        /// clears _waitDoOneMoreChance so a pending continue can proceed, and starts a new
        /// screen-time interval.
        /// </summary>
        public override void OnFocus(bool isFocus)
        {
            if (isFocus)
            {
                Data.Collection.BallData currentBallData = G.ProfileService.CurrentBallData();
                if (currentBallData != null && currentBallData.BallSprite != null)
                {
                    // The original icon size is captured only once, while still zero, before any
                    // sprite swap.
                    if (_originalBallIconSize == Vector2.zero)
                        _originalBallIconSize = BallIcon.rectTransform.sizeDelta;
                    Sprite sprite = AssetPath.Load<Sprite>(currentBallData.BallSprite);
                    BallIcon.sprite = sprite;
                }
                updateCoin();
                _waitDoOneMoreChance = false;

                TrackingManager.TrackEvent(TrackingManager.EventType.screen_action_phase, null);
                _focusStartTime = Time.time;
            }
        }

        /// <summary>
        /// Hides the banner and reports screen time as in OnApplicationFocus, then zeroes the start
        /// so the same interval is not reported twice. Intervals under one second are not sent.
        /// </summary>
        public override void OnHidden()
        {
            Framework.Ad.AdManager.Instance.HideBanner();

            int screenTime = (int)(Time.time - _focusStartTime);
            if (screenTime > 0 && _focusStartTime > 0)
            {
                var parameters = new Dictionary<string, object>();
                float screenTimeInMinutes = screenTime / 60f;
                parameters[TrackingManager.ParameterName.VALUE_TO_SUM] = screenTimeInMinutes;
                parameters[TrackingManager.ParameterName.CONTENT_ID] = screenTimeInMinutes;
                parameters[TrackingManager.ParameterName.CONTENT_TYPE] = TrackingManager.GetDurationGroup(screenTimeInMinutes);
                TrackingManager.TrackEvent(TrackingManager.EventType.screen_close_action_phase, parameters, null);

                _focusStartTime = 0;
            }
        }

        public override void OnKeyBack()
        {
        }

        /// <summary>
        /// Waits one second before asking the game service for the remote best score; the answer
        /// arrives in onLoadScoreCallback.
        /// </summary>
        IEnumerator loadScore()
        {
            yield return new WaitForSeconds(1f);

            Util.GameServiceManager.SetLoadScoreCallback(onLoadScoreCallback);
            Util.GameServiceManager.LoadScore();
        }

        /// <summary>
        /// Makes local and remote best levels agree. A higher remote score is adopted, saved and
        /// shown. A lower one is replaced by sending the local best, and equal scores change
        /// nothing. The callback is then unregistered so a later load does not call it.
        /// </summary>
        void onLoadScoreCallback(int score)
        {
            if (score > G.ProfileService.BestLevel)
            {
                G.ProfileService.SetBestLevel(score);
                G.ProfileService.Save();
                _highScore.Value = ProfileService.BestLevel.ToString();
            }
            else if (score < G.ProfileService.BestLevel)
            {
                Util.GameServiceManager.SendScore(G.ProfileService.BestLevel);
            }

            Util.GameServiceManager.SetLoadScoreCallback(null);
        }

        /// <summary>
        /// Called every frame even while paused; Time.deltaTime is scaled, so timeScale 0 adds
        /// nothing and fast forward counts double. Each time the total passes one second, one unit
        /// is moved into the achievement and the match duration. For example, frames of 0.6 and 0.6
        /// reach 1.2 and leave 0.2; at most one unit is counted per frame.
        /// </summary>
        void countTimePlayed()
        {
            _timePlayed += Time.deltaTime;
            if (_timePlayed - 1 > 0)
            {
                _timePlayed--;
                G.ProfileService.AddAchievementUnit(Data.Achievement.AchievementID.ALL_THIS_TIME, 1);

                addMatchDuration(1);
            }
        }

        /// <summary>
        /// Turn timing only advances while not paused. Once a shot lasts 6 s fast forward appears,
        /// and from 8 s the magnet appears. While the magnet is up it is moved over the ball start
        /// if that could not be done when it was shown.
        /// </summary>
        void Update()
        {
            if (!_isPaused)
            {
                if (_needUpdateTurnDuration)
                {
                    _currentTurnDuration += Time.deltaTime;
                    if (_currentTurnDuration >= 6 && FastForwardButton != null)
                        ShowFastForward();
                    if (_currentTurnDuration >= 8 && MagnetButton != null)
                    {
                        if (!MagnetButton.activeSelf)
                            ShowMagnetButton();
                        else
                        {
                            if (_needUpdateMagnetPosition && BallController.IsFirstBallRemoved)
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

                // Runs down the post-move window that canShoot checks, clamping at zero.
                if (_blockFinishMoveInSeconds > 0)
                {
                    _blockFinishMoveInSeconds -= Time.deltaTime;
                    if (_blockFinishMoveInSeconds <= 0)
                        _blockFinishMoveInSeconds = 0;
                }
            }

            countTimePlayed();
        }

        #region fast forward and magnet
        /// <summary>
        /// Shows the button only once per turn, with a 2 s looping fade. It also turns fast forward
        /// on at once, so the speed-up starts without a press. Any earlier fade tween is killed
        /// first so two never run on the button.
        /// </summary>
        void ShowFastForward()
        {
            if (!FastForwardButton.activeSelf)
            {
                FastForwardButton.SetActive(true);
                if (_ffTweener != null)
                {
                    _ffTweener.Kill(false);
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
        /// Hiding restores timeScale 1 through EndFastForward, unless the game is paused, and stops
        /// the fade loop.
        /// </summary>
        void HideFastForward()
        {
            if (FastForwardButton != null &&
                FastForwardButton.activeSelf)
            {
                FastForwardButton.SetActive(false);
                EndFastForward();

                if (_ffTweener != null)
                {
                    _ffTweener.Kill(false);
                    _ffTweener = null;
                }
            }
        }

        /// <summary>
        /// Hiding the magnet also restarts the turn timer from zero.
        /// </summary>
        void HideMagnet()
        {
            if (MagnetButton != null &&
                MagnetButton.activeSelf)
            {
                MagnetButton.SetActive(false);
                _currentTurnDuration = 0;
            }
        }

        /// <summary>
        /// Converts the ball start's viewport x (0 to 1) to a local x about the canvas centre. For
        /// example, 0.75 on a 1080-wide canvas gives (0.75 − 0.5) × 1080 = 270. Until the first
        /// ball is removed, the button sits at x 0 and the flag asks Update to retry.
        /// </summary>
        void UpdateMagnetPosition()
        {
            Vector2 anchoredPosition = MagnetButton.transform.localPosition;

            if (BallController.IsFirstBallRemoved)
            {
                _needUpdateMagnetPosition = false;
                Vector3 ballPosition = BallController.StartPosition.position;
                Vector3 screenPosition = GameplayCamera.WorldToViewportPoint(ballPosition);

                float xAnchor = (screenPosition.x - 0.5f) * CanvasRectTransform.sizeDelta.x;
                anchoredPosition.x = xAnchor;
            }
            else
            {
                _needUpdateMagnetPosition = true;
                anchoredPosition.x = 0;
            }

            MagnetButton.transform.localPosition = anchoredPosition;
        }

        /// <summary>
        /// Places and shows the magnet, then starts a looping sequence that shrinks the small
        /// circle from 0.8 to 0.4 scale over 1.2 s and then fades the magnet icon in and out. Any
        /// earlier sequence is killed first.
        /// </summary>
        public void ShowMagnetButton()
        {
            UpdateMagnetPosition();
            MagnetButton.SetActive(true);
            FastForwardSmallCircle.transform.localScale = Vector3.one * 0.8f;

            if (_ffSmallCircleScaleSequence != null)
            {
                _ffSmallCircleScaleSequence.Kill(false);
                _ffSmallCircleScaleSequence = null;
            }

            MagnetIcon.DOFade(1f, 0f);
            _ffSmallCircleScaleSequence = DOTween.Sequence();
            _ffSmallCircleScaleSequence.Append(FastForwardSmallCircle.transform.DOScale(Vector3.one * 0.4f, 1.2f));
            _ffSmallCircleScaleSequence.Append(MagnetIcon.DOFade(0f, 0.5f).SetLoops(-1, LoopType.Yoyo));
            _ffSmallCircleScaleSequence.SetLoops(-1, LoopType.Yoyo);

        }

        public void OnFastForwardButtonDown()
        {
            StartFastForward();
        }

        public void OnFastForwardButtonUp()
        {
            EndFastForward();
        }

        /// <summary>
        /// Pressing the magnet asks BallController to collect every ball; releasing it stops the
        /// attention animation.
        /// </summary>
        public void OnMagnetButtonDown()
        {
            Util.SoundManager.Instance.PlayOneShot(Util.AudioTag.MAGNET_USE);
            BallController.CollectAllBalls();
        }

        public void OnMagnetButtonUp()
        {
            if (_ffSmallCircleScaleSequence != null)
            {
                _ffSmallCircleScaleSequence.Kill(false);
                _ffSmallCircleScaleSequence = null;
            }
        }

        /// <summary>
        /// Both fast-forward calls do nothing while paused, so they cannot undo the timeScale of 0
        /// that pauseGame set.
        /// </summary>
        public void StartFastForward()
        {
            if (_isPaused)
                return;

            Time.timeScale = 2.0f;
        }

        public void EndFastForward()
        {
            if (_isPaused)
                return;

            Time.timeScale = 1f;
        }

        #endregion

        /// <summary>
        /// Runs one game until a loss. The first pass either starts a new match, restores a cached
        /// board, or, on a continue, adds a row and pending balls to the board the removal left.
        /// Each turn then waits for an aim, shoots, waits for the balls, adds new balls and a row,
        /// and commits coins. On a loss the coroutine ends; a new loop is started by
        /// doOneMoreChance or onReset.
        /// </summary>
        IEnumerator gameLoop(bool doOneMoreChance)
        {
            // The board-cleared effect is hooked up here and unhooked in onReset.
            BlockGenerator.OnBoardCleared = BoardClearedEffect.Show;

            yield return null;
            if (!doOneMoreChance)
            {
                BlockGenerator.Init();
                MenuController.Show();

                // A resume is dropped when the player has since picked a different ball, and a new
                // match starts instead.
                if (_isResume && _levelCache.CurrentBallId != G.ProfileService.CurrentBallData().Id)
                    _isResume = false;

                if (_isResume)
                {
                    _isDoOMC = _levelCache.IsDoOMC;
                    _isOneMoreChance = _levelCache.IsOneMoreChance;
                    _isShowedHighScore = _levelCache.IsShowHighScore;

                    // Only the x of the saved launch point is restored; y and z keep the scene's
                    // values.
                    BallController.StartPosition.position = new Vector3(_levelCache.LastStartPosition.x,
                                                                        BallController.StartPosition.position.y,
                                                                        BallController.StartPosition.position.z);
                    InputController.UpdateStartPosition();
                    BallController.Init(_levelCache.BallCount);
                    InputController.ArrowController.UpdateArrow(BallController.CurrentBall.AimingBounceCount,
                                                                true,
                                                                BallController.CurrentBall.Size);
                    BlockGenerator.LoadBlocksFromCache(_levelCache);
                    _isResume = false;
                    _levelCache = null;
                    // Starts touch handling at once after restoring the board.
                    InputController.TouchBegan();
                }
                else
                {
                    G.StatisticsCenter.NewMatch();
                    BallController.Init(1);
                    InputController.ArrowController.UpdateArrow(BallController.CurrentBall.AimingBounceCount,
                                                                true,
                                                                BallController.CurrentBall.Size);
                    // A short pause before the first row, then duration and coin totals are zeroed
                    // for the new match.
                    yield return new WaitForSeconds(0.2f);
                    BlockGenerator.AddNewRowAndMoveDownThenCheckLose();

                    ///Track_019_ActionPhase
                    var parameters = new Dictionary<string, object>();
                    parameters[TrackingManager.ParameterName.CONTENT_ID] = ProfileService.CurrentBallData().Id;
                    parameters[TrackingManager.ParameterName.CONTENT_TYPE] = ProfileService.CurrentBallData().Type;
                    TrackingManager.TrackEvent(TrackingManager.EventType.screen_action_phase_new, parameters, null);
                    resetMatchDuration();
                    resetMatchCollectedCoins();
                }
            }
            else
            {
                // A continue skips Init and statistics: the existing board gets a new row, and
                // balls collected before the loss are added.
                yield return new WaitForSeconds(0.05f);

                BlockGenerator.AddNewRowAndMoveDownThenCheckLose();
                BallController.AddNewBalls();
                updateCollectedBall();
            }

            setLoopAudioGamePlay();

            while (true)
            {
                // Each iteration starts a turn with no pending coins.
                _collectedCoinInLevel = 0;
                // When balls are still moving, for example after a restored board or a continue,
                // the aim step is skipped and the loop goes straight to waiting for them.
                if (!BallController.HaveMovingBalls)
                {
                    var inputCoroutine = Util.CoroutineExtensions.StartCoroutine<Vector2>(this, InputController.WaitForAiming());
                    yield return inputCoroutine.coroutine;
                    var screenPoint = inputCoroutine.Value;
                    // A cancelled aim, or one made while blocks are still moving, starts the wait
                    // for input again. The shot direction is the aim point minus the launch point
                    // in world x and y.
                    if (screenPoint != Battle.Controllers.InputController.InputCancel && canShoot())
                    {
                        var dir = inputCoroutine.Value -
                                  new Vector2(BallController.StartPosition.position.x, BallController.StartPosition.position.y);
                        _needUpdateTurnDuration = true;
                        yield return BallController.ShootAllBallFinish(dir);
                    }
                    else
                    {
                        continue;
                    }
                }

                // Ends the turn once the last ball is gone: stops the timer, drops fast forward,
                // and adds balls collected during the shot.
                yield return BallController.WaitForLastBallRemove();
                _needUpdateTurnDuration = false;
                _currentTurnDuration = 0;
                HideFastForward();
                BallController.AddNewBalls();
                updateCollectedBall();

                // The row is not added until the menu's tween has finished, checked every 0.1 s.
                while (!MenuController.IsFinishedTween())
                {
                    yield return new WaitForSeconds(0.1f);
                }

                // The returned string marks a loss with "lose". The row move opens a 0.6 s window
                // in which canShoot refuses new shots, and the turn's coins are committed after
                // it.
                var result = BlockGenerator.AddNewRowAndMoveDownThenCheckLose();
                _blockFinishMoveInSeconds = 0.6f;
                if (_collectedCoinInLevel > 0)
                {
                    G.ProfileService.AddCoin(_collectedCoinInLevel);
                    addMatchCollectedCoins(_collectedCoinInLevel);
                }
                _collectedCoinInLevel = 0;

                if (result == "lose")
                {
                    Util.SoundManager.Instance.PauseLoop();
                    Util.SoundManager.Instance.PlayOneShot(Util.AudioTag.DIE);

                    // Waits for the row to finish moving before hiding the default ball and
                    // showing the loss screens.
                    yield return new WaitForSeconds(_blockFinishMoveInSeconds);

                    BallController.EnableDefaultBall(false);
                    // The first loss offers one more chance and the next one ends the game;
                    // flipping the flag alternates the two until onReset.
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

                // The high-score effect plays at most once per match, with the loop sound paused
                // for half a second.
                if (needShowHighScore())
                {
                    Util.SoundManager.Instance.PauseLoop();
                    showHighScoreEffect();
                    yield return new WaitForSeconds(0.5f);
                    Util.SoundManager.Instance.UnPauseLoop();
                }
            }
        }


        void showFirstGift()
        {
            ALNOVIK.SceneManager.View("FirstGift", false, true, new FirstGiftController.FirstGiftData()
            {
                OnShown = (ALNOVIK.Controller controller) =>
                {
                },
                OnHidden = (ALNOVIK.Controller controller) =>
                {
                },
                OnShowGameOver = showGameOver,
                OnReceivedCoin = updateCoin
            });

        }


        /// <summary>
        /// Keeps the handle so the loop can be stopped later.
        /// </summary>
        void startCoroutineGameLoop(bool doOneMoreChance = false)
        {
            _gameLoopCoroutine = StartCoroutine(gameLoop(doOneMoreChance));
        }
        /// <summary>
        /// Shots are allowed only when the post-move window has run out.
        /// </summary>
        bool canShoot()
        {
            return _blockFinishMoveInSeconds <= 0f;
        }
        /// <summary>
        /// The shown total includes coins collected this turn but not yet added to the profile.
        /// </summary>
        void updateCoin()
        {
            _currentCoin = ProfileService.Coin + _collectedCoinInLevel;
            _coin.Value = _currentCoin.ToString("N0");
        }
        /// <summary>
        /// Shows pending new balls as "+n", for example "+3", and an empty label when there are
        /// none.
        /// </summary>
        void updateCollectedBall()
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
        /// The coin is counted as soon as it is hit, but the label changes only when the 2 s
        /// fly-to-counter effect finishes.
        /// </summary>
        public void CollectedCoin(Vector3 startPos, int coin)
        {
            _collectedCoinInLevel += coin;
            GameObject effect =
                Assets.Clone<GameObject>(_addCoinEffect.gameObject);

            CollectCoinEffect addCoinEffectComponent =
                effect.GetComponent<CollectCoinEffect>();
            addCoinEffectComponent.StartAnim(coin, startPos,
                                             _coinImage.position, 2f,
                                             () =>
                                             {
                                                 updateCoin();
                                             });
        }

        /// <summary>
        /// The new ball is counted at once; the "+n" label follows the fly effect, or is updated
        /// right away when that effect is turned off.
        /// </summary>
        public void CollectedBall(Vector3 startPos, int ballCount)
        {
            BallController.IncreaseNewBallCount();
            if (Util.LocalDataHelper.EnableVFX(Util.LocalDataHelper.EffectType.AddBallEffect))
            {
                var effect =
                    Assets.Clone<GameObject>(_addBalLEffect.gameObject);

                CollectBallEffect addBallEffectComponent =
                    effect.GetComponent<CollectBallEffect>();
                addBallEffectComponent.StartAnim(startPos,
                              _addBallTarget.position, 2f,
                              () =>
                              {
                                  updateCollectedBall();
                              });
            }
            else
            {
                updateCollectedBall();
            }
        }

        void setLoopAudioGamePlay()
        {
            Util.SoundManager.Instance.PlayLoop(Util.AudioTag.INGAME_LOOP);
        }

        /// <summary>
        /// When pausing, fast forward is hidden first. Its EndFastForward call returns early once
        /// _isPaused is set, so the reverse order would leave the button shown and time not reset.
        /// </summary>
        void pauseGame(bool isPaused)
        {
            if (isPaused)
            {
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
        /// Undoes pauseGame: normal time, loop sound and input.
        /// </summary>
        void resumeGame()
        {
            _isPaused = false;
            Time.timeScale = 1f;
            Util.SoundManager.Instance.UnPauseLoop();
            InputController.OnResume();
        }

        /// <summary>
        /// Resume for callers outside this class; also hides the pause menu.
        /// </summary>
        public void Resume()
        {
            resumeGame();
            MenuController.HidePausedMenu();
        }

        /// <summary>
        /// timeScale 0 freezes physics, tweens on scaled time, and Update's turn timer and match
        /// time.
        /// </summary>
        void pauseGame()
        {
            _isPaused = true;
            Time.timeScale = 0f;
            Util.SoundManager.Instance.PauseLoop();
            InputController.OnPaused();
        }

        /// <summary>
        /// The saved board is cleared before the offer, so quitting now leaves no game to resume.
        /// The view gets the cost, coins and levels, and wires time-up to game over, payment and ad
        /// success to a continue, and coin changes to the label.
        /// </summary>
        void showOneMoreChance()
        {
            _needSave = false;
            G.GameDataService.ClearGameData();
            ALNOVIK.SceneManager.View("OneMoreChance", false, true, new OneMoreChanceObjectData()
            {
                BestLevel = G.ProfileService.BestLevel,
                Cost = getOneMoreChanceCost(),
                CurrentLevel = BlockGenerator.Level,
                Coin = G.ProfileService.Coin,
                OnShown = (ALNOVIK.Controller ctrl) =>
                {
                    OMCController omcCtrl = (OMCController)ctrl;
                    omcCtrl.TimeUpAction = () =>
                    {
                        calcGameOver();
                    };
                    omcCtrl.PayCoinAction = () =>
                    {
                        payCoinSuccess();
                    };
                    omcCtrl.WatchAdsSuccessAction = () =>
                    {
                        watchAdsSuccess();
                    };
                    omcCtrl.UpdateCoin = () =>
                    {
                        updateCoin();
                    };
                }
            });
            ///Track_016
            var parameters = new Dictionary<string, object>();
            parameters["level"] = TrackingManager.GetLevelGroup(BlockGenerator.Level);
            parameters[TrackingManager.ParameterName.CONTENT_ID] = G.ProfileService.CurrentBallData().Id;
            parameters["duration"] = TrackingManager.GetDurationGroup(getMatchDurationInMinutes());
            TrackingManager.TrackEvent(TrackingManager.EventType.screen_gameover_continue_omc, parameters, null);
        }

        /// <summary>
        /// Cost grows linearly with level: level times the multiplier plus the base, truncated to
        /// int. For example, a level of 20 costs (int)(20 × multiplier + base).
        /// </summary>
        int getOneMoreChanceCost()
        {
            return (int)((BlockGenerator.Level * Data.C.OneMoreChanceMultiplier) + Data.C.OneMoreChanceBaseCoin);
        }
        /// <summary>
        /// A coin payment removes 4 rows; a rewarded ad removes 5 and marks the match as continued
        /// by ad.
        /// </summary>
        void payCoinSuccess()
        {
            updateCoin();
            doOneMoreChance(4);
        }

        void watchAdsSuccess()
        {
            _isDoOMC = true;
            doOneMoreChance(5); //remove 5 rows
        }

        /// <summary>
        /// Turns saving back on, stops any loop still running, and starts the row removal. That
        /// removal waits on _waitDoOneMoreChance until OnShown or OnFocus(true) clears it.
        /// </summary>
        void doOneMoreChance(int numOfRowsToRemove)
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

        /// <summary>
        /// SetBestLevel's result decides whether the profile is saved.
        /// </summary>
        void updateBestLevel()
        {
            if (G.ProfileService.SetBestLevel(BlockGenerator.Level))
                G.ProfileService.Save();
        }

        bool isCanShowNotif()
        {
            return false;
        }

        /// <summary>
        /// The rating prompt needs at least 10 coins, at least 100 lifetime levels, and no prompt
        /// in the last 24 hours. The time is stored as local DateTime text in the invariant
        /// culture; a time that can't be read counts as long ago.
        /// </summary>
        bool isCanShowRating()
        {
            // A positive need_show_rating value blocks the prompt before the other checks run.
            if (PlayerPrefs.GetInt("need_show_rating", 0) > 0)
            {
                return false;
            }

            int totalGamePlayed = PlayerPrefs.GetInt("total_game_played", 0);
            if (G.ProfileService.Coin >= 10 && G.ProfileService.LifeTimeLevel >= 100)
            {
                string lastTimeRating = PlayerPrefs.GetString("last_time_show_rating", string.Empty);
                if (lastTimeRating == string.Empty)
                {
                    return true;
                }
                else
                {
                    System.DateTime lastTime;
                    System.DateTime.TryParse(lastTimeRating, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out lastTime);
                    if ((System.DateTime.Now - lastTime).TotalSeconds > Data.C.RepeatShowRatingInSeconds)
                    {
                        return true;
                    }
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Ends the match for good: no board save, one more game counted in PlayerPrefs, this
        /// match's level added to the lifetime total that the rating check reads, and the best
        /// level updated. The rating prompt then takes precedence, and game over shows after it
        /// closes.
        /// </summary>
        void calcGameOver()
        {
            _needSave = false;
            G.GameDataService.ClearGameData();

            int totalGamePlayed = PlayerPrefs.GetInt("total_game_played", 0) + 1;
            PlayerPrefs.SetInt("total_game_played", totalGamePlayed);
            PlayerPrefs.Save();

            G.ProfileService.LifeTimeLevel += BlockGenerator.Level;

            updateBestLevel();

            if (isCanShowNotif())
            {
                showNotif();
            }
            else if (isCanShowRating())
            {
                showRating();
            }
            else
            {
                showGameOver();
            }
        }

        void showNotif()
        {
            PlayerPrefs.SetString("last_time_show_notif", System.DateTime.Now.ToString());
            ALNOVIK.SceneManager.View("AskPermission", false, true, new ALNOVIK.Data()
            {
                OnHidden = (ALNOVIK.Controller _) =>
                {
                    PlayerPrefs.Save();
                    showGameOver();
                }
            });
            TrackingManager.TrackEvent(TrackingManager.EventType.screen_allow_to_enable_pn, null);
        }

        void showRating()
        {
            // Written in the invariant culture so isCanShowRating's invariant parse can read it
            // back; saved at once so it survives a quit.
            PlayerPrefs.SetString("last_time_show_rating", System.DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture));
            PlayerPrefs.Save();
            ALNOVIK.SceneManager.View("Rating", false, true, new ALNOVIK.Data()
            {
                OnHidden = (ALNOVIK.Controller ctrl) =>
                {
                    showGameOver();
                }
            });
        }

        /// <summary>
        /// The game-over view ends the match statistics and sends level and duration events when
        /// shown, then zeroes the PlayerPrefs match totals. Replay rebuilds the board in this
        /// scene. Switch-ball and close go to MainUI pages 0 and 1 with nothing to resume.
        /// </summary>
        void showGameOver()
        {
            ALNOVIK.SceneManager.View("GameOver", false, true,
                    new GameoverController.GameOverObjectData()
                    {
                        CurrentLevel = BlockGenerator.Level,
                        IsDoOMC = _isDoOMC,
                        OnShown = (ALNOVIK.Controller ctrl) =>
                        {
                            var session = StatisticsCenter.EndMatch(BlockGenerator.Level);
                            G.MatchSessionService.AddNewSession(session);

                            ///Track_017
                            var parameters = new Dictionary<string, object>();
                            parameters["level"] = BlockGenerator.Level;
                            parameters[TrackingManager.ParameterName.CONTENT_ID] = G.ProfileService.CurrentBallData().Id;
                            parameters["duration"] = getMatchDurationInMinutes();
                            parameters["collected_coin_amount"] = getMatchCollectedCoins();

                            parameters[TrackingManager.ParameterName.CONTENT_TYPE] = TrackingManager.GetLevelGroup(BlockGenerator.Level);
                            TrackingManager.TrackEvent(TrackingManager.EventType.screen_gameover_end_game_level, parameters, null);
                            parameters[TrackingManager.ParameterName.CONTENT_TYPE] = TrackingManager.GetDurationGroup(getMatchDurationInMinutes());
                            TrackingManager.TrackEvent(TrackingManager.EventType.screen_gameover_end_game_duration, parameters, null);

                            resetMatchDuration();
                            resetMatchCollectedCoins();

                            GameoverController gameOver = ctrl as GameoverController;
                            gameOver.Replay = () =>
                            {
                                ALNOVIK.SceneManager.Close(true);
                                StartCoroutine(onReset());
                                ///Track_018
                                parameters = new Dictionary<string, object>();
                                parameters[TrackingManager.ParameterName.CONTENT_TYPE] = "GameOver";
                                TrackingManager.TrackEvent(TrackingManager.EventType.button_retry, parameters, null);
                            };
                            gameOver.SwitchBall = () =>
                            {
                                ALNOVIK.SceneManager.Scene("MainUI", true, new MainUIController.MainUIData()
                                {
                                    PageIndexToGo = 0,
                                    HoldToResume = false,
                                    LevelData = null
                                });
                            };
                            gameOver.Close = () =>
                            {
                                ALNOVIK.SceneManager.Scene("MainUI", true, new MainUIController.MainUIData()
                                {
                                    PageIndexToGo = 1,
                                    HoldToResume = false,
                                    LevelData = null
                                });
                            };
                        }
                    });
        }

        IEnumerator onReset()
        {
            BlockGenerator.OnBoardCleared = null;
            // Stops any loop still running before the board is cleared, so that it adds no row,
            // coins or loss meanwhile.
            if (_gameLoopCoroutine != null)
            {
                StopCoroutine(_gameLoopCoroutine);
                _gameLoopCoroutine = null;
                BallController.Reset();
            }
            // Waits a little longer than the scene animation so the closing view is gone before
            // the board is cleared.
            yield return new WaitForSeconds(ALNOVIK.SceneManager.SceneAnimationTime * 1.1f);
            yield return new WaitForEndOfFrame();
            BallController.Reset();
            // Removes rows from index 0 with a count of 9 before BlockGenerator.Reset; the last
            // argument differs from the one-more-chance call, which passes true.
            yield return BlockGenerator.RemoveRows(0, 9, false);
            yield return new WaitForEndOfFrame();
            BlockGenerator.Reset();
            // Every per-match flag returns to its start value so the next loop begins a new match.
            // The ads are reloaded only when needed, as in OnShown.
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
        /// Waits for the controller to get focus back, then removes the bottom rows. The start
        /// index is 9 − count, so 4 rows start at 5 and 5 rows start at 4. It re-enables the
        /// default ball and restarts the loop in continue mode.
        /// </summary>
        IEnumerator oneMoreChance(int numOfRowsToRemove)
        {
            while(_waitDoOneMoreChance)
            {
                yield return null;
            }

            yield return BlockGenerator.RemoveRows(9 - numOfRowsToRemove, numOfRowsToRemove, true);
            BallController.EnableDefaultBall(true);
            startCoroutineGameLoop(true);
        }

        void showHighScoreEffect()
        {

            // Throws if the effect already played this match; needShowHighScore checks the flag
            // before this is called.
            if (_isShowedHighScore)
                throw new System.InvalidOperationException();

            Util.SoundManager.Instance.PlayOneShot(Util.AudioTag.HIGH_SCORE);
            _isShowedHighScore = true;
            HighScoreEffect.Show();
        }

        /// <summary>
        /// A high score counts only if a best level already exists (above 0), so a first game never
        /// triggers the effect.
        /// </summary>
        bool needShowHighScore()
        {
            if (!_isShowedHighScore && BlockGenerator.Level > ProfileService.BestLevel && ProfileService.BestLevel > 0)
            {
                return true;
            }
            return false;
        }

        void fadeOutGameElements(float time)
        {
            Battle.Components.IBlock cell;
            Battle.Components.IBlock[,] grid = BlockGenerator.Grid;
            int width = grid.GetLength(0);
            int height = grid.GetLength(1);
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    cell = grid[x, y];
                    if (cell != null)
                    {
                        Battle.Components.FadeBlock fadeBlock = cell.gameObject.GetComponent<Battle.Components.FadeBlock>();
                        if (fadeBlock != null)
                        {
                            fadeBlock.DoFadeOut();
                        }
                        Battle.Components.Block block = cell.gameObject.GetComponent<Battle.Components.Block>();
                        if (block != null)
                        {
                            block.Text.DOFade(0, time);
                        }
                    }
                }
            }
        }

        void fadeInGameElements(float time)
        {
            Battle.Components.IBlock cell;
            Battle.Components.IBlock[,] grid = BlockGenerator.Grid;
            int width = grid.GetLength(0);
            int height = grid.GetLength(1);
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    cell = grid[x, y];
                    if (cell != null)
                    {
                        Battle.Components.FadeBlock fadeBlock = cell.gameObject.GetComponent<Battle.Components.FadeBlock>();
                        if (fadeBlock != null)
                        {
                            fadeBlock.DoFadeIn();
                        }
                        Battle.Components.Block block = cell.gameObject.GetComponent<Battle.Components.Block>();
                        if (block != null)
                        {
                            block.Text.DOFade(1f, time);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Match duration is kept in PlayerPrefs in seconds; countTimePlayed adds one per scaled
        /// second, and new matches and the game-over view reset it.
        /// </summary>
        void addMatchDuration(float time)
        {
            float current = PlayerPrefs.GetFloat("game_match_duration", 0);
            current += time;
            PlayerPrefs.SetFloat("game_match_duration", current);
        }

        void resetMatchDuration()
        {
            PlayerPrefs.SetFloat("game_match_duration", 0);
        }

        float getMatchDuration()
        {
            return PlayerPrefs.GetFloat("game_match_duration", 0);
        }

        /// <summary>
        /// Seconds to minutes, for example 150 s gives 2.5.
        /// </summary>
        float getMatchDurationInMinutes()
        {
            return getMatchDuration() / 60f;
        }

        /// <summary>
        /// Coins committed this match, added in gameLoop and saveGame and reported when the
        /// game-over view is shown.
        /// </summary>
        void addMatchCollectedCoins(int coins)
        {
            int current = PlayerPrefs.GetInt("game_match_collected_coins", 0);
            current += coins;
            PlayerPrefs.SetInt("game_match_collected_coins", current);
        }

        void resetMatchCollectedCoins()
        {
            PlayerPrefs.SetInt("game_match_collected_coins", 0);
        }

        int getMatchCollectedCoins()
        {
            return PlayerPrefs.GetInt("game_match_collected_coins", 0);
        }
    }
}
