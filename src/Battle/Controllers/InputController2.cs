/*
 * Reads mouse or touch drags as a slingshot-style pull and turns them into a launch target for a
 * waiting coroutine. WaitForAiming sets _waiting so Update feeds world-space press, drag and
 * release positions into touchBegan, touchMoved and touchEnded. A press accepted by isValidInput
 * records the start point. Each valid drag points the direction away from the pull and shows the
 * arrow with a length scaled from the pull distance. A release that passes the checks stores the
 * target and sets _isCompleted, and pausing ends the coroutine with InputCancel.
 */
using System.Collections;
using Battle.Components;
using Data.Achievement;
using UnityEngine;

namespace Battle.Controllers
{
    public class InputController2 : MonoBehaviour
    {
        public ArrowController2 ArrowController;
        public BallController BallController;
        public Battle.Menu.TutorialController2 TutorialController;

        [SerializeField]
        private Collider2D _halfCircleAroundPlayer;

        public static readonly Vector2 InputCancel = new Vector2(-9999, -9999);
        public Collider2D TouchableArea;

        private Vector3 _mouseLastPosition;

        private bool _isAiming = false;
        private bool _waiting = false;
        private bool _isCompleted = false;
        private bool _isPaused = false;

        /// <summary>
        /// Where the current press began; isValidInput compares later positions against its y.
        /// </summary>
        private Vector2 _startTouchPosition;
        private Vector2 _lastTouchPosition;
        private Vector2 _currentArrowDir;

        private int _blockLayerIndex = 0;

        private const float AimSpeedFactor = 1f;

        /// <summary>
        /// Polls once per frame. Its last yielded value is the target from touchEnded, or
        /// InputCancel if a pause came first, in which case _waiting stays set.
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
            _halfCircleAroundPlayer.transform.position = new Vector3(this.BallController.StartPosition.position.x,
                _halfCircleAroundPlayer.transform.position.y, _halfCircleAroundPlayer.transform.position.z);
        }

        private bool _waitingCache;
        private bool _isCompletedCache;

        /// <summary>
        /// Snapshots the flags so OnResume can restore them; Update ignores input while _isPaused
        /// is set.
        /// </summary>
        public void OnPaused()
        {
            this._isPaused = true;
            this._waitingCache = this._waiting;
            this._isCompletedCache = this._isCompleted;
        }

        public void OnResume()
        {
            this._isPaused = false;
            this._waiting = this._waitingCache;
            this._isCompleted = this._isCompletedCache;
            _halfCircleAroundPlayer.gameObject.SetActive(false);
            this.ArrowController.Hide();
        }

