/*
 * Owns the player's balls: it creates them from BallCreator's prefab, fires them one after another
 * along an aim direction, and gathers them back at StartPosition as they reach the floor.
 * _ballCount holds how many shot balls are still out. ShootAllBallFinish sets it, HitFloor and
 * CollectBall lower it, and WaitForLastBallRemove waits until checkLastBallCollected sees it reach
 * zero. The first ball to land moves StartPosition to its x, so the next volley starts there.
 * CollectAllBalls ends a turn early by dropping flying balls and writing off the unshot ones.
 */
using System.Collections;
using System.Collections.Generic;
using Battle.Components;
using UnityEngine;
using UnityEngine.UI;
using Util;
using DG.Tweening;
using Random = System.Random;

namespace Battle.Controllers
{
    public class BallController : MonoBehaviour
    {
        public Transform StartPosition;
        public BlockGenerator BlockGenerator;
        public BallCreator BallCreator;

        [SerializeField] private Transform _parent;
        [SerializeField] private Ball _ballPrefab;
        [SerializeField] private Text _blockNumber;

        /// <summary>
        /// Balls earned during a turn, added in one batch by AddNewBalls.
        /// </summary>
        private int _newBallCounts;
    
        // ball count
        private Vector2 _lastShootedDir;
        /// <summary>
        /// Set when ball 0 is shot and cleared by the first HitFloor; together with
        /// _waitingForLastBallRemove it makes up HaveMovingBalls.
        /// </summary>
        private bool _waitingForFirstBallRemove;
        private bool _waitingForLastBallRemove;
        private bool _firstBallRemoved;
        private bool _lastBallRemoved;
        /// <summary>
        /// Number of shot balls not yet back, set for each volley by ShootAllBallFinish.
        /// </summary>
        private int _ballCount;

        private readonly List<Ball> _balls = new List<Ball>();

        private Vector3 _orgStartPosition = Vector3.zero;
        private bool _isCollectingAllBalls;
        /// <summary>
        /// Stays -1 until the first ball of the current volley is fired.
        /// </summary>
        private int _lastShootedBallIndex = -1;
        /// <summary>
        /// The ball that landed first in the last volley, or ball 0 after Init; EnableDefaultBall
        /// toggles it.
        /// </summary>
        private Ball _currentFirstRemovedBall = null;

        public Ball CurrentBall
        {
            get { return BallCreator.BallPrefab; }
        }
        
        public int ListBallCount
        {
            get { return _balls.Count; }
        }

        public int NewBallCount
        {
            get { return _newBallCounts; }
        }

        public int LastShootedBallIndex
        {
            get { return _lastShootedBallIndex; }
        }

        public bool HaveMovingBalls
        {
            get { return _waitingForFirstBallRemove || _waitingForLastBallRemove; }
        }

        public bool IsFirstBallRemoved
        {
            get { return _firstBallRemoved; }
        }

        public void Start()
        {
            _orgStartPosition = StartPosition.transform.position;
        }

        /// <summary>
        /// ballCount must leave at least one ball in the list, because _balls[0] is read right
        /// after.
        /// </summary>
        public void Init(int ballCount = 1)
        {
            BallCreator.Init(_ballPrefab);
            BlockGenerator.ForceBlockToTrigger = BallCreator.BallPrefab.ForceBlockToTrigger;
            
            // Ball 1 is Default Ball, the rest will be the same type
            addBall(ballCount);
            _balls[0].SetEnable(true);

            var startPosition = StartPosition.transform.position;
        
            // Built from the original y each time, so repeated Init calls don't stack: an original
            // y of -4 and a size of 0.2 give -3.8.
            startPosition.y = _orgStartPosition.y + _balls[0].Size;
            StartPosition.transform.position = startPosition;

            int count = _balls.Count;
            for (int i = 0; i < count; i++)
            {
                _balls[i].transform.position = startPosition;
            }

            _currentFirstRemovedBall = _balls[0];
        }

