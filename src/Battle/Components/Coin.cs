/*
 * Coin is a collectible that fills an IBlock slot. A ball's trigger contact collects it, and its
 * Type is always Coin.
 */
using UnityEngine;
using System;
using Battle.Controllers;

namespace Battle.Components
{
    public class Coin : MonoBehaviour, IBlock
    {
        [SerializeField] private GameObject _plusOneEffect;

        public Action<IBlock> OnDestroy { get; set; }
        public Action<IBlock> OnHit { get; set; }

        public BlockGenerator.BlockDataType Type
        {
            get { return BlockGenerator.BlockDataType.Coin; }
        }

        /// <summary>
        /// Plain stored value; no code here reads or changes it.
        /// </summary>
        public int Value { get; set; }
        public int X { get; set; }
        public int Y { get; set; }

        public void OnTriggerEnter2D(Collider2D col)
        {
            // The collider is resolved through GameObjectMapper. Only colliders that map to a Ball
            // count, and only when that ball's CanActiveTrigger is true.
            var obj = GameObjectMapper.Instance.Get(col.gameObject);
            var ball = obj as Ball;
            if (ball != null)
            {
                if (!ball.CanActiveTrigger)
                {
                    return;
                }

                Collect();
            }
        }

        /// <summary>
        /// Raises OnHit, shows the coin popup at the coin's transform, then destroys the coin
        /// through Destroy.
        /// </summary>
        public void Collect()
        {
            if (OnHit != null)
            {
                OnHit(this);
            }

            var clone = Assets.Clone(_plusOneEffect);
            clone.GetComponent<PlusEffect>().Show(transform, PlusType.Coin);

            Destroy();
        }

        /// <summary>
        /// Unlike Block.Destroy there is no removed flag, so each call raises OnDestroy again.
        /// </summary>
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
            get { return this.gameObject; }
        }
    }
}
