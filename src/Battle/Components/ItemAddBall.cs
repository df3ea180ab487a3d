/*
 * Pickup that grants an extra ball. When a ball that may activate triggers enters it, it spawns a
 * plus popup, plays a sound and raises OnHit. It then raises OnDestroy, removes itself from
 * GameObjectMapper and destroys its object.
 */
using System;
using UnityEngine;

using Util;
using Battle.Controllers;

namespace Battle.Components
{
	public class ItemAddBall : MonoBehaviour, IBlock
	{
		public Action<IBlock> OnDestroy { get; set; }
		public Action<IBlock> OnHit { get; set; }

		public BlockGenerator.BlockDataType Type
		{
			get
			{
				return BlockGenerator.BlockDataType.ItemAddBall;
			}
		}

		public int Value { get; set; }
		public int X { get; set; }
		public int Y { get; set; }

		public BallController BallController { get; set; }

		[SerializeField]
		private GameObject _plusOneEffect;


		
		public void OnTriggerEnter2D(Collider2D col)
		{
			var ball = GameObjectMapper.Instance.Get(col.gameObject) as Ball;
			if (ball != null)
			{
                // Balls that may not activate triggers pass through without collecting it.
                if (!ball.CanActiveTrigger)
                    return;
				Collect();
			}
		}

		public void Collect()
		{
			var newPlusBall = Assets.Clone(_plusOneEffect);
			newPlusBall.GetComponent<PlusEffect>().Show(this.transform, PlusType.Ball);

			addNewBall();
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
			GameObjectMapper.Instance.Delete(gameObject);
			Assets.Destroy(gameObject);
		}

		void addNewBall()
		{
			SoundManager.Instance.PlayOneShot(AudioTag.GET_BALL);

			// OnHit is raised before Destroy, so listeners still find the item mapped and in the
			// scene.
			if (OnHit != null)
			{
				OnHit(this);
			}
			
			Destroy();
		}
        GameObject IBlock.gameObject
        {
            get { return gameObject; }
        }
    }
}
