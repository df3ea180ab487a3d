/*
 * Recolours a block's sprite on each health change, using Block.calcColor with the block's current
 * Value and StartLevel. A separate glow toggle swaps which of the two renderers is shown.
 */
using UnityEngine;

namespace Battle.Components
{
	public class ColorByHp : MonoBehaviour 
	{
		public Block Block;

		[SerializeField]
		private SpriteRenderer _spriteRenderer;

		[SerializeField]
		private SpriteRenderer _spriteGlow;
		private float _glowDuration;


		public void Awake()
		{
			// Awake throws if no block is set, because the health subscription below needs one.
			if (Block == null)
			{
				throw new System.NullReferenceException();
			}
			Block.OnHealthChange += healthChange;
		}

		void Update()
		{
		}

		void healthChange(int deltaChange)
		{
            var color = Block.calcColor(Block.Value, Block.StartLevel, false);

            _spriteRenderer.color = color;
		}

		void enableGlow(bool enable)
		{
			if (_spriteGlow != null)
			{
				_spriteGlow.enabled = enable;
				_spriteRenderer.enabled = !enable;
			}

			if (enable)
			{
				_glowDuration = C.GlowDuration;
			}
			else
			{
				_glowDuration = 0f;
			}
		}
	}
}