        /// <summary>
        /// This coroutine will restart when dragging the screen
        /// </summary>
        /// <param name="dir"></param>
        public IEnumerator ShootAllBallFinish(Vector2 dir)
        {
            // The whole list counts as outstanding before any ball leaves, so a
            // WaitForLastBallRemove started after this waits for all of them.
            _ballCount = _balls.Count;
            _lastShootedDir = dir;
            _lastShootedBallIndex = -1;
            yield return ShootBalls(dir, 0, _balls.Count);
        }

        /// <summary>
        /// This coroutine only be shot once and then it will ignore the dragging in the screen
        /// </summary>
        /// <param name="dir"></param>
        /// <param name="startIndex"></param>
        /// <param name="endIndex"></param>
        public IEnumerator ShootBalls(Vector2 dir, int startIndex = 0, int endIndex = 0)
        {
            // endIndex is exclusive and capped at the list size; the default of 0 fires nothing.
            for(int i = startIndex; i < endIndex && i < _balls.Count; i++)
            {
                // CollectAllBalls stops the volley here, and balls not yet fired stay unfired.
                if(_isCollectingAllBalls)
                {
                    break;
                }

                Ball ball = _balls[i];

                ball.SetEnable(true);
                ball.EnablePhysics(true);
                ball.Shoot(dir);

                // CollectAllBalls reads this to count how many balls never left.
                _lastShootedBallIndex = i;
                if (i == 0)
                {
                    _waitingForFirstBallRemove = true;
                    _firstBallRemoved = false;
                }
            
                // Each ball's own DelayTime spaces it from the next one.
                yield return new WaitForSeconds(ball.DelayTime);
            }
        }

        public IEnumerator WaitForLastBallRemove()
        {
            // With nothing outstanding, it finishes at once without polling.
            if (_ballCount <= 0)
            {
                _waitingForLastBallRemove = false;
                _lastBallRemoved = true;

                yield break;
            }

            _waitingForLastBallRemove = true;
            _lastBallRemoved = false;

            // Polls once per frame until checkLastBallCollected sets _lastBallRemoved.
            while (!_lastBallRemoved)
            {
                yield return null;
            }

            _waitingForLastBallRemove = false;
            
            yield return null;
        }

        public void IncreaseNewBallCount()
        {
            ++_newBallCounts;
        }

        public void AddNewBalls()
        {
            addBall(_newBallCounts);
            _newBallCounts = 0;
        }

        public void HitFloor(Ball ball)
        {
            // Only the first ball to land in a volley takes this path; it stays where it landed
            // and becomes the new launch point.
            if (_waitingForFirstBallRemove && !_firstBallRemoved)
            {
                --_ballCount;
                ball.Stop();
                ball.CanCollect = true;
                ball.EnablePhysics(false);
                _firstBallRemoved = true;
                _waitingForFirstBallRemove = false;
                _currentFirstRemovedBall = ball;

                Vector3 startPosition = StartPosition.position;
                // Only x follows the ball; y keeps the launch height.
                startPosition.x = ball.transform.position.x;
            
                StartPosition.position = startPosition;
                ball.transform.position = startPosition;
            
                checkLastBallCollected();
            }
            else
            {   
                // Later balls are snapped to the launch height. A ball within one ball size of the
                // launch point is collected at once; any other is tweened there.
                Vector3 position = ball.transform.position;
                position.y = StartPosition.position.y;
                ball.transform.position = position;

                Vector3 distance = StartPosition.position - ball.transform.position;

                if (distance.magnitude <= ball.Size)
                {
                    CollectBall(ball);
                }
                else
                {
                    // Travel time scales with distance: 3 units at a C.CollectBallSpeed of 15 take
                    // 0.2 s. CollectBall is passed to the ball as its callback.
                    float time = distance.magnitude / C.CollectBallSpeed;
                    ball.Stop();
                    ball.CanCollect = true;
                    ball.CollectBall(time, CollectBall);
                    ball.transform.DOMove(StartPosition.position, time);
                }
            }
        }

