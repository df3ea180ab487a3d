using System;
using Battle.Controllers;
using UnityEngine;

namespace Battle.Components
{
    /// <summary>
    /// Anything that sits in a cell of the block grid: blocks, coins and items. X and Y are the
    /// cell, Value the health or amount it carries.
    /// </summary>
    public interface IBlock
    {
        GameObject gameObject { get; }
        Action<IBlock> OnDestroy { get; set; }
        Action<IBlock> OnHit { get; set; }
        BlockGenerator.BlockDataType Type { get; }
        int X { get; set; }
        int Y { get; set; }
        int Value { get; }

        void Destroy();
        void ForceDestroy();
    }
}
