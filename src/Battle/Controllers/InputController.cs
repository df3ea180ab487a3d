/*
 * Turns mouse or touch drags into an aim direction for the ball launch and hands the result to a
 * waiting coroutine. A caller runs WaitForAiming, which sets _waiting so Update starts feeding
 * world-space press, drag and release positions into touchBegan, touchMoved and touchEnded. A
 * press on TouchableArea or a block starts aiming, and each drag nudges the stored direction. A
 * release over a valid collider stores the target and sets _isCompleted, which ends the wait.
 * OnPaused and OnResume save and restore the waiting flags, and pausing ends the coroutine with
 * InputCancel.
 */
using System.Collections;
using Battle.Components;
using Data.Achievement;
using UnityEngine;

namespace Battle.Controllers
{
    public class InputController : MonoBehaviour
    {
        public ArrowController Arrow;
        public BallController Balls;
        public Battle.Menu.TutorialController TutorialController;

        [SerializeField]
        private Collider2D _halfCircleAroundPlayer;

        /// <summary>
        /// Sentinel that WaitForAiming yields in place of a real target when a pause interrupts
        /// aiming.
        /// </summary>
        public static readonly Vector2 InputCancel = new Vector2(-9999, -9999);

        public Collider2D TouchableArea;

        public Vector3 MouseLastPosition;

        private bool _isAiming = false;
        private bool _waiting = false;
        private bool _isCompleted = false;
        private bool _isPaused = false;

        private Vector2 _lastTouchPosition;
        private Vector2 _currentArrowDir;

        private int _blockLayerIndex = 0;

        private const float AimSpeedFactor = 1.5f;

        /// <summary>
        /// Polls once per frame. Its last yielded value is either the target point built in
        /// touchEnded or InputCancel if a pause came first; on the pause path _waiting is left set.
        /// </summary>
        public IEnumerator WaitForAiming()
        {
            checkRemoveArrow();
            _waiting = true;
            _isCompleted = false;
            while (!_isCompleted)
            {
                if (_isPaused)
                {
                    yield return InputCancel;
                    yield break;
                }
                yield return null;
            }
            _waiting = false;
            yield return _target;
        }

        public void UpdateStartPosition()
        {
            _halfCircleAroundPlayer.transform.position = new Vector3(Balls.StartPosition.position.x,
                _halfCircleAroundPlayer.transform.position.y, _halfCircleAroundPlayer.transform.position.z);
        }

        private bool _waitingCache;
        private bool _isCompletedCache;

        /// <summary>
        /// Snapshots the flags so OnResume can put them back; Update ignores all input while
        /// _isPaused is set.
        /// </summary>
        public void OnPaused()
        {
            this._isPaused = true;
            this._waitingCache = this._waiting;
            this._isCompletedCache = this._isCompleted;
        }

        /// <summary>
        /// Restores the snapshot and hides the half circle and arrow that were visible before the
        /// pause.
        /// </summary>
        public void OnResume()
        {
            this._isPaused = false;
            this._waiting = this._waitingCache;
            this._isCompleted = this._isCompletedCache;
            _halfCircleAroundPlayer.gameObject.SetActive(false);
            Arrow.Hide();
        }

