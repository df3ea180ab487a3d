/*
 * Builds the one ball prefab used in battle from the profile's current ball data. Init loads the
 * data's sprite and clones either the data's custom prefab, when one is named and loads, or the
 * given template. It then sets the clone's stats, parents it under this object, leaves it inactive
 * and keeps it in BallPrefab until Reset destroys it. BallPrefab is null before Init and after
 * Reset.
 */
using Battle.Components;
using Profile;
using UnityEngine;
using Util;

namespace Battle.Controllers
{
    public class BallCreator : MonoBehaviour
    {
        private Ball _ball;

        public Ball BallPrefab
        {
            get { return _ball; }
        }

        // services
        public ProfileService ProfileService
        {
            get
            {
                return G.ProfileService;
            }
        }

        public void Init(Ball template)
        {
            Data.Collection.BallData data = ProfileService.CurrentBallData();
            var sprite = AssetPath.Load<Sprite>(data.BallSprite);
            
            GameObject customPrefab = null;
            if (!string.IsNullOrEmpty(data.BallPrefab))
            {
                customPrefab = AssetPath.Load<GameObject>(data.BallPrefab);
            }
            GameObject ballInstance;
            bool isCustomBall = false;
            if (customPrefab != null)
            {
                ballInstance = Assets.Clone(customPrefab);
                // A custom prefab keeps its sprite; the plain template takes the data's sprite.
                isCustomBall = true;
            }
            else
            {
                ballInstance = Assets.Clone(template.gameObject);                
            }

            var ball = ballInstance.GetComponent<Ball>();
            // The data's size is divided by 10, so a stored size of 8 reaches the ball as 0.8.
            ball.Init(data.Attack, data.Speed, data.Size / 10f, sprite, data.DelayTime, data.RotateSpeed, isCustomBall);

            ballInstance.transform.SetParent(this.transform);
            ballInstance.SetActive(false);

            _ball = ball;
        }

        /// <summary>
        /// Calling Init twice without Reset overwrites _ball and leaves the earlier clone under
        /// this object.
        /// </summary>
        public void Reset()
        {
            if (_ball != null)
            {
                Assets.Destroy(_ball.gameObject);
            }

            _ball = null;
        }
    }
}
