using DG.Tweening;

using UnityEngine;

using Util;

namespace Battle.Components
{
	public class FlashingEffect : MonoBehaviour 
	{
		public Block Block;

		[SerializeField]
		private SpriteRenderer _spriteRenderer;

		private Coroutine _corPlayHitColor;
		private Color _lastColor;

		public void Awake()
		{
			if (Block == null || _spriteRenderer == null)
			{
				throw new System.NullReferenceException();
			}

			Block.OnHealthChange += healthChange;
		}

		void healthChange(int deltaChange)
		{
			// A zero delta means no damage, so no flash.
			if (deltaChange != 0)
			{
				flashing();
			}
		}

		void flashing()
		{
			// A blink stopped in its white phase gives the sprite its colour back first, so
			// _lastColor is not captured while the sprite is still white.
			if (_corPlayHitColor != null && _spriteRenderer.color.Equals(Color.white))
			{
				_spriteRenderer.color = _lastColor;
			}
			stopCurrentCoroutine();
			_corPlayHitColor = StartCoroutine(BlinkHelper.BlinkFull(1, 0.05f,blinker));
		}

		void blinker(bool isBlink)
		{
			if (isBlink)
			{
				// The current colour is saved just before whitening so the blink restores any
				// colour set since the last hit.
				_lastColor = _spriteRenderer.color;
				_spriteRenderer.color = Color.white;
			}
			else
			{
				_spriteRenderer.color = _lastColor;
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
