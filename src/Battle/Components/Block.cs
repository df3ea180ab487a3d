/*
 * Block is a destructible battle block. Its health comes from a level and its type, shows in a UI
 * Text and drops as balls or tesla circles hit it. Both hit paths share takeDamage, which clamps
 * damage to the health left and then either reports the loss through OnHealthChange or runs
 * Destroy. Destroy runs once per spawn: it notifies OnDestroy, spawns a BlockDestroyer at the
 * block's spot and releases the block and its label. Hits also show a floating damage number and
 * play the matching configured effects, with spark effects tinted by the health left.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Battle.Controllers;
using Util;

namespace Battle.Components
{
    public class Block : MonoBehaviour, IBlock, IPoolListener
    {
        public enum BlockType
        {
            Normal = 0,
            Boss = 1
        }

        public delegate void HealthChangeHandler(int deltaChange);

        /// <summary>
        /// Font sizes for the health label. displayLevel uses the smaller one once the number has
        /// four or more digits.
        /// </summary>
        private const int BigSize = 50;
        private const int SmallSize = 40;

        [SerializeField] private BlockDestroyer _destroyerPrefab;
        [SerializeField] private BlockGenerator.BlockDataType _type;
        [SerializeField] private Collider2D _collider;
        [SerializeField] private GameObject _plusOneEffect;

        [SerializeField] private System.Collections.Generic.List<EffectData> _effects;
        /// <summary>
        /// Horizontal offsets for the floating damage number, picked in turn by _countCollide so
        /// that hits close together do not stack their numbers.
        /// </summary>
        private float[] _offset = new[] {-0.5f, 0.0f, 0.5f};

        private Text _text;
        private int _health;

        private int _startLevel;

        /// <summary>
        /// Set by Destroy and OnRecycle and cleared by OnSpawn. It stops Destroy from running twice
        /// for the same spawned block.
        /// </summary>
        private bool _isRemoved;

        /// <summary>
        /// Cycles 1, 2, 0, 1, ... on each hit, so the damage offsets come out 0.0, 0.5, -0.5 and
        /// then repeat.
        /// </summary>
        private int _countCollide;

        public event HealthChangeHandler OnHealthChange;

        public Action<IBlock> OnDestroy { get; set; }
        public Action<IBlock> OnHit { get; set; }
        public int X { get; set; }
        public int Y { get; set; }

        public BlockGenerator.BlockDataType Type
        {
            get { return _type; }
        }

        public int StartLevel
        {
            get { return _startLevel; }
        }

        public Text Text
        {
            get => _text;
            // Assigning a label draws the current health on it at once. Assigning null, as
            // OnRecycle does, makes the refresh a no-op.
            set 
            {
                _text = value;
                displayLevel(_health);
            }
        }

        public int Value
        {
            get => _health;
            // Each write redraws the label. This does not raise OnHealthChange; takeDamage and
            // Init do that.
            set
            {
                _health = value;
                displayLevel(_health);
            }
        }

        /// <summary>
        /// Called when the pool hands out this block. It clears the removed flag and stops any
        /// effect still playing from its last use.
        /// </summary>
        public void OnSpawn()
        {
            _isRemoved = false;
            disableAllEffects();
        }

        public void OnRecycle()
        {
            _isRemoved = true;
            Text = null;
        }

        public void Destroy()
        {
            // The flag is set before OnDestroy runs, so a handler that calls Destroy again returns
            // here.
            if (_isRemoved)
            {
                return;
            }
            _isRemoved = true;

            if (OnDestroy != null)
            {
                OnDestroy(this);
            }

            SoundManager.Instance.PlayOneShot(AudioTag.BLOCK_DESTROY);
            // The destroyer is placed under the same parent at the same local position, so it
            // shows where the block stood.
            var destroyer = Assets.Clone(_destroyerPrefab.gameObject).GetComponent<BlockDestroyer>();
            destroyer.gameObject.transform.SetParent(transform.parent);
            destroyer.gameObject.transform.localPosition = transform.localPosition;
            destroyer.Destroy(gameObject);
            // The label is hidden first and then destroyed in ForceDestroy.
            _text.gameObject.SetActive(false);

            ForceDestroy();
        }

        /// <summary>
        /// Removes the block from the object mapper and destroys its label and itself. It skips the
        /// removed check, OnDestroy, sound and destroyer, and it needs _text to be set.
        /// </summary>
        public void ForceDestroy()
        {
            GameObjectMapper.Instance.Delete(gameObject);
            Assets.Destroy(_text.gameObject);
            Assets.Destroy(gameObject);
        }

        /// <summary>
        /// Sets the start level and the health. It then raises OnHealthChange(0) so listeners such
        /// as a boss colour can draw the starting state.
        /// </summary>
        public void Init(int level)
        {
            this._startLevel = level;
            Value = calcHealth(level, Type);
            if (OnHealthChange != null)
            {
                OnHealthChange(0);
            }
        }

        /// <summary>
        /// Raises OnHealthChange(0) again so listeners redraw without any change in health.
        /// </summary>
        public void RecallHealthChange()
        {
            if (OnHealthChange != null)
                OnHealthChange(0);
        }

        /// <summary>
        /// Boss blocks get double health, so level 5 gives 10 for a boss and 5 for a normal block.
        /// A type in neither set throws.
        /// </summary>
        private int calcHealth(int level, BlockGenerator.BlockDataType type)
        {
            if (isBlockBoss())
            {
                return level * 2;
            }

            if (isBlockNormal())
            {
                return level;
            }

            throw new InvalidOperationException();
        }

        public void OnBallHit(Ball ball)
        {
            // Hits from balls that are not flying are ignored completely: no OnHit, no damage and
            // no effects.
            if (ball != null && ball.IsFlying)
            {
                if (OnHit != null)
                {
                    OnHit(this);
                }

                var position = transform.position;
                var damage = takeDamage(ball.Damage);

                G.StatisticsCenter.IncHitCount();
                SoundManager.Instance.PlayOneShot(AudioTag.BALL_HIT_BLOCK);

                _countCollide = _countCollide == 2 ? 0 : _countCollide + 1;
                var clone = Assets.Clone(_plusOneEffect);
                clone.GetComponent<PlusEffect>().Show(position, _offset[_countCollide], damage);

                // Hit effects here depend on the player's VFX setting. The ball's block-targeted
                // effects plus a spark are played only when that setting is on.
                if (LocalDataHelper.EnableVFX(LocalDataHelper.EffectType.HitEffect))
                {
                    var effects = ball.GetEffectsByTarget(EffectTarget.Block);
                    var sparkEffect = new EffectData();
                    sparkEffect.Type = EffectType.Spark;
                    effects.Add(sparkEffect);

                    enableEffects(effects);
                }
            }
        }

        /// <summary>
        /// Works like OnBallHit, but it does not check IsFlying and always plays the effects,
        /// whatever the VFX setting.
        /// </summary>
        public void OnTeslaCircleHit(Ball teslaBall)
        {
            if (teslaBall == null)
            {
                return;
            }

            if (OnHit != null)
            {
                OnHit(this);
            }

            var position = transform.position;
            var damage = takeDamage(teslaBall.Damage);

            G.StatisticsCenter.IncHitCount();
            SoundManager.Instance.PlayOneShot(AudioTag.BALL_HIT_BLOCK);

            _countCollide = _countCollide == 2 ? 0 : _countCollide + 1;
            var clone = Assets.Clone(_plusOneEffect);
            clone.GetComponent<PlusEffect>().Show(position, _offset[_countCollide], damage);

            var effects = teslaBall.GetEffectsByTarget(EffectTarget.Block);
            var sparkEffect = new EffectData();
            sparkEffect.Type = EffectType.Spark;
            effects.Add(sparkEffect);

            enableEffects(effects);
        }

        public int TakeDamage(int damage)
        {
            return takeDamage(damage);
        }

        private int takeDamage(int damage)
        {
            // The damage is clamped to the health left. With health 3 and damage 5, spentHp is 3,
            // Value becomes 0 and the block is destroyed.
            var spentHp = Value > damage ? damage : Value;
            Value -= spentHp;

            // When the block dies, OnHealthChange is not raised; only the achievement and Destroy
            // run. Either way the caller gets the clamped amount for the damage popup.
            if (isDead())
            {
                //Achievement BLOCK_MINATOR
                G.ProfileService.AddAchievementUnit(Data.Achievement.AchievementID.BLOCK_MINATOR, 1);

                Destroy();
            }
            else if (OnHealthChange != null)
            {
                OnHealthChange(spentHp);
            }

            return spentHp;
        }

        private void displayLevel(int level)
        {
            if (_text != null)
            {
                _text.text = level.ToString();
                _text.fontSize = level >= 1000 ? SmallSize : BigSize;
            }
        }

        private bool isDead()
        {
            return _health <= 0;
        }

        private bool isBlockBoss()
        {
            return C.BossBlocks.Contains(_type);
        }

        private bool isBlockNormal()
        {
            return C.NormalBlocks.Contains(_type);
        }

        /// <summary>
        /// Does nothing if this block has no effects configured or none were requested.
        /// </summary>
        private void enableEffects(System.Collections.Generic.List<EffectData> blockEffects)
        {
            if (_effects == null || _effects.Count == 0)
            {
                return;
            }

            if (blockEffects == null || blockEffects.Count == 0)
            {
                return;
            }

            for (int i = 0, count = blockEffects.Count; i < count; i++)
            {
                // Only the first configured entry with the requested type is used. Requested types
                // with no entry, or whose entry has no Effect, are skipped.
                var matchingEffect = _effects.Find((effect) =>
                {
                    return effect.Type == blockEffects[i].Type;
                });

                if (matchingEffect != null && matchingEffect.Effect != null)
                {
                    if (blockEffects[i].Type == EffectType.Spark)
                    {
                        // Sparks are tinted from the health left against the start level. See
                        // calcColor.
                        matchingEffect.Effect.PlayWithColor(matchingEffect.Duration, Block.calcColor(Value, StartLevel, isBlockBoss()));
                    }
                    else
                    {
                        matchingEffect.Effect.Play(matchingEffect.Duration);
                    }
                }
            }
        }

        /// <summary>
        /// Returns a colour that shifts from the start colour to the end colour as health drops.
        /// For a normal block with 3 of 10 left, it is 70% of the way along. A boss block divides
        /// by 2*maxHp because its health is double its level, so level 5 at health 5 gives 50%.
        /// </summary>
        public static Color calcColor(int currentHp, int maxHp, bool isBossBlock = false)
        {
            Color color = (C.NormalBlockColorEnd - C.NormalBlockColorStart) * (1 - (float)currentHp / maxHp) + C.NormalBlockColorStart;
            if (isBossBlock)
            {
                color = (C.BossBlockColorEnd - C.BossBlockColorStart) * (1 - (float)currentHp / (2 * maxHp)) + C.BossBlockColorStart;
            }

            return color;
        }

        /// <summary>
        /// Stops every configured effect, skipping null entries and entries without an Effect.
        /// </summary>
        private void disableAllEffects()
        {
            if (_effects != null)
            {
                for (int i = 0, count = _effects.Count; i < count; i++)
                {
                    if (_effects[i] != null)
                    {
                        if (_effects[i].Effect != null)
                        {
                            _effects[i].Effect.Stop();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Switches the block's collider between trigger and solid collision.
        /// </summary>
        public void UpdateCollision(bool isTrigger)
        {
            _collider.isTrigger = isTrigger;
        }

        GameObject IBlock.gameObject
        {
            get { return this.gameObject; }
        }
    }
}