        /// <summary>
        /// Mouse events are checked first, so touch phases are read only in frames with no
        /// left-button down, held or up event. Each frame, only the first touch in the Began,
        /// Moved, Ended or Canceled phase is handled, and stationary touches are skipped.
        /// </summary>
        public void Update()
        {
            if (!_waiting) {return;}
            if (_isPaused) { return; }
            if (Input.GetMouseButtonDown(0))
            {
                var pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                touchBegan(pos);
                MouseLastPosition = pos;
            }
            else if (Input.GetMouseButton(0))
            {
                var pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                // Skips frames where the held mouse has not moved, so touchMoved only sees
                // non-zero deltas.
                if(MouseLastPosition!=pos){
                    touchMoved(pos);
                    MouseLastPosition = pos;
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                var pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                touchEnded(pos);
            }else{
                for (int i = 0; i < Input.touchCount; i++)
                {
                    if (Input.GetTouch(i).phase == TouchPhase.Began)
                    {
                        var pos = Camera.main.ScreenToWorldPoint(Input.GetTouch(i).position);
                        touchBegan(pos);
                        break;
                    }
                    else if (Input.GetTouch(i).phase == TouchPhase.Moved)
                    {
                        var pos = Camera.main.ScreenToWorldPoint(Input.GetTouch(i).position);
                        touchMoved(pos);
                        break;
                    }
                    else if (Input.GetTouch(i).phase == TouchPhase.Ended)
                    {
                        var pos = Camera.main.ScreenToWorldPoint(Input.GetTouch(i).position);
                        touchEnded(pos);
                        break;
                    }
                    else if (Input.GetTouch(i).phase == TouchPhase.Canceled)
                    {
                        var pos = Camera.main.ScreenToWorldPoint(Input.GetTouch(i).position);
                        touchCanceled(pos);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Starts aiming from the first touch if there is one; with no touches it does nothing.
        /// </summary>
        public void TouchBegan()
        {
            if (Input.touchCount > 0)
            {
                var pos = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
                touchBegan(pos);
            }
        }

        /// <summary>
        /// The first direction is the vector from the ball start to the touch, so a press farther
        /// away gives a longer vector. Example: start (0, 0) and touch (2, -1) give a downward unit
        /// y, so y becomes about 2.24 * 0.19 = 0.42, giving (2, 0.42).
        /// </summary>
        private Vector2 getArrowDirFromTouchPosition(Vector2 touchPosition)
        {
            var startPosition = Balls.StartPosition.position;
            var xOffset = touchPosition.x - startPosition.x;
            var yOffset = touchPosition.y - startPosition.y;
            var arrowDir = new Vector2(xOffset, yOffset);
            return normalizeArrowDir(arrowDir);
        }

        /// <summary>
        /// Hides the arrow only when no finger is down, so a touch that is still held keeps its
        /// arrow.
        /// </summary>
        private void checkRemoveArrow()
        {
            bool isRemoveArrow = Input.touchCount <= 0;
            if (isRemoveArrow)
            {
                Arrow.Hide();
            }
        }

        /// <summary>
        /// Clamps the aim so it never points flatter than about 11 degrees above horizontal.
        /// Example: dir (1, 0) has length 1, so y becomes 1 * 0.19 = 0.19, giving (1, 0.19). Only
        /// y is changed and the length is not normalized. A pure downward dir becomes straight up,
        /// and no dir at all stays (0, 0).
        /// </summary>
        private Vector2 normalizeArrowDir(Vector2 dir)
        {
            var normalizedDir = dir.normalized;
            var x = dir.x;
            var y = dir.y;
            if (normalizedDir.y <= 0.19f)
            {
                y = dir.magnitude * 0.19f;
            }
            return new Vector2(x, y);
        }

        /// <summary>
        /// Drags steer the stored direction relatively instead of pointing it at the finger.
        /// Example: direction (0, 2) and a drag of (1, 0) give (1.5, 2). The vector is never
        /// rescaled, so its length drifts with the drags.
        /// </summary>
        private void updateArrowDir(Vector2 delta)
        {
            _currentArrowDir += delta * AimSpeedFactor;
            _currentArrowDir = normalizeArrowDir(_currentArrowDir);
        }

        private bool isBlockCollider(Collider2D collider)
        {
            if (collider != null)
            {
                if (collider.name == "LeftBlock" || collider.name == "RightBlock")
                {
                    return true;
                }
            }

            return collider != null && collider.GetComponent<IBlock>() != null;
        }

        private Vector2 _aimStartPosition;

        /// <summary>
        /// OverlapPoint returns a single collider at the point, and aiming starts only if that
        /// collider is TouchableArea or a block. The half circle is moved under the ball's start x.
        /// The first direction comes from the absolute touch position, and later moves only adjust
        /// it.
        /// </summary>
        private void touchBegan(Vector2 position)
        {
            _blockLayerIndex = LayerMask.NameToLayer("Block");
            var hit = Physics2D.OverlapPoint(position);

            if (TouchableArea == hit || isBlockCollider(hit))
            {
                _isAiming = true;
                _halfCircleAroundPlayer.gameObject.SetActive(true);
                _halfCircleAroundPlayer.transform.position = new Vector3(Balls.StartPosition.position.x,
                    _halfCircleAroundPlayer.transform.position.y, _halfCircleAroundPlayer.transform.position.z);
                _lastTouchPosition = position;
                _currentArrowDir = getArrowDirFromTouchPosition(_lastTouchPosition);
                Arrow.Show(_currentArrowDir);
                _aimStartPosition = position;
            }
        }

        /// <summary>
        /// A drag onto the half circle or off the valid area hides the arrow and returns before
        /// _lastTouchPosition is updated. The next valid move's delta therefore spans from the last
        /// valid point.
        /// </summary>
        private void touchMoved(Vector2 position)
        {
            if (_isAiming)
            {
                var hit = Physics2D.OverlapPoint(position);

                if (_halfCircleAroundPlayer == hit || (TouchableArea != hit && !isBlockCollider(hit)))
                {
                    Arrow.Hide();
                    return;
                }

                var delta = position - _lastTouchPosition;
                updateArrowDir(delta);
                _lastTouchPosition = position;
                Arrow.Show(_currentArrowDir);
                // Once the finger is more than 1 world unit from where the aim began, the tutorial
                // switches to its release hint. TutorialController acts on this only once, even
                // though it is called on every such drag.
                if(Vector2.Distance(_aimStartPosition, position)>1.0f){
                    TutorialController.ShowTextReleaseToShoot();
                }
            }
        }

        private Vector2 _target = Vector2.zero;

        /// <summary>
        /// A shot is committed only when the release lands on TouchableArea or a block and not on
        /// the half circle. Otherwise aiming simply ends with no target, and WaitForAiming keeps
        /// waiting.
        /// </summary>
        private void touchEnded(Vector2 position)
        {
            if (_isAiming)
            {
                var hit = Physics2D.OverlapPoint(position);
                if (_halfCircleAroundPlayer != hit)
                {
                    if (TouchableArea == hit || isBlockCollider(hit))
                    {
                        Arrow.Hide();
                        _lastTouchPosition = position;
                        // The target is the ball start plus the unnormalized direction, so the
                        // coroutine returns a world point rather than a unit vector.
                        _target = new Vector2(Balls.StartPosition.position.x, Balls.StartPosition.position.y) + _currentArrowDir;
                        // Lets the loop in WaitForAiming exit on its next poll.
                        _isCompleted = true;
                        G.ProfileService.AddAchievementUnit(AchievementID.STRONG_FINGER);
                        TutorialController.HideTutorial();
                    }
                }
                _halfCircleAroundPlayer.gameObject.SetActive(false);
            }
            _isAiming = false;
        }

        private void touchCanceled(Vector3 position)
        {
            // Ends the aim as a release does, without a shot.
            _halfCircleAroundPlayer.gameObject.SetActive(false);
            Arrow.Hide();
            _isAiming = false;
        }
    }
}
