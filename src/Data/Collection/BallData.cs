/*
 * Serializable definition of one ball's stats and asset paths, where two instances count as equal
 * when their Id strings match.
 */
using System;
using UnityEngine;

namespace Data.Collection{
    [Serializable]
    public class BallData:IEquatable<BallData>{
        public string Name;
        public string Id;
        public int Size;
        public int Attack;
        public int Speed;
        [AssetPath.Attribute(typeof(Sprite))]
        public string BallSprite;
        public float DelayTime;
        public float RotateSpeed;
        [AssetPath.Attribute(typeof(GameObject))]
        public string BallPrefab;
        public string Description;
        /// <summary>
        /// Looked up through the data service on each read rather than stored, so it follows the
        /// Id.
        /// </summary>
        public BallType Type=>G.DataService.GetTypeByBallId(Id);
        public override bool Equals(object obj){
            return Equals(obj as BallData);
        }
        public override int GetHashCode(){
            // Hashes only Id, matching Equals; a null Id throws here.
            return Id.GetHashCode();
        }
        public bool Equals(BallData other){
            // Other fields are ignored, so differing stats with one Id compare equal.
            return other!=null&&Id==other.Id;
        }
    }
}
