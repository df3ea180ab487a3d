/*
 * Shared battle settings: rows cleared for each kind of one-more-chance revive, ball speeds, glow
 * timing, block color pairs, and lists that sort block data types into item, normal and boss
 * groups.
 */
using System.Collections.Generic;
using Battle.Controllers;
using UnityEngine;

namespace Battle
{
    public static class C
    {
        // OMC : One More Chance : click revive ball
        public const int NumOfRowBeRemovedWhenOMCWithViewAds = 5;
        /// <summary>
        /// The coin-paid revive clears one row fewer than the ad-based one, at four rows against
        /// five.
        /// </summary>
        public const int NumOfRowBeRemovedWhenOMCWithPayCoin = 4;
        public const float CollectBallSpeed = 30f;
        /// <summary>
        /// Ball.DropDown multiplies Vector2.down by this value, so a dropped ball falls at this
        /// fixed speed.
        /// </summary>
        public const float DropdownSpeed = 35f;

        public const float GlowDuration = 0.2f;

        /// <summary>
        /// The three-argument Color constructor takes RGB fractions from 0 to 1 and sets alpha to
        /// 1.
        /// </summary>
        public static readonly Color NormalBlockColorStart = new Color(1.0f, 0.19215687f, 0.34509805f);
        public static readonly Color NormalBlockColorEnd = new Color(1.0f, 0.77254903f, 0.3529412f);
        /// <summary>
        /// Boss blocks get their own start and end colors, kept apart from the normal block pair.
        /// </summary>
        public static readonly Color BossBlockColorStart = new Color(0.19607843f, 0.40392157f, 0.92941177f);
        public static readonly Color BossBlockColorEnd = new Color(0.59607846f, 0.89411765f, 0.9019608f);
        public static readonly Color TextBlockColor = Color.black;
        
        /// <summary>
        /// A type listed here belongs to the item group rather than to the normal or boss block
        /// groups; it holds one entry.
        /// </summary>
        public static readonly List<BlockGenerator.BlockDataType> Items = new List<BlockGenerator.BlockDataType>()
        {
            BlockGenerator.BlockDataType.SpreadBall,
        };

        /// <summary>
        /// The normal and boss lists each hold five entries: one square and four numbered triangle
        /// variants, in matching order.
        /// </summary>
        public static readonly List<BlockGenerator.BlockDataType> NormalBlocks = new List<BlockGenerator.BlockDataType>()
        {
            BlockGenerator.BlockDataType.BlockNormalSquare,
            BlockGenerator.BlockDataType.BlockNormalTriangle_1,
            BlockGenerator.BlockDataType.BlockNormalTriangle_2,
            BlockGenerator.BlockDataType.BlockNormalTriangle_3,
            BlockGenerator.BlockDataType.BlockNormalTriangle_4
        };

        public static readonly List<BlockGenerator.BlockDataType> BossBlocks = new List<BlockGenerator.BlockDataType>()
        {
            BlockGenerator.BlockDataType.BlockBossSquare,
            BlockGenerator.BlockDataType.BlockBossTriangle_1,
            BlockGenerator.BlockDataType.BlockBossTriangle_2,
            BlockGenerator.BlockDataType.BlockBossTriangle_3,
            BlockGenerator.BlockDataType.BlockBossTriangle_4
        };
    }
}