        /// <summary>
        /// Mouse events take priority over touches, and only the first touch in a handled phase is
        /// processed each frame.
        /// </summary>
        public void Update()
        {
            if (!_waiting) { return; }
            if (_isPaused) { return; }
            if (Input.GetMouseButtonDown(0))
            {
                var pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                touchBegan(pos);
                _mouseLastPosition = pos;
            }
            else if (Input.GetMouseButton(0))
            {
                var pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                if (_mouseLastPosition != pos)
                {
                    touchMoved(pos);
                    _mouseLastPosition = pos;
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                var pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                touchEnded(pos);
            }
            else
            {
                int i = 0;
                // With no finger down and no mouse event this frame, the half circle is hidden
                // again on every frame.
                if (Input.touchCount == 0)
                {
                    this._halfCircleAroundPlayer.gameObject.SetActive(false);
                }
                for (; i < Input.touchCount; i++)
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

        public void TouchBegan()
        {
            if (Input.touchCount > 0)
            {
                var pos = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
                touchBegan(pos);
            }
        }

        private Vector2 getArrowDirFromTouchPosition(Vector2 touchPosition)
        {
            var startPosition = this.BallController.StartPosition.position;
            var xOffset = touchPosition.x - startPosition.x;
            var yOffset = touchPosition.y - startPosition.y;
            var arrowDir = new Vector2(xOffset, yOffset);
            return normalizeArrowDir(arrowDir);
        }

        private void checkRemoveArrow()
        {
            bool isRemoveArrow = Input.touchCount <= 0;
            if (isRemoveArrow)
            {
                this.ArrowController.Hide();
            }
        }

        /// <summary>
        /// Keeps the direction from pointing flatter than a small upward angle by raising only y.
        /// Example: (4, -3) has length 5 and unit y -0.6, so y becomes 5 * 0.19 = 0.95, giving (4,
        /// 0.95). (3, 4) has unit y 0.8 and is returned unchanged.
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
        /// The start position argument is not read; the result is just the clamped movement vector.
        /// </summary>
        private Vector2 updateArrowDir(Vector2 startPosition, Vector2 movement)
        {
            return normalizeArrowDir(movement);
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
        /// Scans every collider under the point. The point is valid if one of the colliders is
        /// TouchableArea and the point lies no more than 0.2 above the press y. Any collider whose
        /// name contains "CancelBtn" rejects the point outright, even after a match. With
        /// autoIgnore, a collider named with "IgnoreInputController" also rejects it, and no
        /// colliders at all gives false.
        /// </summary>
        private bool isValidInput(Vector2 position, bool autoIgnore = false)
        {
            _blockLayerIndex = LayerMask.NameToLayer("Block");
            Collider2D[] overlapCollider = Physics2D.OverlapPointAll(position);
            bool result = false;
            if (overlapCollider != null && overlapCollider.Length > 0)
            {
                for (int i = 0; i < overlapCollider.Length; i++)
                {
                    if (overlapCollider[i] == this.TouchableArea && position.y <= this._startTouchPosition.y + 0.2F)
                    {
                        result = true;
                    }
                    else if(autoIgnore && overlapCollider[i].name.Contains("IgnoreInputController"))
                    {
                        return false;
                    }

                    if(overlapCollider[i].name.Contains("CancelBtn"))
                    {
                        return false;
                    }
                }
            }

            return result;
        }

        private void touchBegan(Vector2 position)
        {
            // This is stored before the check, so the y test in isValidInput always passes for the
            // press itself.
            this._startTouchPosition = position;
            if (isValidInput(position, true))
            {
                _isAiming = true;
                _halfCircleAroundPlayer.gameObject.SetActive(true);
                // The half circle is placed 0.3 units below the finger, not under the ball.
                _halfCircleAroundPlayer.transform.position = new Vector3(position.x,
                    position.y - 0.3F, _halfCircleAroundPlayer.transform.position.z);
                _lastTouchPosition = position;
                // No arrow is shown yet, and this initial direction is replaced on the first valid
                // drag.
                _currentArrowDir = getArrowDirFromTouchPosition(_lastTouchPosition);
                _aimStartPosition = position;
            }
        }

        private void touchMoved(Vector2 position)
        {
            if (_isAiming)
            {
                if (isValidInput(position))
                {
                    // _lastTouchPosition is not updated during drags, so delta is always the press
                    // point minus the finger. Example: a press at (0, 0) and the finger at (1, -2)
                    // give delta (-1, 2), an upward direction away from the pull.
                    Vector2 delta = _lastTouchPosition - position;
                    _currentArrowDir = updateArrowDir(_lastTouchPosition, delta);
                    // The arrow length follows the pull. In the same example it is about 2.24 /
                    // 1.4 = 1.60, and any value is held between 0.6 and 7.
                    float distance = Vector2.Distance(position, _startTouchPosition) / 1.4f;
                    distance = Mathf.Max(0.6F, distance);
                    distance = Mathf.Min(7.0F, distance);
                    this.ArrowController.Show(_currentArrowDir, distance);
                    if (Vector2.Distance(_aimStartPosition, position) > 1.0f)
                    {
                        // Dragging more than 1 unit from the press dismisses the tutorial and
                        // marks it passed.
                        TutorialController.HideTutorial();
                    }
                }
                else
                {
                    // Leaving the valid area hides the arrow; touchEnded also checks
                    // ArrowController.IsActive before firing.
                    this.ArrowController.Hide();
                }
            }
        }

        private Vector2 _target = Vector2.zero;

        private void touchEnded(Vector2 position)
        {
            // A shot needs an aim in progress, ArrowController.IsActive, and a release point that
            // passes isValidInput. Otherwise aiming just ends, and WaitForAiming keeps waiting.
            if (_isAiming && this.ArrowController.IsActive)
            {
                if (isValidInput(position))
                {
                    this.ArrowController.Hide();
                    _lastTouchPosition = position;
                    // The target is the ball start plus the clamped pull vector, so its offset
                    // from the ball grows with the pull.
                    _target = new Vector2(this.BallController.StartPosition.position.x, this.BallController.StartPosition.position.y) + _currentArrowDir;
                    _isCompleted = true;
                    G.ProfileService.AddAchievementUnit(AchievementID.STRONG_FINGER);
                }

                _halfCircleAroundPlayer.gameObject.SetActive(false);
            }

            _halfCircleAroundPlayer.gameObject.SetActive(false);
            _isAiming = false;
        }

        private void touchCanceled(Vector3 position)
        {
            _halfCircleAroundPlayer.gameObject.SetActive(false);
            this.ArrowController.Hide();
            _isAiming = false;
        }
    }
}
