using System;
using System.Collections.Generic;
using ALNOVIK;
using Battle.Controllers;
using Data.Collection;
using NewScenes.Collection;
using UnityEngine;
using Util;

namespace NewScenes.UI
{
    /// <summary>
    /// Collection tab (MainUI page 0): the grid of balls by type, the selected ball's info and one
    /// button that starts a game with a collected ball or buys an uncollected one for
    /// Data.C.BallCost coins.
    /// </summary>
    public class CollectionViewController : MonoBehaviour, ITabView
    {
        public Func<bool> IsResume;
        public Func<BlockGenerator.LevelData> GetLevelData;
        /// <summary>
        /// Id of the ball of the game held for resuming, or empty when no game is held.
        /// </summary>
        public Func<string> GetBallIsToResume;

        [SerializeField]
        private CollectionScrollViewController _scrollView;
        [SerializeField]
        private ButtonCollectionType _buttonCollectionType;
        [SerializeField]
        private GridCollectionItems _gridCollectionItems;
        [SerializeField]
        private BallInfoController _ballInfo;
        [SerializeField]
        private ButtonBuyBall _buttonBuyBall;
        [SerializeField]
        private global::UI.Presenters.XButton _actionBtn;
        [SerializeField]
        private CollectionNotifRefresher _notifRefresher;

        private readonly global::UI.Logic.XButton _action = new global::UI.Logic.XButton();
        private BallData _selectedBall;

        public void OnCreateView()
        {
            var balls = G.DataCenter.Balls;
            _gridCollectionItems.CreateItems(balls);
            for (int i = 0, count = balls.Count; i < count; i++)
            {
                var ball = balls[i];
                var item = _gridCollectionItems.Items[i];
                item.OnClicked = () => selectItem(item);
                item.OnSelected = () => showBall(ball);
            }

            // The header follows the type in view, and a tap on it scrolls to the next type.
            _scrollView.OnCollectionTypeVisible = _buttonCollectionType.SetContent;
            _buttonCollectionType.OnNextCollectionType = _scrollView.OnNextCollectionType;

            _action.OnClick += _ => onAction();
            _actionBtn.AcceptLogic(_action);
        }

        /// <summary>
        /// Cells are filled again on every focus, since balls may have been collected elsewhere
        /// (gacha, gameplay). The current ball's cell selects itself and shows its info.
        /// </summary>
        public void OnFocus()
        {
            gameObject.SetActive(true);
            var balls = G.DataCenter.Balls;
            for (int i = 0, count = balls.Count; i < count; i++)
            {
                _gridCollectionItems.Items[i].SetContent(balls[i]);
            }
            _notifRefresher.Refresh();

            _scrollView.IsActiveAutoSnap = true;
            _scrollView.SetSnapToItem(G.ProfileService.CurrentBallData());
        }

        public void OnLoseFocus()
        {
            _scrollView.IsActiveAutoSnap = false;
        }

        private void selectItem(CollectionItem selected)
        {
            // SetActive(true) raises the cell's OnSelected, which shows its ball.
            foreach (var item in _gridCollectionItems.Items)
            {
                item.SetActive(item == selected);
            }
            // A click may have cleared the ball's new flag.
            _notifRefresher.Refresh();
        }

        private void showBall(BallData ball)
        {
            _selectedBall = ball;
            bool isCollected = G.ProfileService.IsBallCollected(ball.Id);
            _ballInfo.SetContent(ball, isCollected);
            _buttonBuyBall.SwitchButtonType(isCollected);
        }

        private void onAction()
        {
            if (_selectedBall == null)
            {
                return;
            }
            if (_buttonBuyBall.ToGo)
            {
                play();
            }
            else
            {
                buy();
            }
        }

        private void buy()
        {
            if (G.ProfileService.Coin < Data.C.BallCost)
            {
                SceneManager.View("OutOfCoin");
                return;
            }
            var ball = _selectedBall;
            G.ProfileService.SubCoin(Data.C.BallCost);
            G.ProfileService.CollectBall(ball.Id);
            G.ProfileService.Save();

            var parameters = new Dictionary<string, object>();
            parameters[TrackingManager.ParameterName.CONTENT_TYPE] = "BALL";
            parameters[TrackingManager.ParameterName.CONTENT_ID] = ball.Id;
            parameters[TrackingManager.ParameterName.VALUE_TO_SUM] = Data.C.BallCost;
            TrackingManager.TrackEvent(TrackingManager.EventType.spent_credits, parameters);

            // SetContent selects only the current ball, so the bought one is selected again.
            var item = _gridCollectionItems.Items.Find(a => a.BallId == ball.Id);
            item.SetContent(ball);
            selectItem(item);
        }

        /// <summary>
        /// Another ball than the one of the held game clears that game, after the player agrees.
        /// </summary>
        private void play()
        {
            var ball = _selectedBall;
            var ballToResume = GetBallIsToResume();
            if (string.IsNullOrEmpty(ballToResume) || ballToResume == ball.Id)
            {
                startGame(ball);
                return;
            }
            SceneManager.View("YesNoDialog", false, true, new YesNoDialog.YesNoDialogData
            {
                Content = Data.C.Texts.WarningLostSaveGame,
                Title = Data.C.Texts.ARE_YOU_SURE,
                OnShown = ctrl =>
                {
                    ((YesNoDialog)ctrl).OnResult = result =>
                    {
                        SceneManager.Close(true);
                        if (result == YesNoDialog.PopupYesNoResult.Yes)
                        {
                            G.GameDataService.ClearGameData();
                            startGame(ball);
                        }
                    };
                }
            });
        }

        /// <summary>
        /// As the home tab's play: IsResume holds only when the chosen ball is the held game's.
        /// </summary>
        private void startGame(BallData ball)
        {
            G.ProfileService.SetCurrentBall(ball.Id);
            var sceneName = "Gameplay";
            if (LocalDataHelper.UsePullControl())
            {
                sceneName = "Gameplay2";
            }
            SceneManager.Scene(sceneName, true, new GameplayController.GameplayData()
            {
                NeedResumeGame = IsResume(),
                LevelData = GetLevelData(),
            });
        }
    }
}
