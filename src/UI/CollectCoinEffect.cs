/*
 * Plays a burst of coin particles that fly from a start point to a target in world space.
 * StartAnim positions the effect, sizes and plays the particle system, plays a sound, and picks
 * the emitter box size. Each frame, Update pulls particles older than two seconds toward the
 * target and kills them on arrival. When the system stops playing, Update invokes the optional
 * callback and destroys the effect's own GameObject. The callback runs only once, because the
 * object is destroyed in that same step.
 */
using UnityEngine;
using System;
using Util;

namespace UI
{
    public class CollectCoinEffect : MonoBehaviour
    {
        [SerializeField]
        private ParticleSystem particleSystem;
        /// <summary>
        /// A reusable buffer for reading and writing live particles, sized in playAnim to the
        /// requested amount.
        /// </summary>
        private ParticleSystem.Particle[] particles;

        public const float VELOCITY_IN_3D_WORLD = 20; // unit/s
        /// <summary>
        /// Particles that come within this distance of the target are removed.
        /// </summary>
        public const float MIN_DISTANCE_IN_3D_WORLD = 0.5f;

        private Vector3 targetPosition;
        private Action onCompleteCB;
        private float velocity;
        private float minDistance;

        // start anim on 3d world map
        public void StartAnim(int amount, Vector3 startPos, Vector3 endPos, float transitionTime, Action callback = null)
        {
            playAnim(amount, startPos, endPos, transitionTime, callback);

            this.velocity = VELOCITY_IN_3D_WORLD;
            this.minDistance = MIN_DISTANCE_IN_3D_WORLD;

            // playAnim has already set maxParticles to amount, so these branches size the box from
            // amount. For example, 3 gives a 1×1×1 box, 10 gives 3×3×3, and 50 gives 7×7×7.
            var main = this.particleSystem.main;
            var shape = this.particleSystem.shape;
            if (main.maxParticles < 5)
            {
                shape.box = Vector3.one;
            }
            else if (main.maxParticles < 20)
            {
                shape.box = Vector3.one * 3;
            }
            else
            {
                shape.box = Vector3.one * 7;
            }
        }

        /// <summary>
        /// Stores the target and callback, caps the particle count at amount, and uses
        /// transitionTime as the emission duration before playing.
        /// </summary>
        private void playAnim(int amount, Vector3 startPos, Vector3 endPos, float transitionTime, Action callback = null)
        {
            this.transform.position = startPos;
            this.targetPosition = endPos;
            this.onCompleteCB = callback;

            var main = this.particleSystem.main;
            main.maxParticles = amount;
            if (amount >= 0)
            {
                this.particles = new ParticleSystem.Particle[amount];
            }
            main.duration = transitionTime;
            this.particleSystem.gameObject.SetActive(true);
            this.particleSystem.Play();

            // play sound
            SoundManager.Instance.PlayOneShot(AudioTag.COLLECT_COIN);
        }

        void Update()
        {
            bool playing = this.particleSystem.isPlaying;
            // GetParticles copies live particles into the buffer and returns how many it filled.
            // Only that many entries are processed and written back.
            int livingParticles = this.particleSystem.GetParticles(this.particles);

            //3D world map
            if (playing)
            {
                for (int i = 0; i < livingParticles; i++)
                {
                    // Age is start lifetime minus remaining lifetime. Particles younger than two
                    // seconds keep their own simulated motion.
                    if (this.particles[i].startLifetime - this.particles[i].remainingLifetime >= 2f) // 2 is min startDelay
                    {
                        float distance = Vector3.Distance(this.targetPosition, particles[i].position);
                        if (distance <= this.minDistance)
                        {
                            // Setting remaining lifetime to zero makes the particle system drop
                            // the particle once the buffer is written back.
                            this.particles[i].remainingLifetime = 0f;
                        }
                        else
                        {
                            // At 20 units/s and 60 fps a particle moves about 0.33 units per
                            // frame. The step is cut to the distance left, so even a long frame
                            // lands it on the target instead of stepping past it.
                            this.particles[i].position = this.particles[i].position + Mathf.Min(this.velocity * Time.deltaTime, distance) * ((this.targetPosition - particles[i].position).normalized);
                        }
                    }

                }

                // Without this write-back, the position and lifetime changes made above would be
                // lost.
                this.particleSystem.SetParticles(this.particles, livingParticles);
            }
            else
            {
                if (this.onCompleteCB != null)
                {
                    this.onCompleteCB();
                }
                // Once emission and all particles have finished, isPlaying is false.
                Assets.Destroy(this.gameObject);
            }
        }

    }
}
