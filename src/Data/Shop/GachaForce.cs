/*
 * Pairs a scene Transform with a force value; the class is serializable so both can be edited in
 * the Unity inspector.
 */
using System;
using UnityEngine;

namespace Data.Shop
{
    [Serializable]
    public class GachaForce
    {
        public Transform Position;
        public float Force;
    }
}
