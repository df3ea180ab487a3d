/*
 * Level data asset: SLevel holds default block weights and a list of Level ranges. Each range
 * covers StartLevel to EndLevel inclusive, using 0-based indexes, and carries its own spawn
 * weights.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Data
{
    [Serializable]
    public class Level
    {
        public int StartLevel;
        public int EndLevel;
        public float BlockWeight;
        public float ItemWeight;
        public float CoinWeight;
        public float EmptyWeight;
        public List<BlockWeightByType> BlockWeights;
    }

    public class SLevel : ScriptableObject
    {
        public List<BlockWeightByType> DefaultBlockWeights;
        public List<Level> Levels;
    }
}
