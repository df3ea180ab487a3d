/*
 * Trigger zone that sends a ball entering it to BallController.CollectBall, but only when the
 * ball's CanCollect flag is set; all other objects are ignored.
 */
using Battle.Components;
using UnityEngine;

namespace Battle.Components
{
    public class BallCollector : MonoBehaviour
    {
        public Battle.Controllers.BallController BallController;

        public void OnTriggerEnter2D(Collider2D col)
        {
            Ball ball = col.gameObject.GetComponent<Ball>();
            if (ball != null)
            {
                if (ball.CanCollect)
                {
                    BallController.CollectBall(ball);
                }
            }
        }
    }
}
