/*
 * Gives a ball one tesla burst per shot. OnShoot arms a flag, and the first block hit after that
 * spawns a TeslaExplosion of _radius at the ball's local position, under the ball's parent. The
 * ball is then dropped down.
 */
using UnityEngine;

namespace Battle.Components
{
	public class Tesla : MonoBehaviour 
	{
		[SerializeField]
		private float _radius = 1;

		[SerializeField]
		private TeslaExplosion _explosionPrefab;

		public Ball Ball;
		private bool _canHit;

		public void Awake()
		{
			if (Ball == null)
			{
				throw new System.NullReferenceException();
			}

			Ball.OnBlockHit += blockHit;
			Ball.OnShoot += shoot;
		}

		void shoot()
		{
			_canHit = true;
		}

		void blockHit(Block block)
		{
			if (!_canHit)
			{
				return;
			}

			_canHit = false;

			var newEffect = Assets.Clone(_explosionPrefab.gameObject);
			newEffect.GetComponent<TeslaExplosion>().Show(_radius, Ball);

			newEffect.transform.SetParent(Ball.transform.parent, false);
			newEffect.transform.localPosition = Ball.transform.localPosition;

			Ball.DropDown();
		}
	}
}
