/*
 * Physics-driven ball: Init sets damage, speed, delay and spin, and Shoot launches it along a
 * direction at that speed. Collisions go to blocks (through OnBlockHit if subscribed, otherwise
 * the block's own OnBallHit), to floors, and to other objects counted as walls. A run of
 * near-horizontal wall hits raises OnEndlessLoop, and going past a configured bounce limit or
 * calling DropDown sends it straight down as a kinematic trigger. Update spins the ball,
 * optionally restores lost speed, and counts down a pending collection. Stop halts it and adds an
 * OOPS achievement unit if no block was hit since Shoot.
 */
using System;
using System.Collections.Generic;
using Battle.Controllers;
using Data.Achievement;
using UnityEngine;

namespace Battle.Components
{
    public class Ball : MonoBehaviour
    {
        public delegate void BlockHitHandler(Block block);

        public delegate void ShootHandler();

        [SerializeField] private Rigidbody2D _rigidBody;
        [SerializeField] private CircleCollider2D _collider;
        [SerializeField] private PolygonCollider2D _polygonCollider;
        [SerializeField] private BoxCollider2D _boxCollider;
        [SerializeField] private SpriteRenderer _spriteRenderer;
        [SerializeField] private TrailRenderer _trailRenderer;
        [SerializeField] private ParticleSystem _particleSystem;

        [SerializeField] private int _aimingBounceCount = 1;
        /// <summary>
        /// Zero or a negative value turns off the bounce limit checked at the end of
        /// OnCollisionEnter2D.
        /// </summary>
        [SerializeField] private int _maxBounceNumber = -1;

        // 碰block trigger 時，block是否忽略move、尺寸變更的行為
        [SerializeField] private bool _forceBlockToTrigger = false;
        [SerializeField] private bool _autoDetectSlowSpeed = false;
        [SerializeField] private List<EffectData> _effects;

        private int _damage;

        public int Damage
        {
            get { return _damage; }
        }

        private float _speed;

        public float Speed
        {
            get { return _speed; }
        }

        public float Size
        {
            // Only the x scale is used, so the result is correct only when the ball is scaled
            // evenly.
            get { return _collider.radius * transform.localScale.x; }
        }

        private float _delayTime;

        public float DelayTime
        {
            get { return _delayTime; }
        }

        private float _rotateSpeed;

        public float RotateSpeed
        {
            get { return _rotateSpeed; }
        }

        /// <summary>
        /// Starts true, so Update neither spins nor corrects speed until Shoot is called.
        /// </summary>
        private bool _isStop = true;

        private bool _isCustomBall;

        private float _flyInSeconds;

        private Vector2 _lastVelocity;

        public Action<Ball> OnEndlessLoop { get; set; }
        private Collision2D _lastHittedCollision;
        private int _wallHitCount = 0;
        /// <summary>
        /// Number of consecutive near-horizontal non-block hits that raises OnEndlessLoop.
        /// </summary>
        private const int MaxWallHit = 13;

        /// <summary>
        /// True from Shoot until Stop is called or the ball becomes collectible.
        /// </summary>
        public bool IsFlying
        {
            get { return !_isStop && !CanCollect; }
        }

        /// <summary>
        /// Shoot sets this, any block hit clears it, and Stop reads it to decide on the OOPS unit.
        /// </summary>
        private bool _isBallMissed = true;

        public Vector2 Velocity
        {
            get { return _rigidBody.velocity; }
        }

        private int _bounceNumber = 0;

        /// <summary>
        /// Gates OnTriggerEnter2D; Shoot sets it and DropDown clears it.
        /// </summary>
        public bool CanActiveTrigger = false;

        public bool CanCollect { get; set; }

        public int AimingBounceCount
        {
            get { return _aimingBounceCount; }
        }

        public bool ForceBlockToTrigger
        {
            get { return _forceBlockToTrigger; }
        }

        private void Start()
        {
            if (_trailRenderer != null)
            {
                _trailRenderer.sortingLayerName = "Star";
            }
        }

        public void Update()
        {
            if (!_isStop)
            {
                _flyInSeconds += Time.deltaTime;

                // Spin speeds of 10 or less are skipped; Rotate takes degrees, so this is degrees
                // per second.
                if (_rotateSpeed > 10 && !CanCollect)
                {
                    transform.Rotate(Vector3.forward, Time.deltaTime * _rotateSpeed);
                }

                if (_autoDetectSlowSpeed && !CanCollect)
                {
                    var velocity = _rigidBody.velocity;
                    var speed = velocity.magnitude;
                    // Example with _speed 20: below 6 the ball is pushed left at 20, from 6 to
                    // under 12 it keeps its direction but goes back to 20, and at 12 or more it is
                    // left alone. A near-zero velocity normalizes to zero in Unity, so the slowest
                    // case uses a fixed direction instead.
                    if (speed < 0.3f * _speed)
                    {
                        _rigidBody.velocity = Vector2.left * _speed;
                    }
                    else if (speed < 0.6f * _speed)
                    {
                        _rigidBody.velocity = velocity.normalized * _speed;
                    }
                }
            }

            // The collection countdown runs whether or not the ball is stopped.
            if (isCollecting)
            {
                delayCollectTime -= Time.deltaTime;

                if (delayCollectTime <= 0)
                {
                    delayCollectTime = 0;
                    isCollecting = false;

                    if (collectBallCallback != null)
                    {
                        collectBallCallback(this);
                    }

                    // Cleared after the call, so each CollectBall request fires at most once.
                    collectBallCallback = null;
                }
            }
        }

