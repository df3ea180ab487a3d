/*
 * Item that sends a passing ball off in a random upward direction and raises OnHit each time. It
 * does not remove itself; removal happens only through Destroy or ForceDestroy.
 */
using System;
using UnityEngine;

using Battle.Controllers;

using Util;
namespace Battle.Components
{
	public class ItemSpreadBall : MonoBehaviour, IBlock
	{
		/// <summary>
		/// Seven directions with y of 1 and x running from 3/4 down to -3/4 in steps of 1/4.
		/// </summary>
		Vector2[] randomDirections = new Vector2[]{
			new Vector2(3f/4, 1),
			new Vector2(1f/2, 1),
			new Vector2(1f/4, 1),
			new Vector2(0f, 1),
			new Vector2(-1f/4, 1),
			new Vector2(-1f/2, 1),
			new Vector2(-3f/4, 1),
		};

		public Action<IBlock> OnDestroy { get; set; }
		
		public Action<IBlock> OnHit { get; set; }

		public BlockGenerator.BlockDataType Type
		{
			get
			{
				return BlockGenerator.BlockDataType.SpreadBall;
			}
		}

		public int Value { get; set; }
		public int X { get; set; }
		public int Y { get; set; }



		private void OnTriggerEnter2D(Collider2D collider)
		{
			var ball = GameObjectMapper.Instance.Get(collider.gameObject) as Ball;
			if (ball != null && OnHit != null)
            {
                if (!ball.CanActiveTrigger)
                    return;

                // A ball that CanCollect is ignored, like one that cannot activate triggers.
                if (ball.CanCollect)
                {
                    return;
                }
                    
                OnHit(this);

				var randDir = randomDirections[UnityEngine.Random.Range(0, randomDirections.Length)];

				// On row 0 the chosen direction is turned downward; for example, (1/2, 1) becomes
				// (1/2, -1).
				if (Y== 0)
				{
					randDir.y = -1;
				}

				ball.SetDirection(randDir);

				SoundManager.Instance.PlayOneShot(AudioTag.SPLIT_BALL);
			}
		}

		public void Destroy()
		{
			if (OnDestroy != null)
			{
				OnDestroy(this);
			}

			ForceDestroy();
		}

		public void ForceDestroy()
		{
			Assets.Destroy(gameObject);
		}
        GameObject IBlock.gameObject
        {
            get { return gameObject; }
        }
    }
}
