/*
 * Shows crack overlays on a block in three stages chosen from its remaining health. Each health
 * change recomputes the stage, and the overlays are touched only when the stage changes. Stage 0
 * hides both cracks, stage 1 fades in the first, and stage 2 shows the first fully and fades in
 * the second.
 */
using UnityEngine;

using DG.Tweening;


namespace Battle.Components
{
	public class CrackingEffect : MonoBehaviour 
	{
		private const float FadeInSeconds = 0.5f;

		public Block Block;

		[SerializeField]
		private SpriteRenderer _effect1;

		[SerializeField]
		private SpriteRenderer _effect2;
		/// <summary>
		/// -1 matches no stage, so the first health change always applies its stage.
		/// </summary>
		private int _currentStage = -1;

		public void Awake()
		{
			if (Block == null || _effect1 == null || _effect2 == null)
			{
				throw new System.NullReferenceException();
			}

			Block.OnHealthChange += healthChange;
		}

		void healthChange(int deltaChange)
		{
			var stage = calcCrackStage(Block.Value, Block.StartLevel);
			if (stage == _currentStage)
			{
				return;
			}

			_currentStage = stage;

			switch (stage)
			{
				case 0:
					_effect1.color = new Color(_effect1.color.r, 
					                                    _effect1.color.g, 
														_effect1.color.b, 
														0);

					_effect2.color = new Color(_effect2.color.r, 
					                                      _effect2.color.g, 
														  _effect2.color.b, 
														  0);
					break;
				case 1:
					_effect1.DOFade(1, FadeInSeconds);
					_effect2.color = new Color(_effect2.color.r, 
					                                      _effect2.color.g, 
														  _effect2.color.b, 
														  0);
					break;
				case 2:
					_effect1.color = new Color(_effect1.color.r, 
					                                     _effect1.color.g, 
														 _effect1.color.b, 
														 1);

					_effect2.DOFade(1, FadeInSeconds);
					break;
			}
		}

		int calcCrackStage(int value, int startLevel)
		{
			// Full health is taken as twice StartLevel. For example, StartLevel 5 gives maxHp 10,
			// so Value 7 (0.7) is stage 0, Value 5 (0.5) is stage 1 and Value 3 is stage 2.
			var maxHp = startLevel * 2;
			var currentPercent = (float)value / maxHp;

			if (currentPercent > 2f/3)
			{
				return 0;
			}
			else if (currentPercent > 1f/3)
			{
				return 1;
			}

			return 2;
		}
	}
}