        /// <summary>
        /// Unless isCustomBall is set, the sprite is swapped and the collider radius is scaled by
        /// the width ratio (an old sprite 1 unit wide replaced by one 0.5 wide halves the radius).
        /// Scale is multiplied rather than set, so each call compounds on the current scale.
        /// </summary>
        public void Init(int damage, float speed, float size, Sprite sprite, float delayTime, float rotateSpeed,
            bool isCustomBall)
        {
            _damage = damage;
            _speed = speed;
            _delayTime = delayTime;
            _rotateSpeed = rotateSpeed;
            _isCustomBall = isCustomBall;

            if (!isCustomBall)
            {
                var myBounds = _spriteRenderer.sprite.bounds.size;
                var targetBounds = sprite.bounds.size;
                _collider.radius *= targetBounds.x / myBounds.x;
                _spriteRenderer.sprite = sprite;
            }

            _rigidBody.angularDrag = 0.0f;

            var scale = transform.localScale * size;
            transform.localScale = scale;
        }

        /// <summary>
        /// Sets the same stats as the full Init but leaves sprite, collider and scale untouched.
        /// </summary>
        public void Init(int damage, float speed, float delayTime, float rotateSpeed,
            bool isCustomBall)
        {
            _damage = damage;
            _speed = speed;
            _delayTime = delayTime;
            _rotateSpeed = rotateSpeed;
            _isCustomBall = isCustomBall;
        }

        /// <summary>
        /// Copies only the five stat fields from another ball; effects, bounce settings, sprite and
        /// scale stay as they are.
        /// </summary>
        public void Init(Ball ball)
        {
            this._damage = ball._damage;
            this._speed = ball._speed;
            this._delayTime = ball._delayTime;
            this._rotateSpeed = ball._rotateSpeed;
            this._isCustomBall = ball._isCustomBall;
        }

        /// <summary>
        /// Clears all per-shot state (miss flag, wall and bounce counters, last collision,
        /// collectible flag) so nothing carries over from a previous shot.
        /// </summary>
        public void Shoot(Vector2 direction)
        {
            _isStop = false;
            _flyInSeconds = 0f;
            _wallHitCount = 0;

            var velocity = direction.normalized * _speed;
            _rigidBody.velocity = velocity;
            _isBallMissed = true;
            CanCollect = false;
            _lastHittedCollision = null;

            _rigidBody.rotation = 0;
            // Physics no longer rotates the body; any visible spin comes from transform.Rotate in
            // Update.
            _rigidBody.freezeRotation = true;
            _bounceNumber = 0;

            CanActiveTrigger = true;

            EnableTrail(true);
            if (_particleSystem != null)
            {
                _particleSystem.Play();
            }

            if (OnShoot != null)
            {
                OnShoot();
            }
        }

        /// <summary>
        /// Changes direction at the configured speed without resetting any per-shot state.
        /// </summary>
        public void SetDirection(Vector2 direction)
        {
            var velocity = direction.normalized * _speed;
            _rigidBody.velocity = velocity;
        }

        /// <summary>
        /// Leaves the trail, CanCollect and CanActiveTrigger as they are; callers handle those.
        /// </summary>
        public void Stop()
        {
            _isStop = true;
            _rigidBody.velocity = Vector2.zero;
            _rigidBody.rotation = 0;
            if (_isBallMissed)
            {
                G.ProfileService.AddAchievementUnit(AchievementID.OOPS, 1);
            }

            if (_particleSystem != null)
            {
                _particleSystem.Stop();
            }
        }


        public void EnablePhysics(bool enable)
        {
            _rigidBody.isKinematic = !enable;
            // Kinematic means trigger: with physics off the colliders still report overlaps, which
            // BallCollector's trigger relies on.
            _collider.isTrigger = _rigidBody.isKinematic;
            if (_polygonCollider != null)
            {
                _polygonCollider.isTrigger = _rigidBody.isKinematic;
            }

            if (_boxCollider != null)
            {
                _boxCollider.isTrigger = _rigidBody.isKinematic;
            }
        }

        public void SetEnable(bool isEnable)
        {
            gameObject.SetActive(isEnable);
        }

