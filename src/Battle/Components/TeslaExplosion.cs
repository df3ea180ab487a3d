/*
 * Expanding circular trigger that plays a Spine animation stretched to last _autoHideInSeconds.
 * Each block entering it is passed to OnTeslaCircleHit along with the ball that caused it. Update
 * splits the lifetime into one equal step per _steps entry, grows the collider radius at each
 * step, and destroys the object when time runs out.
 */
using Spine.Unity;
using UnityEngine;

using Battle.Controllers;

using Util;

namespace Battle.Components
{
	public class TeslaExplosion : MonoBehaviour 
	{
		[SerializeField]
		private SkeletonAnimation _animation;

		[SerializeField]
		private string _animationName;

		[SerializeField]
		private CircleCollider2D _circle;

		private Ball _ball;

		private float _remainInSeconds;

		[SerializeField]
		private float _autoHideInSeconds = 1f;

		private float _size;
		private float _stepInSeconds;
		private float _nextStepInSeconds;

		private float[] _steps = new float[]
		{
			0.1f, 0.35f, 0.55f, 0.75f, 0.85f, 1.05f, 1.05f
		};

		private int _idx;

		private const float DeltaScale = 0.67f;

		public void OnSpawn()
		{
			
		}

		public void OnRecycle()
		{
			_animation.state.ClearTracks();
		}

		public void Show(float radius, Ball ball)
		{
			_ball = ball;
			// With radius 1, _size is 1.52 * 2 / 1.34, about 2.27, so the collider starts near
			// 0.23 and grows to about 2.38.
			_size = 1.52f * radius * (2 / 1.34f);
			_stepInSeconds = _autoHideInSeconds / _steps.Length;
			_circle.radius = _size * _steps[0];
			transform.localScale = Vector3.one * radius * DeltaScale;
			gameObject.SetActive(true);

			var ani = _animation.state.Data.SkeletonData.FindAnimation(_animationName);
			// The time scale makes the clip end as the object hides; for example, a 2 second clip
			// plays at 2x for a 1 second lifetime.
			_animation.timeScale = ani.Duration / _autoHideInSeconds;
			_animation.state.SetAnimation(0, ani, false);

			_remainInSeconds = _autoHideInSeconds;
			_nextStepInSeconds = 0;
			_idx = 0;
		}

		public void OnTriggerEnter2D(Collider2D other)
		{
			var comp = GameObjectMapper.Instance.Get(other.gameObject);
			var block = comp as Block;
			if (block != null)
			{
				block.OnTeslaCircleHit(_ball);
			}
		}

		public void Update()
		{
			if (_remainInSeconds > 0)
			{
				_remainInSeconds -= Time.deltaTime;

				if (_remainInSeconds <= 0)
				{
					hide();
				}
				else
				{

					_nextStepInSeconds += Time.deltaTime;
					if (_nextStepInSeconds > _stepInSeconds)
					{
						_nextStepInSeconds -= _stepInSeconds;
						_idx++;

						if (_idx < _steps.Length)
						{
							_circle.radius = _size * _steps[_idx];
						}
					}
				}
			}
		}

		void hide()
		{
			Assets.Destroy(gameObject);
		}
	}
}
