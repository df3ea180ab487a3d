/*
 * Marks where a block was destroyed for a set time after Block.Destroy creates it, then removes
 * itself. Update counts the time down each frame.
 */
using UnityEngine;
using Util;


namespace Battle.Components
{
    public class BlockDestroyer : MonoBehaviour, IPoolListener
    {
        [SerializeField] private float _autoHideInSeconds = 1f;
        private float _remainInSeconds;

        public void OnSpawn()
        {
        }

        public void OnRecycle()
        {
        }

        /// <summary>
        /// Starts the countdown from _autoHideInSeconds. The GameObject passed in is not used here.
        /// </summary>
        public void Destroy(GameObject target)
        {
            _remainInSeconds = _autoHideInSeconds;
        }

        public void Update()
        {
            // While the remaining time is zero or less, this frame does nothing, so hide runs once
            // when the time crosses zero.
            if (_remainInSeconds > 0f)
            {
                _remainInSeconds -= Time.deltaTime;
                if (_remainInSeconds <= 0f)
                {
                    hide();
                }
            }
        }

        private void hide()
        {
            Assets.Destroy(gameObject);
        }
    }
}
