using UnityEngine;

using Battle.Controllers;

namespace Battle.Components
{
	public class Floor : MonoBehaviour 
	{
		public BallController BallController;

		public void OnBallHit(Ball ball)
		{
			processHitBall(ball);
		}

		//Sometimes Ball collider doesn't hit with collider on Floor but trigger, just to be sure to proccess this case.
		public void OnTriggerEnter2D(Collider2D other)
		{
			var comp = GameObjectMapper.Instance.Get(other.gameObject);
			var ball = comp as Ball;

			if (ball != null)
			{
				processHitBall(ball);
			}
		}

		/// <summary>
		/// Only flying balls count, so a ball reported by both collision and trigger is handled
		/// once it has landed.
		/// </summary>
		void processHitBall(Ball ball)
		{
			if (ball != null && ball.IsFlying)
			{
				BallController.HitFloor(ball);
			}
		}
	}
}
