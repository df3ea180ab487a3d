/*
 * Flashes a boss block's sprite on each non-zero health change. A BlinkHelper coroutine sets the
 * material's _FlashAmount to 1 in the blink phase and to 0 otherwise.
 */
using UnityEngine;

using Util;

namespace Battle.Components
{
	public class FlashingEffectForBoss : MonoBehaviour, IPoolListener 
	{
		public Block Block;

		[SerializeField]
		private SpriteRenderer _spriteRenderer;


		private Coroutine _corPlayHitColor;

		public void Awake()
		{
			if (Block == null || _spriteRenderer == null)
			{
				throw new System.NullReferenceException();
			}

			Block.OnHealthChange += healthChange;
		}

        public void OnSpawn()
        {
            
        }

        public void OnRecycle()
        {
            // Recycling clears the flash so a pooled object is not reused while lit.
            _spriteRenderer.material.SetFloat("_FlashAmount", 0);
        }

        void healthChange(int deltaChange)
		{
			if (deltaChange != 0)
			{
				flashing();
			}
		}

		void flashing()
		{
			// A running blink is stopped first, so rapid hits restart the flash instead of
			// stacking coroutines.
			stopCurrentCoroutine();
			_corPlayHitColor = StartCoroutine(BlinkHelper.BlinkFull(1, 0.05f,blinker));
		}

		void blinker(bool isBlink)
		{
			if (isBlink)
			{
				_spriteRenderer.material.SetFloat("_FlashAmount", 1f);
			}
			else
			{
				_spriteRenderer.material.SetFloat("_FlashAmount", 0.0f);
			}
		}

		void stopCurrentCoroutine()
		{
			if (_corPlayHitColor != null)
			{
				StopCoroutine(_corPlayHitColor);
				_corPlayHitColor = null;
			}
		}
	}
}