        /// <summary>
        /// Ends the wait once every outstanding ball is counted back. After a forced collection it
        /// also moves all balls to the launch point, since dropped and unshot balls may not be
        /// there.
        /// </summary>
        private void checkLastBallCollected()
        {
            if (_waitingForLastBallRemove && !_lastBallRemoved && _ballCount <= 0)
            {
                _lastBallRemoved = true;

                if(_isCollectingAllBalls)
                {
                    for(int i = 0; i < _balls.Count; i++)
                    {
                        _balls[i].transform.position = StartPosition.position;
                    }
                }

                _isCollectingAllBalls = false;
            }
        }

        /// <summary>
        /// Counts one ball back and hides it at the launch point.
        /// </summary>
        public void CollectBall(Ball ball)
        {
            --_ballCount;
            ball.transform.position = StartPosition.position;
            ball.gameObject.SetActive(false);
            checkLastBallCollected();
        }

        /// <summary>
        /// Clears the balls and flags and restores the original launch point; the list is empty
        /// afterwards until Init or AddNewBalls adds balls.
        /// </summary>
        public void Reset()
        {
            BallCreator.Reset();
        
            removeAllBalls();
            resetAllValues();
            resetStartPosition();
        }

        private void resetStartPosition()
        {
            StartPosition.position = _orgStartPosition;
        }

        private void resetAllValues()
        {
            _isCollectingAllBalls = false;
            _waitingForFirstBallRemove = false;
            _waitingForLastBallRemove = false;
            _firstBallRemoved = false;
            _lastBallRemoved = false;
        }

        private void removeAllBalls()
        {
            int count = _balls.Count;
            for(int i = 0; i < count; i++)
            {
                Ball ball = _balls[i];
                // Each ball is removed from GameObjectMapper before it is destroyed, matching the
                // Add in addBall.
                GameObjectMapper.Instance.Delete(ball.gameObject);
                Assets.Destroy(ball.gameObject);
            }   

            _balls.Clear();
            _newBallCounts = 0;
        }

        private void addBall(int count)
        {
            for (int i = 0; i < count; ++i)
            {
                Ball ball = Assets.Clone(CurrentBall);
                // Parented without keeping its world position, then placed at StartPosition
                // explicitly.
                ball.gameObject.transform.SetParent(_parent, false);
                ball.gameObject.transform.position = StartPosition.position;
                ball.Init(CurrentBall);
                ball.OnEndlessLoop = onEndlessLoop;
                _balls.Add(ball);
                ball.SetEnable(false);
            
                GameObjectMapper.Instance.Add(ball.gameObject, ball);
            }

            // The label shows the total ball count after adding.
            _blockNumber.text = _balls.Count.ToString();
        }

        /// <summary>
        /// Given to every ball as OnEndlessLoop and forwarded to BlockGenerator with the reporting
        /// ball.
        /// </summary>
        private void onEndlessLoop(Ball ball)
        {
            BlockGenerator.BreakEndlessLoop(ball);
        }

        public void EnableDefaultBall(bool enable)
        {
            if(_currentFirstRemovedBall == null)
            {
                return;
            }

            _currentFirstRemovedBall.SetEnable(enable);
        }

        public void CollectAllBalls()
        {
            // Ignored while a collection is already running or when no shot ball is out.
            if(_isCollectingAllBalls || _ballCount <= 0)
            {
                return;
            }

            _isCollectingAllBalls = true;

            for(int i = 0; i < _balls.Count; ++i)
            {
                if (_balls[i].IsFlying)
                {
                    _balls[i].DropDown();
                }
            }
            
            // Balls never fired are written off: with 10 balls and index 3 last fired, 6 are
            // unshot. After subtracting them, the count covers only balls that were fired and are
            // not yet back.
            int unshotBalls = _balls.Count - (LastShootedBallIndex + 1);
            _ballCount -= unshotBalls;
            checkLastBallCollected();
            
            TrackingManager.TrackEvent(TrackingManager.EventType.button_magnet_in_ap);
        }
    }
}