        /// <summary>
        /// Restores the velocity saved in OnDisable; on the first enable the saved value is zero.
        /// </summary>
        public void OnEnable()
        {
            //当Ball失效，再重新启用的时候，force the rigdbody to reset velocity

            _rigidBody.velocity = _lastVelocity;
        }

        public void OnDisable()
        {
            //Ball失效前的velocity
            _lastVelocity = _rigidBody.velocity;
        }

        private void OnCollisionEnter2D(Collision2D collision)
        {
            // A callback carrying the same Collision2D reference as the last one is ignored; Shoot
            // clears the stored reference.
            if (_lastHittedCollision == collision)
            {
                return;
            }

            _lastHittedCollision = collision;

            // Collectible balls skip all hit handling, including bounce counting and the bounce
            // limit.
            if (CanCollect)
            {
                return;
            }

            var mapper = GameObjectMapper.Instance;

            var component = mapper.Get(collision.gameObject);
            if (component != null && component is Block)
            {
                // 因撞牆次數重設
                _wallHitCount = 0;
                _isBallMissed = false;
                if (OnBlockHit != null)
                {
                    OnBlockHit.Invoke((Block) component);
                }
                else
                {
                    ((Block) component).OnBallHit(this);
                }
            }
            else if (component != null && component is Floor)
            {
                // Floor hits count only after at least one bounce, so touching the floor at launch
                // is ignored.
                if (_bounceNumber > 0)
                {
                    ((Floor) component).OnBallHit(this);
                }
            }
            else
            {
                var normalizedVelocity = this.Velocity.normalized;
                // Example: a direction of (0.999, 0.04) keeps counting, while (0.9, 0.3) resets
                // the count to 0 and then to 1; only unbroken near-horizontal hits reach
                // MaxWallHit.
                if (Mathf.Abs(normalizedVelocity.y) > 0.05f)
                {
                    _wallHitCount = 0;
                }

                _wallHitCount++;

                if (_wallHitCount >= MaxWallHit)
                {
                    if (OnEndlessLoop != null)
                    {
                        OnEndlessLoop.Invoke(this);
                    }

                    // Reset so the handler fires again after every further MaxWallHit hits.
                    _wallHitCount = 0;
                }
            }

            if (component != null)
            {
                // Any IBlock, not only Block, marks the shot as having hit something.
                if (component is IBlock)
                {
                    _isBallMissed = false;
                }

                // Floors and any unmapped objects add nothing to the bounce count.
                if (component is Wall || component is Block || component is ItemSpreadBall)
                {
                    _bounceNumber++;
                }
            }

            // Example: with a limit of 3, the fourth counted bounce drops the ball.
            if (_maxBounceNumber > 0 && _bounceNumber > _maxBounceNumber)
            {
                DropDown();
            }
        }

        /// <summary>
        /// Trigger hits reach blocks but change neither the bounce count nor the miss flag.
        /// </summary>
        private void OnTriggerEnter2D(Collider2D collider)
        {
            if (!CanActiveTrigger)
            {
                return;
            }

            var mapper = GameObjectMapper.Instance;
            var component = mapper.Get(collider.gameObject);
            if (component != null && component is Block)
            {
                if (OnBlockHit != null)
                {
                    OnBlockHit.Invoke((Block) component);
                }
                else
                {
                    ((Block) component).OnBallHit(this);
                }
            }
        }

        /// <summary>
        /// Always returns a new list, empty when nothing matches, and skips null entries.
        /// </summary>
        public List<EffectData> GetEffectsByTarget(EffectTarget target)
        {
            if (_effects == null || _effects.Count == 0)
            {
                return new List<EffectData>();
            }

            var effectDataList = new List<EffectData>();
            for (int i = 0, count = _effects.Count; i < count; i++)
            {
                if (_effects[i] != null && _effects[i].Target == target)
                {
                    effectDataList.Add(_effects[i]);
                }
            }

            return effectDataList;
        }

        public void EnableTrail(bool enable)
        {
            if (_trailRenderer != null)
            {
                _trailRenderer.gameObject.SetActive(enable);
            }
        }

        public void DropDown()
        {
            // Velocity is set before physics is turned off; the kinematic body then keeps falling
            // at this speed.
            _rigidBody.velocity = Vector2.down * C.DropdownSpeed;
            EnablePhysics(false);
            CanActiveTrigger = false;
            EnableTrail(false);
        }

        private bool isCollecting;
        private float delayCollectTime;
        private Action<Ball> collectBallCallback;

        /// <summary>
        /// A delay of zero fires on the next Update; a second call replaces the pending delay and
        /// callback.
        /// </summary>
        public void CollectBall(float delayTime, Action<Ball> collectCB)
        {
            isCollecting = true;
            delayCollectTime = delayTime;
            collectBallCallback = collectCB;
        }

        public event BlockHitHandler OnBlockHit;
        public event ShootHandler OnShoot;
    }
}
