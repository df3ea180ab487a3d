using System;
using Battle.Controllers;

namespace Data
{
    /// <summary>
    /// Draw weight of one block type in a level (or by default).
    /// </summary>
    [Serializable]
    public class BlockWeightByType
    {
        public BlockGenerator.BlockDataType BlockType;
        public float Weight;
    }
}
