/*
 * Tints a boss block's sprite by its remaining health. It subscribes to the Block's OnHealthChange
 * when it wakes and recolours on each event.
 */
using Battle.Controllers;
using UnityEngine;


namespace Battle.Components
{
    public class BossBlockColor : MonoBehaviour
    {
        public enum ColorType
        {
            Red = 0,
            Blue,
            Green,
            Purple,
            Cyan,
            Orange,
            Pink,
            Turquoise
        }

        public Block Block;
        public Sprite[] Sprites;

        [SerializeField] private SpriteRenderer _spriteRenderer;

        private float _glowDuration;
        private ColorType _color;

        public ColorType Color
        {
            get { return _color; }
            set { _color = value; }
        }

        public void Awake()
        {
            // Block must be assigned before Awake, otherwise the component throws rather than run
            // without the health subscription.
            if (Block == null)
            {
                throw new System.NullReferenceException();
            }

            Block.OnHealthChange += healthChange;
        }

        private void healthChange(int deltaChange)
        {
            // Always uses the boss formula with the start level as maxHp, so full health (double
            // the level) gives the start colour.
            var color = Block.calcColor(Block.Value, Block.StartLevel, true);
            _spriteRenderer.color = color;
        }
    }
}
