/*
 * Unity asset that lists the balls of one BallType; the attribute lets editors create it from the
 * Create menu.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Data.Collection
{
    [CreateAssetMenu]
    public class BallCollection : ScriptableObject
    {
        public BallType Type;
        public List<BallData> ListBall;
    }
}
