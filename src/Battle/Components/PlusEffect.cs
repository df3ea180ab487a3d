/*
 * Floating popup that rises 1.5 units over 0.75 seconds while fading to 0.6 alpha, then destroys
 * itself through Assets. One Show overload displays a number sprite with the sub item visible. The
 * other displays the plus sprite, tinted for a coin or a ball, with the sub item hidden.
 */
using DG.Tweening;
using UnityEngine;

using Util;

namespace Battle.Components
{
	public class PlusEffect : MonoBehaviour, IPoolListener 
	{
		[SerializeField]
		private SpriteRenderer _spriteRenderer;

		[SerializeField]
		private SpriteRenderer _subItem;

		[SerializeField]
		private Sprite _plusSprite;

		[SerializeField]
		private Color _addCoinColor;

		[SerializeField]
		private Color _addBallColor;

		[SerializeField]
		private Sprite[] _listNumber;

		public void OnSpawn()
		{
			
		}

		/// <summary>
		/// Colour is reset because the coin and ball popups tint the shared renderer, and the sub
		/// item's fade is undone.
		/// </summary>
		public void OnRecycle()
		{
			_spriteRenderer.color = Color.white;
			_subItem.color = new Color(_subItem.color.r, _subItem.color.g, _subItem.color.b, 1f);
		}

		public void Show(Vector3 startPosition, float offset, int dmg = 1)
		{
			_subItem.gameObject.SetActive(true);
			// Index 0 is never shown because dmg is clamped to 1..Length-1. For example, with 10
			// sprites a dmg of 25 shows sprite 9, and a dmg of 0 shows sprite 1.
			int dmgIndex = Mathf.Clamp(dmg, 1, _listNumber.Length-1);
			_spriteRenderer.sprite = _listNumber[dmgIndex];

			transform.localScale = Vector3.one;

			// The popup starts half a unit above the given point, shifted sideways by offset.
			transform.position = startPosition + new Vector3(offset, 0.5f, 0);

			animShow(startPosition.y);
		}

		public void Show (Transform startPosition, PlusType type)
		{
			_subItem.gameObject.SetActive(false);

			_spriteRenderer.sprite = _plusSprite;

			switch (type)
			{
			case PlusType.Coin:
				_spriteRenderer.color = _addCoinColor;
				break;
			case PlusType.Ball:
				_spriteRenderer.color = _addBallColor;
				break;
			}

			transform.localScale = Vector3.one;

			transform.position = startPosition.position;

			animShow(startPosition.position.y);
		}

		void animShow(float startPosY)
		{
			transform.DOMoveY(startPosY + 1.5f, 0.75f);
			_subItem.DOFade(0.6f, 0.75f);
			_spriteRenderer.DOFade(0.6f, 0.75f).OnComplete(()=>
				{
					Assets.Destroy(gameObject);
				});
		}
	}
}
