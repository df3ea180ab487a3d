/*
 * Moves a particle system from a start point toward a target at a fixed speed each frame and calls
 * a callback once when it arrives. The object is then destroyed after the particles stop playing.
 * StartAnim places the system and resets the state that Update reads every frame.
 */
using System;
using UnityEngine;

namespace UI {
    public class CollectBallEffect : MonoBehaviour {
        public const float VELOCITY_IN_3D_WORLD = 20f;
        public const float MIN_DISTANCE_IN_3D_WORLD = 0.5f;

        [SerializeField]
        private ParticleSystem particleSystem;

        private Vector3 targetPosition;
        private Action onCompleteCB;
        private float velocity;
        private float minDistance;
        private bool isCompleted;

        /// <summary>
        /// velocity and minDistance are assigned after playAnim, but Update only reads them on a
        /// later frame, so the order has no effect.
        /// </summary>
        public void StartAnim(Vector3 startPos, Vector3 endPos, float transitionTime, Action callback = null) {
            playAnim(startPos, endPos, transitionTime, callback);
            velocity = VELOCITY_IN_3D_WORLD;
            minDistance = MIN_DISTANCE_IN_3D_WORLD;
            isCompleted = false;
        }

        private void playAnim(Vector3 startPos, Vector3 endPos, float transitionTime, Action callback = null) {
            transform.position = startPos;
            particleSystem.transform.position = startPos;
            targetPosition = endPos;
            onCompleteCB = callback;
            particleSystem.gameObject.SetActive(true);
            // Stopping before playing restarts the system from the beginning, even if it was
            // already playing.
            particleSystem.Stop();
            particleSystem.Play();
        }

        void Update() {
            if (!isCompleted) {
                float distance = Vector3.Distance(targetPosition, particleSystem.transform.position);
                // Within 0.5 units the effect counts as arrived. The callback runs only once,
                // because isCompleted blocks every later pass.
                if (distance <= minDistance) {
                    if (onCompleteCB != null)
                        onCompleteCB();
                    isCompleted = true;
                } else {
                    // The step is 20 × deltaTime, so the transitionTime argument has no effect. It
                    // is cut to the distance left, so it stops at the target instead of passing it.
                    particleSystem.transform.position += Mathf.Min(velocity * Time.deltaTime, distance) * (targetPosition - particleSystem.transform.position).normalized;
                }
            } else if (!particleSystem.isPlaying) {
                // Destruction waits until the system reports it is no longer playing, so particles
                // already emitted can finish.
                Assets.Destroy(gameObject);
            }
        }
    }
}
